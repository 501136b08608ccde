/*
 * Represents one fill record for a part within a part request, as CSLA properties guarded by
 * validation rules and permission checks on create, get and save. Loads go through
 * Maint.PartFillGet, either by PartFillID or by the PartRequestID and PartID pair. The private
 * Fetch copies a row into the fields, remembers the loaded key pair as the Original values and
 * takes a checksum of the field state. Before an update, CheckConcurrency re-reads the row and
 * compares checksums, and CheckUpdate refuses a key pair that already exists; inserts run the same
 * existence check. Writes use Maint.PartFillInsert and Maint.PartFillUpdate, and child saves from
 * a list arrive through Child_Update and Child_DeleteSelf carrying the list's deadlock retry flag.
 */
using System;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Security.Principal;
using Csla.Serialization;
using System.Runtime.Serialization;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Security;

namespace FASTER.Business.Parts
{
    [Serializable]
    public class PartFill : DeadlockRetryBusinessBase<PartFill>
    {
        #region Criteria

        /// <summary>
        /// Carries the PartRequestID and PartID pair to the DataPortal_Fetch overload that takes
        /// Criteria. It is serializable so the data portal can move it along with the call.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _partRequestID;
            private readonly int _partID;
            public int PartRequestID { get { return _partRequestID; } }
            public int PartID { get { return _partID; } }

            public Criteria
            (
                int partRequestID,
                int partID
            )
            {
                _partRequestID = partRequestID;
                _partID = partID;
            }
        }

        #endregion

        #region Member Variables

        private static int _forceInit = 0;

        [field: NonSerialized]
        private static readonly PropertyInfo<int> PartFillIDProperty = RegisterProperty<int>(c => c.PartFillID);
        [field: NonSerialized]
        private static readonly PropertyInfo<int> PartRequestIDProperty = RegisterProperty<int>(c => c.PartRequestID);
        [field: NonSerialized]
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        [field: NonSerialized]
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        [field: NonSerialized]
        private static readonly PropertyInfo<decimal> FillQtyProperty = RegisterProperty<decimal>(c => c.FillQty);
        [field: NonSerialized]
        private static readonly PropertyInfo<decimal> IssuedQtyProperty = RegisterProperty<decimal>(c => c.IssuedQty);
        [field: NonSerialized]
        private static readonly PropertyInfo<int> FillPartStatusIDProperty = RegisterProperty<int>(c => c.FillPartStatusID);
        [field: NonSerialized]
        private static readonly PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(c => c.CreatedDate);
        [field: NonSerialized]
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        [field: NonSerialized]
        private static readonly PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(c => c.ModifiedDate);
        [field: NonSerialized]
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        /// <summary>
        /// The Original pair holds the PartRequestID and PartID last read from or written to the
        /// database. CheckUpdate compares them with the current values to decide whether the key
        /// pair changed.
        /// </summary>
        [field: NonSerialized]
        private static readonly PropertyInfo<int> OriginalPartRequestIDProperty = RegisterProperty<int>(c => c.OriginalPartRequestID);
        [field: NonSerialized]
        private static readonly PropertyInfo<int> OriginalPartIDProperty = RegisterProperty<int>(c => c.OriginalPartID);
        /// <summary>
        /// The checksum is excluded from n-level undo, so undoing edits never rolls it back. It is
        /// only set by Fetch, DataPortal_Insert and DataPortal_Update.
        /// </summary>
        [field: NonSerialized]
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        #endregion

        #region Properties

        /// <summary>
        /// Get the PartFillID.
        /// </summary>
        /// <returns>A <see cref="System.Int32"/> value.</returns>
        public int PartFillID
        {
            get
            {
                return GetProperty(PartFillIDProperty);
            }
        }

        /// <summary>
        /// Get or set the PartRequestID.
        /// </summary>
        /// <returns>A <see cref="System.Int32"/> value.</returns>
        public int PartRequestID
        {
            get
            {
                return GetProperty(PartRequestIDProperty);
            }
            set
            {
                SetProperty(PartRequestIDProperty, value);
            }
        }

        /// <summary>
        /// Get or set the PartID.
        /// </summary>
        /// <returns>A <see cref="System.Int32"/> value.</returns>
        public int PartID
        {
            get
            {
                return GetProperty(PartIDProperty);
            }
            set
            {
                SetProperty(PartIDProperty, value);
            }
        }

        /// <summary>
        /// Get or set the Storeroom.
        /// </summary>
        /// <returns>A <see cref="System.String"/> value.</returns>
        public string Storeroom
        {
            get
            {
                return GetProperty(StoreroomProperty);
            }
            set
            {
                SetProperty(StoreroomProperty, value);
            }
        }

