/*
 * Holds one editable merge reason record and moves it to and from the database through stored
 * procedures in the faster schema, by way of the CSLA data portal. The static factories and Save
 * go through the data portal to the DataPortal_ methods. Each of those opens a tenant connection,
 * calls the Get, Insert, Update or Delete procedure and sets fields through Fetch or LoadProperty.
 * Every load or save records the saved name in OriginalMergeReason and a checksum in Crc32. Before
 * an update or delete, CheckConcurrency rereads the row and compares checksums, and CheckInsert
 * and CheckUpdate reject a name that already exists.
 */
using System;
using System.Text;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security;
using System.Data;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public partial class TLMergeReason : BusinessBase<TLMergeReason>
    {
        #region Business Rules

        /// <summary>
        /// Private, so callers must use NewTlMergeReason or Get; the data portal can still
        /// construct the object itself.
        /// </summary>
        private TLMergeReason()
        {
            /* require use of factory methods */
        }
        /// <summary>
        /// Builds an instance directly from a reader row and marks it as existing rather than new;
        /// CheckConcurrency uses it to get a fresh copy of the stored row, including a checksum
        /// computed by Fetch.
        /// </summary>
        private TLMergeReason(NullableDataReader dr)
        {
            this.MarkOld();
            this.Fetch(dr);
        }

        /// <summary>
        /// Hands CSLA the MergeReasonID as this object's identity value.
        /// </summary>
        protected override System.Object GetIdValue()
        {
            return base.ReadProperty<System.Int32>(MergeReasonIDProperty);
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // MergeReason must be non-empty and at most 60 characters; a broken rule makes the
            // object invalid, and CSLA's Save rejects an invalid object before any data portal
            // call.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(MergeReasonProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(MergeReasonProperty, 60));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// All four permission checks return true unconditionally, so as written the
        /// SecurityException branches in the factories and in Save are never taken.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

		#region Factory Methods

        /// <summary>
        /// Runs the data portal's create step, which ends in DataPortal_Create running locally.
        /// </summary>
        public static TLMergeReason NewTlMergeReason()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLMergeReason"));
            
            return DataPortal.Create<TLMergeReason>();
        }
        
        /// <summary>
        /// Loads one record by ID through DataPortal_Fetch; an ID with no row ends in the
        /// DataPortalException raised there.
        /// </summary>
        public static TLMergeReason Get(System.Int32 mergeReasonID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMergeReason"));

            return DataPortal.Fetch<TLMergeReason>(mergeReasonID);
        }
        
        /// <summary>
        /// The true flag turns any call into a compile error; deletion instead runs through Save on
        /// an object marked deleted, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(System.Int32 mergeReasonID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLMergeReason"));

            DataPortal.Delete<TLMergeReason>(new SingleCriteria<TLMergeReason, System.Int32>(mergeReasonID));
        }

        /// <summary>
        /// Checks delete, then add, then edit permission; edit is checked on every save, so new and
        /// deleted objects need it as well. Base Save then chooses insert, update or delete from
        /// IsNew and IsDeleted and returns the object that comes back from the data portal, which
        /// callers should keep in place of this one.
        /// </summary>
        public TLMergeReason Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLMergeReason"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLMergeReason"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLMergeReason"));

            return base.Save();
        }

        #endregion
		
		#region Data Access
        /// <summary>
        /// Create new CLASS
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the rules on the empty object, so a new reason starts out invalid under the
            // Required rule until MergeReason is set.
            CheckObjectRules();
        }

        /// <summary>
        /// Retrieve data
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(System.Int32 criteria)
        {
            using (ZennotiaConnectionManager tennant = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = tennant.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMergeReasonGet"))
                {
                    command.Parameters.Add(tennant.CreateParameter("@p_MergeReasonID", criteria));
                    using (var reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is used; no row means the ID is unknown, and the
                        // fetch fails with the TLMergeReasonGet message.
                        if (reader.Read())
                            this.Fetch(reader);
                        else
                            throw new DataPortalException(ExceptionResources.TLMergeReasonGet, this);
                    }
                }
            }
        }
        
        private void Fetch(NullableDataReader dr)
        {
            this.LoadProperty(MergeReasonIDProperty, dr.GetInt32("MergeReasonID"));
            this.LoadProperty(MergeReasonProperty, dr.GetString("MergeReason"));
            this.LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Stores the loaded name so CheckUpdate can tell whether a later edit really changed
            // it.
            this.LoadProperty(OriginalMergeReasonProperty, this.ReadProperty<string>(MergeReasonProperty));
            // The checksum is taken last, after every loaded field is set. CheckConcurrency later
            // compares it with a checksum computed the same way over a freshly read row, so a
            // change to the stored row between load and save shows up as a mismatch.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// The duplicate-name check and the insert run inside one transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager tennant = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs before the insert command, so a duplicate name is rejected without writing
                // anything.
                this.CheckInsert(this.ReadProperty(MergeReasonProperty));
                using (var command = tennant.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMergeReasonInsert"))
                {
                    this.SetParameters(tennant, command);
                    // The new ID comes back through this output parameter and is read once the
                    // command has run.
                    command.Parameters.Add(tennant.CreateOutParameter("@p_MergeReasonID", DbType.Int32));
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true), true, ExceptionResources.TLMergeReasonNew, this);
                    this.LoadProperty(MergeReasonIDProperty, (System.Int32)command.Parameters["@p_MergeReasonID"].Value);
                    // The original name and the checksum are reset to the saved state, so a
                    // following update compares against this save and not against the empty new
                    // object.
                    this.LoadProperty(OriginalMergeReasonProperty, this.ReadProperty<string>(MergeReasonProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }
        
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // An empty name is sent as null rather than as an empty string; for example,
            // MergeReason = "" gives a null @p_MergeReason.
            cmd.Parameters.Add(ctx.CreateParameter("@p_MergeReason", (String.IsNullOrEmpty(this.ReadProperty(MergeReasonProperty))) ? null : this.ReadProperty(MergeReasonProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Merge Reason DataPortal_Update");
            using (ZennotiaConnectionManager tennant = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The concurrency check runs first and the name check second; both read the
                // database before the update command runs, all inside the transaction scope.
                this.CheckConcurrency(this.ReadProperty(MergeReasonIDProperty));
                this.CheckUpdate(this.ReadProperty(MergeReasonProperty));
                using (var command = tennant.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMergeReasonUpdate"))
                {
                    this.SetParameters(tennant, command);
                    // The ID selects the row to change; SetParameters supplies only the editable
                    // values.
                    command.Parameters.Add(tennant.CreateParameter("@p_MergeReasonID", this.ReadProperty(MergeReasonIDProperty)));
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true), true, ExceptionResources.TLMergeReasonUpdate, this);
                    this.LoadProperty(OriginalMergeReasonProperty, this.ReadProperty<string>(MergeReasonProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }
        
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Merge Reason DataPortal_Delete");
            // Delegates to the ID-based delete with this object's own ID, so the same concurrency
            // and reference checks apply.
            this.DataPortal_Delete(ReadProperty(MergeReasonIDProperty));
        }
        
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(System.Int32 criteria)
        {
            using (ZennotiaConnectionManager tennant = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Fails if the row is gone or if its checksum differs from this object's Crc32.
                this.CheckConcurrency(criteria);
                // A nonzero count of rows referring to this MergeReasonID blocks the delete with
                // the foreign-key error before the delete procedure runs.
                if (Security.ForeignKeyInfoList.GetForeignKeyCount("MergeReasonID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                
                using (var command = tennant.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMergeReasonDelete"))
                {
                    command.Parameters.Add(tennant.CreateParameter("@p_MergeReasonID", criteria));
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true), true, ExceptionResources.TLMergeReasonDelete, this);
                }
            }
        }
        
        #endregion

        #region Business Logic

        /// <summary>
        /// Looks the reason up by name through TLMergeReasonGet and treats any non-null scalar
        /// result as an existing entry; for example, inserting a name that is already stored throws
        /// EntityExist. A null or empty name is passed as a null parameter.
        /// </summary>
        private void CheckInsert(String mergeReason)
        {
            bool exist = false;
            using (ZennotiaConnectionManager tennant = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = tennant.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMergeReasonGet"))
                {
                    command.Parameters.Add(tennant.CreateParameter("@p_MergeReason", (String.IsNullOrEmpty(mergeReason)) ? null : mergeReason));
                    exist = !Object.Equals(command.ExecuteScalar(), null);
                }
            }
            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// If user change merge reason name to original merage reason name it will consider as no change
        /// </summary>
        /// <param name="mergeReason"></param>
        private void CheckUpdate(String mergeReason)
        {
            // When GetChangeState reports no change from the saved name, the duplicate check is
            // skipped, because a lookup by the unchanged name could match this record's own row
            // and reject a save that only edits IsObsolete.
            ChangeState change = Function.GetChangeState(ReadProperty(OriginalMergeReasonProperty), mergeReason);
            if (ChangeState.NoChange.Equals(change)) 
                return;
            
            CheckInsert(mergeReason);
        }

        /// <summary>
        /// Rereads the current row by ID through the reader constructor, which computes the
        /// checksum the same way this object's Fetch did.
        /// </summary>
        private void CheckConcurrency(int mergeReasonID)
        {
            TLMergeReason tlMergeReason = null;
            using (ZennotiaConnectionManager tennant = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = tennant.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLMergeReasonGet"))
                {
                    command.Parameters.Add(tennant.CreateParameter("@p_MergeReasonID", mergeReasonID));
                    using (var reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (reader.Read())
                            tlMergeReason = new TLMergeReason(reader);
                    }
                }
            }
            // No row means the record no longer exists in the database, so the update or delete is
            // refused.
            if (Object.Equals(tlMergeReason, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLMergeReason"), this);
            
            // Compares the checksum taken when this object was last loaded or saved with the one
            // just computed from the stored row; a difference means the row changed in the
            // meantime, and the save is refused with a concurrency error.
            if (!ReadProperty(Crc32Property).Equals(tlMergeReason.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLMergeReason"), this);
        }
    
        #endregion
		
    }
}
