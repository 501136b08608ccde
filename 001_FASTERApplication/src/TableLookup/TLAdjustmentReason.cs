using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// FASTER.Application.TLAdjustmentReason (editable root business object).
    /// </summary>
    [Serializable]
    public class TLAdjustmentReason : BusinessBase<TLAdjustmentReason>
    {
        #region -- Define Properties --

        /// <summary>
        /// Maintains metadata about <see cref="AdjustmentReasonID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AdjustmentReasonIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("AdjustmentReasonID",
                                  "Adjustment Reason ID"));

        /// <summary>
        /// Gets the Adjustment Reason ID value.
        /// </summary>
        /// <value>The Adjustment Reason ID.</value>
        public int AdjustmentReasonID
        {
            get { return GetProperty(AdjustmentReasonIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AdjustmentReason"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AdjustmentReasonProperty =
            RegisterProperty<string>(
            new PropertyInfo<string>("AdjustmentReason",
                                     "Adjustment Reason"));

        /// <summary>
        /// Gets or sets the Adjustment Reason value.
        /// </summary>
        /// <value>The Adjustment Reason.</value>
        public string AdjustmentReason
        {
            get { return GetProperty(AdjustmentReasonProperty); }
            set { SetProperty(AdjustmentReasonProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(
            new PropertyInfo<bool>("IsObsolete",
                                   "Is Obsolete"));

        /// <summary>
        /// Gets or sets the Is Obsolete value.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsDefault"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsDefaultProperty =
            RegisterProperty<bool>(c => c.IsDefault);

        /// <summary>
        /// Gets the Is Default value.
        /// </summary>
        /// <value>The Is Default.</value>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            // IsDefault is read-only to callers and set only from the database; it is not sent
            // back on insert or update.
            private set { LoadProperty(IsDefaultProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OriginalAdjustmentReason"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalAdjustmentReasonProperty =
            RegisterProperty<string>(
                new PropertyInfo<string>("OriginalAdjustmentReason",
                                         "Original Adjustment Reason"));

        /// <summary>
        /// Gets the Original Adjustment Reason value.
        /// </summary>
        /// <value>The Original Adjustment Reason.</value>
        public string OriginalAdjustmentReason
        {
            get { return GetProperty(OriginalAdjustmentReasonProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(
            new PropertyInfo<uint>("Crc32",
                                   "Checksum"));

        /// <summary>
        /// Gets the Checksum value.
        /// </summary>
        /// <value>The Checksum.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion -- Define Properties --

        #region -- Required Factory Methods --

        /// <summary>
        /// Get object id
        /// </summary>
        /// <returns>The id value of this object.</returns>
        protected override object GetIdValue()
        {
            return (this.AdjustmentReasonID);
        }

        #endregion -- Required Factory Methods --

        #region -- Constructor --

        /// <summary>
        /// Prevents a default instance of the <see cref="TLAdjustmentReason"/> class from being created.
        /// </summary>
        private TLAdjustmentReason()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAdjustmentReason"/> class.
        /// </summary>
        /// <param name="rdr">The DataReader from which to retrieve the record.</param>
        internal TLAdjustmentReason(NullableDataReader rdr)
        {
            // MarkOld makes a reader-built instance count as an existing record, so a later Save
            // runs an update rather than an insert.
            MarkOld();
            Fetch(rdr);
        }

        #endregion -- Constructor --

        #region -- Object Authorization --

        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AdjustmentReasonProperty));
            // Names must be present and at most 40 characters; a 41-character name makes the
            // object invalid.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AdjustmentReasonProperty, 40));
        }

        /// <summary>
        /// Determines whether current user can add a new TLAdjustmentReason object.
        /// </summary>
        /// <returns><c>true</c> if add is allowed; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether current user can get a TLAdjustmentReason object.
        /// </summary>
        /// <returns><c>true</c> if get is allowed; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether current user can delete a TLAdjustmentReason object.
        /// </summary>
        /// <returns><c>true</c> if delete is allowed; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether current user can modify a TLAdjustmentReason object.
        /// </summary>
        /// <returns><c>true</c> if edit is allowed; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion -- Object Authorization --

        #region -- Factory Methods --

        /// <summary>
        /// Factory method. Creates a new <see cref="TLAdjustmentReason"/> object.
        /// </summary>
        public static TLAdjustmentReason NewTLAdjustmentReason()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAdjustmentReason"));
            }
            return DataPortal.Create<TLAdjustmentReason>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLAdjustmentReason"/> object, based on given parameters.
        /// </summary>
        /// <param name="adjustmentReasonID">The AdjustmentReasonID parameter of the TLAdjustmentReason to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLAdjustmentReason"/> object.</returns>
        public static TLAdjustmentReason Get(int adjustmentReasonID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAdjustmentReason"));
            }
            return DataPortal.Fetch<TLAdjustmentReason>(adjustmentReasonID);
        }

        /// <summary>
        /// Factory method. Deletes the <see cref="TLAdjustmentReason"/> object, based on given parameters.
        /// </summary>
        /// <param name="adjustmentReasonID">The AdjustmentReasonID of the TLAdjustmentReason to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int adjustmentReasonID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAdjustmentReason"));
            }
            DataPortal.Delete<TLAdjustmentReason>(new SingleCriteria<TLAdjustmentReason, int>(adjustmentReasonID));
        }

        /// <summary>
        /// Factory method. Saves the <see cref="TLAdjustmentReason"/> object to the database.
        /// A new object is created, and initialized with the properties from the current object.
        /// The current object is disposed and should no longer be used.
        /// </summary>
        public TLAdjustmentReason Save()
        {
            // Only one permission is checked per save: delete for a deleted object, add for a new
            // one, and edit otherwise.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAdjustmentReason"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAdjustmentReason"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAdjustmentReason"));

            // Callers must use the returned object, because the instance this is called on should
            // no longer be used after saving.
            return base.Save();
        }

        #endregion -- Factory Methods --

        #region -- Criteria Definition --

        /// <summary>
        /// Initializes a new object and checks its rules.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Data inserted here is validated and can be 
            // used as default values for new objects
            CheckObjectRules();
        }

        #endregion -- Criteria Definition --

        #region -- Data Access Methods --

        /// <summary>
        /// Loads a <see cref="TLAdjustmentReason"/> object from the database.
        /// The fetch stored procedure is executed to retrieve the object data.
        /// </summary>
        /// <param name="criteria">The AdjustmentReasonID parameter of the TLAdjustmentReason to fetch.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAdjustmentReasonGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentReasonID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLAdjustmentReasonGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLAdjustmentReason"/> object from the DataReader instance provided.
        /// </summary>
        /// <param name="rdr">The NullableDataReader instance to copy values from.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Value properties
            LoadProperty(AdjustmentReasonIDProperty, rdr.GetInt32("AdjustmentReasonID"));
            LoadProperty(AdjustmentReasonProperty, rdr.GetString("AdjustmentReason"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
            // The name as loaded is kept so CheckUpdate can tell whether a rename happened and
            // only then test for a duplicate.
            LoadProperty(OriginalAdjustmentReasonProperty, ReadProperty(AdjustmentReasonProperty));
            // The checksum must be taken last, after every loaded value is in place, because
            // CheckConcurrency compares it with a checksum computed the same way from a fresh
            // read.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Adds the new <see cref="TLAdjustmentReason"/> object to the database.
        /// The insert stored procedure is executed to save the object data.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The duplicate check runs before the insert inside the same transaction scope,
                // and a duplicate name aborts the save with an exception.
                CheckInsert(this.AdjustmentReason);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAdjustmentReasonInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AdjustmentReasonID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAdjustmentReasonNew, this);
                    LoadProperty(AdjustmentReasonIDProperty, (int)cmd.Parameters["@p_AdjustmentReasonID"].Value);
                    LoadProperty(OriginalAdjustmentReasonProperty, ReadProperty(AdjustmentReasonProperty));
                    // The checksum is refreshed after the insert so a later update or delete on
                    // this same instance passes the concurrency check against the row just
                    // written.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="TLAdjustmentReason"/> object.
        /// The update stored procedure is executed to save the object data.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The concurrency check runs before the duplicate-name check, so a stale object is
                // rejected even when its name is unchanged.
                CheckConcurrency(this.ReadProperty(AdjustmentReasonIDProperty));
                CheckUpdate(this.AdjustmentReason);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAdjustmentReasonUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentReasonID", ReadProperty(AdjustmentReasonIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAdjustmentReasonUpdate, this);
                    LoadProperty(OriginalAdjustmentReasonProperty, ReadProperty(AdjustmentReasonProperty));
                    // Refreshing the checksum after the write keeps later saves of this instance
                    // from failing as if another user had changed the row.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }


        /// <summary>
        /// Sets the stored procedure parameters used when adding or updating the object.
        /// </summary>
        /// <param name="ctx">The ConnectionManager instance used to create parameters.</param>
        /// <param name="cmd">The CommandWrapper instance used to store parameters.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Only the name and obsolete flag are written; the ID is added separately because it
            // is an output on insert and an input on update.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentReason", ReadProperty(AdjustmentReasonProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Self deletes the <see cref="TLAdjustmentReason"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletion uses the ID held by this object; the static Delete is marked obsolete as an
            // error, so this is the only delete path.
            DataPortal_Delete(ReadProperty(AdjustmentReasonIDProperty));
        }

        /// <summary>
        /// Deletes the <see cref="TLAdjustmentReason"/> object from database.
        /// The delete stored procedure is executed to delete the object data.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The concurrency check comes first so a stale or already deleted record is
                // reported before the foreign-key count is examined.
                CheckConcurrency(criteria);

                // Deletion is refused while any record still refers to this reason ID, so the
                // delete procedure never runs for a reason in use.
                if (ForeignKeyInfoList.GetForeignKeyCount("AdjustmentReasonID", this.AdjustmentReasonID) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAdjustmentReasonDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentReasonID", criteria));
                    // The delete must affect rows or the save fails with the delete error.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAdjustmentReasonDelete, this);
                }
            }
        }

        /// <summary>
        /// Determines if the record exists when trying to add record.
        /// </summary>
        /// <remarks>
        /// Throws <see cref="DataPortalException"/> if the record exists.
        /// </remarks>
        /// <param name="adjustmentReason">The Adjustment Reason.</param>
        private void CheckInsert(string adjustmentReason)
        {
            var objectExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAdjustmentReasonGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentReason", adjustmentReason));

                    // Any non-null first column from the lookup by name counts as an existing
                    // record; an empty result means the name is free.
                    objectExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            // Reject the record if it already exists.
            if (objectExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Determines if the record exists when saving the record.
        /// </summary>
        /// <remarks>
        /// Throws <see cref="DataPortalException"/> if the record exists.
        /// </remarks>
        /// <param name="adjustmentReason">The Adjustment Reason.</param>
        private void CheckUpdate(string adjustmentReason)
        {
            var objectExist = false;
            // When the name is unchanged, no duplicate lookup is made, so saving only the obsolete
            // flag never collides with the record's own name.
            var changeState = Function.GetChangeState(this.ReadProperty(OriginalAdjustmentReasonProperty), adjustmentReason);
            if (changeState.Equals(ChangeState.NoChange))
                return;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAdjustmentReasonGet"))
                {
                    // Only this change state triggers a lookup; any other non-unchanged state
                    // leaves objectExist false and the save goes ahead.
                    if (changeState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentReason", adjustmentReason));
                        objectExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            // Reject the record if it already exists.
            if (objectExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }        
        }

        /// <summary>
        /// Determines whether the object is changed by other user.
        /// </summary>
        /// <remarks>
        /// Throws <see cref="DataPortalException"/> if the record has been modified by another user.
        /// </remarks>
        /// <param name="adjustmentReasonID">The Adjustment Reason ID.</param>
        private void CheckConcurrency(int adjustmentReasonID)
        {
            TLAdjustmentReason current = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAdjustmentReasonGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentReasonID", adjustmentReasonID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // The constructor calls MarkOld and Fetch, so the fresh copy computes
                            // its checksum the same way this object did, which is what makes the
                            // comparison meaningful.
                            current = new TLAdjustmentReason(rdr);
                        }
                    }
                }
            }

            // A row deleted by someone else since this object was loaded is reported as missing
            // rather than as a concurrency conflict.
            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAdjustmentReason"), this);
            }

            // Concurrency is detected by comparing the checksum taken when this object was loaded
            // or last saved with a checksum of the row as it stands now; any difference means
            // another user changed or reloaded the row in the meantime.
            if (this.ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAdjustmentReason"), this);
            }
        }

        #endregion -- Data Access Methods --
    }
}