        /// <summary>
        /// Get or set the FillQty.
        /// </summary>
        /// <returns>A <see cref="System.Decimal"/> value.</returns>
        public decimal FillQty
        {
            get
            {
                return GetProperty(FillQtyProperty);
            }
            set
            {
                SetProperty(FillQtyProperty, value);
            }
        }

        /// <summary>
        /// Get or set the IssuedQty.
        /// </summary>
        /// <returns>A <see cref="System.Decimal"/> value.</returns>
        public decimal IssuedQty
        {
            get
            {
                return GetProperty(IssuedQtyProperty);
            }
            set
            {
                SetProperty(IssuedQtyProperty, value);
            }
        }

        /// <summary>
        /// Get or set the FillPartStatusID.
        /// </summary>
        /// <returns>A <see cref="System.Int32"/> value.</returns>
        public int FillPartStatusID
        {
            get
            {
                return GetProperty(FillPartStatusIDProperty);
            }
            set
            {
                SetProperty(FillPartStatusIDProperty, value);
            }
        }

        /// <summary>
        /// Get the CreatedDate.
        /// </summary>
        /// <returns>A <see cref="System.DateTime"/> value.</returns>
        public DateTime CreatedDate
        {
            get
            {
                // The stored value goes through Function.ToLocalTime on every read, while the
                // field itself keeps what the database returned.
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }

        /// <summary>
        /// Get the CreatedUserID.
        /// </summary>
        /// <returns>A <see cref="System.Int32"/> value.</returns>
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

        /// <summary>
        /// Get the ModifiedDate.
        /// </summary>
        /// <returns>A <see cref="System.DateTime"/> value.</returns>
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }

        /// <summary>
        /// Get the ModifiedUserID.
        /// </summary>
        /// <returns>A <see cref="System.Int32"/> value.</returns>
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        /// <summary>
        /// Get the OriginalPartRequestID.
        /// </summary>
        /// <returns>A <see cref="System.Int32"/> value.</returns>
        public int OriginalPartRequestID
        {
            get
            {
                return GetProperty(OriginalPartRequestIDProperty);
            }
        }

        /// <summary>
        /// Get the OriginalPartID.
        /// </summary>
        /// <returns>A <see cref="System.Int32"/> value.</returns>
        public int OriginalPartID
        {
            get
            {
                return GetProperty(OriginalPartIDProperty);
            }
        }

        /// <summary>
        /// Get the object's checksum.
        /// </summary>
        /// <returns>uint</returns>
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// Both ids must be at least 1, Storeroom is required and at most 3 characters, the status
        /// id must be at least 1, and both quantities must be zero or more. For example, a FillQty
        /// of -1 or a Storeroom of four characters leaves the object invalid.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(PartRequestIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(PartIDProperty, 1));
            BusinessRules.AddRule(new Required(StoreroomProperty));
            BusinessRules.AddRule(new MaxLength(StoreroomProperty, 3));
            BusinessRules.AddRule(new MinValue<int>(FillPartStatusIDProperty, 1));
            BusinessRules.AddRule(new MinValue<decimal>(FillQtyProperty, decimal.Zero));
            BusinessRules.AddRule(new MinValue<decimal>(IssuedQtyProperty, decimal.Zero));
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Handles the OnDeserializedHandler 
        /// </summary>
        /// <param name="context"></param>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #endregion

        #region Constructors
        private PartFill()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Builds an already-persisted object straight from a reader positioned on a row. MarkOld
        /// makes it count as existing, so a later save runs an update. isChild true marks it as a
        /// list child that saves through its parent. CheckConcurrency calls this with false to get
        /// a throwaway copy of the current row.
        /// </summary>
        internal PartFill(NullableDataReader rdr, bool isChild = false)
        {
            this.MarkOld();
            Fetch(rdr);
            if (isChild)
                base.MarkAsChild();
        }

        #endregion

        #region Object Authorization

        /// <summary>
        /// Verify the current principal's permission to create this type of business object.
        /// </summary>
        public static bool CanAddObject()
        {
            return PartPermission.Check(MaintenancePerm.PartAdd);
        }

        /// <summary>
        /// Verify the current principal's permission to get this type of business object.
        /// </summary>
        public static bool CanGetObject()
        {
            return PartPermission.Check(MaintenancePerm.PartGet);
        }

        /// <summary>
        /// Verify the current principal's permission to update this type of business object.
        /// </summary>
        public static bool CanEditObject()
        {
            // Editing is gated by the same MaintenancePerm.PartAdd check as creating; only getting
            // uses PartGet.
            return PartPermission.Check(MaintenancePerm.PartAdd);
        }

        #endregion

        #region Factory / Service Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="PartFill"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="PartFill"/> object.</returns>
        public static PartFill NewPartFill()
        {
            // The permission check throws SecurityException before any data portal call is made.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(PartFill).Name));

            return DataPortal.Create<PartFill>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PartFill"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PartFill"/> object.</returns>
        public static PartFill Get(int partFillID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PartFill).Name));

            return DataPortal.Fetch<PartFill>(partFillID);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PartFill"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PartFill"/> object.</returns>
        public static PartFill Get(int partRequestID, int partID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(PartFill).Name));

            // The pair selects the Criteria overload of DataPortal_Fetch, while Get with a single
            // int selects the overload keyed by PartFillID.
            return DataPortal.Fetch<PartFill>(new Criteria(partRequestID, partID));
        }

        /// <summary>
        /// Save the current object to the database.
        /// </summary>
        public PartFill Save()
        {
            // For a new object the add permission is checked first. When that passes, the else
            // branch still runs and also requires the edit permission. Both are the PartAdd check,
            // so new and existing objects alike need PartAdd.
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(PartFill).Name));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, typeof(PartFill).Name));

            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client. It stamps the current user as creator and runs
        /// the object rules, so a fresh instance shows its broken rules at once, for example the
        /// required Storeroom.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            CheckObjectRules();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The whole insert runs inside the transaction scope from the attribute. An exception
            // from CheckInsert or from the procedure leaves the scope uncompleted, so nothing is
            // committed.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // check if save should be allowed
                CheckInsert(ReadProperty(PartRequestIDProperty), ReadProperty(PartIDProperty));

                using (var cmd =
                    ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartFillInsert"))
                {
                    // SetParameters adds the shared inputs plus the @p_ModifiedDate output. The
                    // insert then adds the creator as an input and two more outputs for the new id
                    // and the creation date.
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartFillID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    using (BypassPropertyChecks)
                    {
                        // CheckRowsAffected receives the row count returned by the deadlock-aware
                        // ExecuteNonQuery, and property checks are bypassed while it runs.
                        Function.CheckRowsAffected(
                            cmd.ExecuteNonQuery(EnableDeadlockRetry),
                            true,
                            ExceptionResources.PartFillNew,
                            this);
                    }
                    // Output values are only read after the command has run: the new key and the
                    // dates set by the database. The key pair is then copied into the Original
                    // values and a fresh checksum is taken, which gives the next update's
                    // concurrency check something to compare against.
                    LoadProperty(PartFillIDProperty, cmd.Parameters["@p_PartFillID"].Value);
                    LoadProperty(CreatedDateProperty, cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalPartRequestIDProperty, ReadProperty(PartRequestIDProperty));
                    LoadProperty(OriginalPartIDProperty, ReadProperty(PartIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ModifiedUserID is stamped with the current user in memory before it is sent, so both
            // insert and update record who made the change.
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

            // @p_ContextInfo carries the identity name of the CSLA application context's current
            // principal.
            cmd.Parameters.Add(
                ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

            cmd.Parameters.Add(
                ctx.CreateParameter("@p_PartRequestID", ReadProperty(PartRequestIDProperty)));

            cmd.Parameters.Add(
                ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));

            cmd.Parameters.Add(
                ctx.CreateParameter("@p_Storeroom", ReadProperty(StoreroomProperty)));

            cmd.Parameters.Add(
                ctx.CreateParameter("@p_FillQty", ReadProperty(FillQtyProperty)));

            cmd.Parameters.Add(
                ctx.CreateParameter("@p_IssuedQty", ReadProperty(IssuedQtyProperty)));

            cmd.Parameters.Add(
                ctx.CreateParameter("@p_FillPartStatusID", ReadProperty(FillPartStatusIDProperty)));

            cmd.Parameters.Add(
                ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));


            // @p_ModifiedDate is an output for both insert and update, and both callers read it
            // back into ModifiedDate after executing.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Order matters here. The row is first re-read and compared by checksum, then the key
            // pair is checked for a collision, and only then is the update sent; any failure
            // throws before Maint.PartFillUpdate runs.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // check if save should be allowed
                CheckConcurrency(ReadProperty(PartFillIDProperty));
                CheckUpdate(ReadProperty(PartRequestIDProperty), ReadProperty(PartIDProperty));

                using (var cmd =
                    ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartFillUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // @p_PartFillID is an input here, naming the row to update, whereas the insert
                    // declares it as an output.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartFillID", ReadProperty(PartFillIDProperty)));

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(
                            cmd.ExecuteNonQuery(EnableDeadlockRetry),
                            true,
                            ExceptionResources.PartFillUpdate,
                            this);
                    }
                    LoadProperty(ModifiedDateProperty, cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalPartRequestIDProperty, ReadProperty(PartRequestIDProperty));
                    LoadProperty(OriginalPartIDProperty, ReadProperty(PartIDProperty));
                    // The Original key pair and the checksum are refreshed from the values just
                    // saved, so later checks compare against this save rather than the first load.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Loads by PartFillID. A missing row throws DataPortalException with the PartFillGet
        /// resource message instead of leaving an empty object, and if several rows come back only
        /// the first is used.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartFillGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartFillID", criteria));

                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        throw new DataPortalException(ExceptionResources.PartFillGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same procedure as the int overload but filters by the PartRequestID and PartID
        /// pair. A missing row throws here too.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartFillGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", criteria.PartRequestID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria.PartID));
                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        throw new DataPortalException(ExceptionResources.PartFillGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Column names must match the result set of Maint.PartFillGet. The Original values and the
        /// checksum are set last, so the checksum covers the fully loaded row.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartFillIDProperty, dr.GetInt32("PartFillID"));
            LoadProperty(PartRequestIDProperty, dr.GetInt32("PartRequestID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
            LoadProperty(FillQtyProperty, dr.GetDecimal("FillQty"));
            LoadProperty(IssuedQtyProperty, dr.GetDecimal("IssuedQty"));
            LoadProperty(FillPartStatusIDProperty, dr.GetInt32("FillPartStatusID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(OriginalPartRequestIDProperty, ReadProperty(PartRequestIDProperty));
            LoadProperty(OriginalPartIDProperty, ReadProperty(PartIDProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion

        #region Child Data Access
        /// <summary>
        /// Called by the parent list's save with the list's flag. It stores the flag on this object
        /// and reuses the root update path, including the concurrency and key checks.
        /// </summary>
        private void Child_Update(bool enableDeadlockRetry)
        {
            EnableDeadlockRetry = enableDeadlockRetry;
            DataPortal_Update();
        }
        /// <summary>
        /// Called for a child removed from its list. The flag is stored before Child_Delete runs,
        /// so the delete honours it.
        /// </summary>
        private void Child_DeleteSelf(bool enableDeadlockRetry)
        {
            EnableDeadlockRetry = enableDeadlockRetry;
            Child_Delete();
        }
        /// <summary>
        /// Deletes by PartFillID alone. The row count goes to CheckRowsAffected just as it does for
        /// insert and update.
        /// </summary>
        private void Child_Delete()
        {
            Logger.Info("Part Fill Delete");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartFillDelete"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartFillID", ReadProperty(PartFillIDProperty)));

                using (BypassPropertyChecks)
                {
                    Function.CheckRowsAffected(
                        cmd.ExecuteNonQuery(EnableDeadlockRetry),
                        true,
                        ExceptionResources.PartFillDelete,
                        this);
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Check if the object is currently exist in the database.
        /// </summary>
        private void CheckConcurrency(int partFillID)
        {
            // A throwaway copy of the current database row is built with the reader constructor,
            // which takes its checksum the same way Fetch does for this object. No row means the
            // record is gone. A checksum that differs from the one stored at load or last save
            // means the row changed, for example because IssuedQty was raised elsewhere after this
            // object was loaded.
            PartFill temp = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartFillGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartFillID", partFillID));
                using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    if (dr.Read())
                    {
                        temp = new PartFill(dr, false);
                    }

            }
            if (Object.Equals(temp, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, typeof(PartFill).Name), this);
            }
            else if (ReadProperty(Crc32Property).Equals(temp.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, typeof(PartFill).Name), this);
            }
        }

        /// <summary>
        /// Insert time Check if the business logic will allow saving the data into database
        /// </summary>
        private void CheckInsert(int partRequestID, int partID)
        {
            // Existence is tested with ExecuteScalar. A null result, as happens when no row comes
            // back, means the pair is free; any other value, DBNull included, counts as found and
            // aborts with EntityExist.
            bool found = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartFillGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", partRequestID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", partID));
                found = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
            }
            if (found)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Check if the business logic will allow to update into database
        /// </summary>
        private void CheckUpdate(int partRequestID, int partID)
        {
            // GetChangeState compares the Original pair with the incoming one, and the existence
            // check is skipped only when it reports Unchanged; otherwise the row would find
            // itself. For example, a fill loaded as request 10, part 5 and saved with that pair
            // skips the lookup, while one moved to part 6 runs CheckInsert for 10 and 6.
            var changeState =
                Function.GetChangeState(
                    ReadProperty(OriginalPartRequestIDProperty),
                    partRequestID,
                    ReadProperty(OriginalPartIDProperty),
                    partID);
            if (changeState.Equals(ChangeState.Unchanged))
                return;
            else
                CheckInsert(partRequestID, partID);
        }
        #endregion
    }
}
