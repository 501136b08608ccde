/*
 * Represents one indirect repair record, made of a repair reason, a schedule, a group component
 * action and a billable flag, read and written through the Maint.IndirectRepair stored procedures.
 * The static Can*Object methods check MaintenancePermission, and the factories and Save throw a
 * SecurityException before anything reaches the data portal. Each load or save records the stored
 * values in the Original* properties and a checksum of the field manager in Crc32. Before an
 * update or delete, CheckConcurrency reloads the row and compares checksums, and CheckInsert or
 * CheckUpdate rejects a save when a row with the same four values already exists.
 */
using Csla;
using System;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla.Rules.CommonRules;
using System.Security;
using System.Runtime.Serialization;
using System.Data;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class IndirectRepair : DeadlockRetryBusinessBase<IndirectRepair>
    {
        #region "Authorization Rules"

        private static int _forceInit = 0;

        #endregion

        #region Validation Rules

        /// <summary>
        /// This method with use to provide all custom rules for the business entity.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // The base rules are added first, then the three MinValue rules. A new object has 0 in
            // each of these IDs, so it stays invalid until all three are set to 1 or more.
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(RepairReasonIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(RepairScheduleIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(RepairGroupComponentActionIDProperty, 1));
        }

        #endregion

        #region Properties and Methods

        /// <summary>
        /// Read-only to callers. It is loaded from the reader on fetch, or from the insert's output
        /// parameter.
        /// </summary>
        private static readonly PropertyInfo<int> IndirectRepairIDProperty = RegisterProperty<int>(typeof(IndirectRepair), 
        new PropertyInfo<int>("IndirectRepairID", "Indirect Repair ID"));
        public int IndirectRepairID
        {
            get { return GetProperty(IndirectRepairIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(typeof(IndirectRepair), 
        new PropertyInfo<int>("RepairReasonID", "Repair Reason ID"));
        public int RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
            set { SetProperty(RepairReasonIDProperty, value); }
        }

        private static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(typeof(IndirectRepair), 
        new PropertyInfo<int>("RepairScheduleID", "Repair Schedule ID"));
        public int RepairScheduleID
        {
            get { return GetProperty(RepairScheduleIDProperty); }
            set { SetProperty(RepairScheduleIDProperty, value); }
        }

        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(typeof(IndirectRepair), 
        new PropertyInfo<int>("RepairGroupComponentActionID", "Repair Group Component Action ID"));
        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
            set { SetProperty(RepairGroupComponentActionIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(typeof(IndirectRepair), 
        new PropertyInfo<bool>("IsBillable", "Is Billable"));
        public bool IsBillable
        {
            get { return GetProperty(IsBillableProperty); }
            set { SetProperty(IsBillableProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(IndirectRepair), 
        new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            // The stored value stays as it came from the database or the output parameter, and
            // Function.ToLocalTime converts it on every read.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(IndirectRepair), 
        new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Set in DataPortal_Create from the current identity and sent with the insert. The update
        /// command does not send it.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(IndirectRepair), 
        new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            // Converted on each read like CreatedDate, and refreshed from the @p_ModifiedDate
            // output after every insert and update.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(IndirectRepair), 
        new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// SetParameters overwrites it from the current identity on each insert and update.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// The Original* properties hold the values as last loaded or saved. CheckUpdate compares
        /// the current values against them to decide whether the duplicate check must run. For
        /// example, changing only IsBillable from false to true counts as a change and triggers
        /// CheckInsert.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalRepairScheduleIDProperty = RegisterProperty<int>(typeof(IndirectRepair), 
        new PropertyInfo<int>("OriginalRepairScheduleID", "Original Repair Schedule ID"));
        public int OriginalRepairScheduleID
        {
            get { return GetProperty(OriginalRepairScheduleIDProperty); }
        }

        private static readonly PropertyInfo<int> OriginalRepairGroupComponentActionIDProperty = RegisterProperty<int>(typeof(IndirectRepair), 
        new PropertyInfo<int>("OriginalRepairGroupComponentActionID", "Original Repair Group Component Action ID"));
        public int OriginalRepairGroupComponentActionID
        {
            get { return GetProperty(OriginalRepairGroupComponentActionIDProperty); }
        }

        private static readonly PropertyInfo<int> OriginalRepairReasonIDProperty = RegisterProperty<int>(typeof(IndirectRepair), 
        new PropertyInfo<int>("OriginalRepairReasonID", "Original Repair Reason ID"));
        public int OriginalRepairReasonID
        {
            get { return GetProperty(OriginalRepairReasonIDProperty); }
        }

        private static readonly PropertyInfo<bool> OriginalIsBillableProperty = RegisterProperty<bool>(typeof(IndirectRepair), 
        new PropertyInfo<bool>("OriginalIsBillable", "Original Is Billable"));
        public bool OriginalIsBillable
        {
            get { return GetProperty(OriginalIsBillableProperty); }
        }

        /// <summary>
        /// A checksum of the field manager, taken at the end of Fetch, DataPortal_Insert and
        /// DataPortal_Update. CheckConcurrency compares it with the checksum of a freshly loaded
        /// copy of the same row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(IndirectRepair), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// This method runs after the class has been deserialized.
        /// </summary>
        /// <param name="context">This defines a serialization context.</param>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }
        
        /// <summary>
        /// Private, so new instances come through NewIndirectRepair and the data portal.
        /// </summary>
        private IndirectRepair()
        {  
            _forceInit = 0;
        }

        /// <summary>
        /// CheckConcurrency builds its fresh copy through this constructor. MarkOld flags the
        /// object as existing rather than new, and Fetch then fills every field and the checksum.
        /// </summary>
        internal IndirectRepair(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        /// <summary>
        /// This method will determine if new object can be created.
        /// </summary>
        /// <returns>False if object creation is not allowed by role of current user.</returns>
        public static bool CanAddObject()
        {
            // Adding and editing both check the same permission, IndirectRepairEdit.
            return MaintenancePermission.Check(MaintenancePerm.IndirectRepairEdit);
        }

        /// <summary>
        /// This method will determine if object can be viewed.
        /// </summary>
        /// <returns>False if object view is not allowed by role of current user.</returns>
        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.IndirectRepairView);
        }

        /// <summary>
        /// This method will determine if object can be deleted.
        /// </summary>
        /// <returns>False if object delete is not allowed by role of current user.</returns>
        public static bool CanDeleteObject()
        {
            // The delete permission alone does not allow a delete through Save, which also demands
            // the edit permission.
            return MaintenancePermission.Check(MaintenancePerm.IndirectRepairDelete);
        }

        /// <summary>
        /// This method will determine if object can be edited.
        /// </summary>
        /// <returns>False if object edit is not allowed by role of current user.</returns>
        public static bool CanEditObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.IndirectRepairEdit);
        }

        /// <summary>
        /// This method will use to create a new IndirectRepair.
        /// </summary>
        /// <returns>Generated IndirectRepair object.</returns>
        public static IndirectRepair NewIndirectRepair()
        {
            // The check runs before DataPortal.Create, so a user without IndirectRepairEdit gets a
            // SecurityException and no object.
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IndirectRepair"));
            }

            return DataPortal.Create<IndirectRepair>();
        }
        
        /// <summary>
        /// This method will use to retrieve IndirectRepair based on indirectRepairID.
        /// </summary>
        /// <returns>Generated IndirectRepair object.</returns>
        public static IndirectRepair Get(int indirectRepairID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectRepair"));
            }

            // This reaches DataPortal_Fetch(int), which throws a DataPortalException when no row
            // has this ID.
            return DataPortal.Fetch<IndirectRepair>(indirectRepairID);
        }

        /// <summary>
        /// This method will use to update IndirectRepair based on IndirectRepair object.
        /// </summary>
        public IndirectRepair Save()
        {
            // The checks run in order, and every one that applies must pass: a deleted object
            // needs delete permission, a new object needs add permission, and every save, deletes
            // included, needs edit permission. For example, a user who holds IndirectRepairDelete
            // but not IndirectRepairEdit cannot delete through Save.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "IndirectRepair"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IndirectRepair"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "IndirectRepair"));

            return base.Save();
        }

        /// <summary>
        /// This method will used to delete IndirectRepair.
        /// </summary>
        /// <param name="indirectRepairID">Indirect Repair ID</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteIndirectRepair(int indirectRepairID)
        {
            // Because the Obsolete attribute has its error flag set to true, every call to this
            // method fails to compile.
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "IndirectRepair"));

            DataPortal.Delete<IndirectRepair>(new SingleCriteria<IndirectRepair, int>(indirectRepairID));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// This method is used to create the object
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Running the object rules here marks the three ID fields as broken, since all of them
            // start at 0, so the object reports itself invalid from the moment it is created.
            CheckObjectRules();
            // The creator is taken from the current identity, which must be a ZENNOTIAIdentity or
            // the cast throws.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        /// <summary>
        /// This methdd will fetch the object
        /// </summary>
        /// <param name="criteria">input value.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectRepairGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_IndirectRepairID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. No row means that no record has this ID,
                        // which is reported as a DataPortalException.
                        if (rdr.Read())
                        {
                           Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IndirectRepairGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This methdd will determine the correct value for the fields.
        /// </summary>
        /// <param name="rdr">input value.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Column names come from the property names through nameof, so renaming a property
            // also renames the column it reads.
            LoadProperty(IndirectRepairIDProperty, rdr.GetInt32(nameof(IndirectRepairID)));
            LoadProperty(RepairReasonIDProperty, rdr.GetInt32(nameof(RepairReasonID)));
            LoadProperty(RepairScheduleIDProperty, rdr.GetInt32(nameof(RepairScheduleID)));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32(nameof(RepairGroupComponentActionID)));
            LoadProperty(IsBillableProperty, rdr.GetBoolean(nameof(IsBillable)));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime(nameof(CreatedDate)));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32(nameof(CreatedUserID)));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime(nameof(ModifiedDate)));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32(nameof(ModifiedUserID)));
            // The Original* values are copied from the fields just loaded, so a freshly fetched
            // object shows no change to CheckUpdate.
            LoadProperty(OriginalRepairScheduleIDProperty, ReadProperty(RepairScheduleIDProperty));
            LoadProperty(OriginalRepairReasonIDProperty, ReadProperty(RepairReasonIDProperty));
            LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
            LoadProperty(OriginalIsBillableProperty, ReadProperty(IsBillableProperty));
            // The checksum is taken last, after every other field is loaded. CheckConcurrency
            // relies on a copy loaded through this same method giving the same value while the row
            // is unchanged.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// This methdd will setup the common parameters.
        /// </summary>
        /// <param name="ctx">input value.</param>
        /// <param name="cmd">input value.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ModifiedUserID is set on the object first, so the parameter below sends the current
            // user and the object matches what was written.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // An output parameter. DataPortal_Insert and DataPortal_Update read the modified date
            // the database assigned from it after the command runs.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", ReadProperty(RepairReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", ReadProperty(RepairScheduleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", ReadProperty(RepairGroupComponentActionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", ReadProperty(IsBillableProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
        }

        /// <summary>
        /// This methdd is used to insert the object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs before the insert command is built. A match on all four
                // values throws StringResources.EntityExist, and nothing is inserted.
                CheckInsert(ReadProperty(RepairReasonIDProperty), ReadProperty(RepairScheduleIDProperty), ReadProperty(RepairGroupComponentActionIDProperty), ReadProperty(IsBillableProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectRepairInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The new ID and the created date come back as output parameters, not as a
                    // result set.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_IndirectRepairID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    // Property rule and authorization checks are suspended while the command runs.
                    using (BypassPropertyChecks)
                    {
                        // The affected row count, the insert failure message and this object are
                        // passed to Function.CheckRowsAffected. EnableDeadlockRetry comes from
                        // DeadlockRetryBusinessBase.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.IndirectRepairNew, this);
                    }
                    // Output values are available only after ExecuteNonQuery, so they are read
                    // here and cast straight from the parameter values.
                    LoadProperty(IndirectRepairIDProperty, (int)cmd.Parameters["@p_IndirectRepairID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Refreshing the snapshots and the checksum makes the saved state the new
                    // baseline, so a later update or delete compares against what was just
                    // written.
                    LoadProperty(OriginalRepairScheduleIDProperty, ReadProperty(RepairScheduleIDProperty));
                    LoadProperty(OriginalRepairReasonIDProperty, ReadProperty(RepairReasonIDProperty));
                    LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
                    LoadProperty(OriginalIsBillableProperty, ReadProperty(IsBillableProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// This methdd is used to update the object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The log entry is written before any database work, so it appears even when a later
            // check throws.
            Logger.Info("Indirect Repair DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before uniqueness. A row changed or removed since this
                // object was loaded stops the update before the duplicate lookup runs.
                CheckConcurrency(ReadProperty(IndirectRepairIDProperty));
                CheckUpdate(ReadProperty(RepairReasonIDProperty), ReadProperty(RepairScheduleIDProperty), ReadProperty(RepairGroupComponentActionIDProperty), ReadProperty(IsBillableProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectRepairUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // Unlike the insert, the update sends the ID as an input parameter that names
                    // the row to change.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRepairID", ReadProperty(IndirectRepairIDProperty)));
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.IndirectRepairUpdate, this);
                    }
                    // Only ModifiedDate comes back from the update, so CreatedDate keeps its
                    // loaded value.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalRepairScheduleIDProperty, ReadProperty(RepairScheduleIDProperty));
                    LoadProperty(OriginalRepairReasonIDProperty, ReadProperty(RepairReasonIDProperty));
                    LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
                    LoadProperty(OriginalIsBillableProperty, ReadProperty(IsBillableProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
            
        }

        /// <summary>
        /// This methdd is used to delete the object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("IndirectRepair DataPortal_DeleteSelf");
            // This deletes by the object's own ID, so the Crc32 from its last load or save is what
            // CheckConcurrency compares.
            DataPortal_Delete(ReadProperty(IndirectRepairIDProperty));
        }

        /// <summary>
        /// This methdd is used to delete the object.
        /// </summary>
        /// <param name="criteria">input value.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The comparison uses this object's Crc32. A row that someone else changed after
                // this object was loaded blocks the delete.
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectRepairDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRepairID", criteria));
                    using (BypassPropertyChecks)
                    {
                        // A row count that CheckRowsAffected does not accept ends the delete with
                        // ExceptionResources.IndirectRepairDelete inside the transaction.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.IndirectRepairDelete, this);
                    }
                }
            }
        }

        /// <summary>
        /// This methdd will determine if insert is permitted.
        /// </summary>
        /// <param name="repairReasonID">input value.</param>
        /// <param name="repairScheduleID">input value.</param>
        /// <param name="repairGroupComponentActionID">input value.</param>
        /// <param name="isBillable">input value.</param>
        private void CheckInsert(int repairReasonID, int repairScheduleID, int repairGroupComponentActionID, bool isBillable)
        {
            // Set from the lookup below, then checked only after the connection is disposed.
            bool uniqueError = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectRepairGet"))
                {
                    // The lookup uses the four values rather than an ID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", repairReasonID));
 cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", repairScheduleID));
 cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
 cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", isBillable));

                    // Any non-null scalar means an existing row already has this combination.
                    uniqueError = (null != cmd.ExecuteScalar());
                }
            }
            if (uniqueError)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// This methdd will determine if update is permitted
        /// </summary>
        /// <param name="repairReasonID">input value.</param>
        /// <param name="repairScheduleID">input value.</param>
        /// <param name="repairGroupComponentActionID">input value.</param>
        /// <param name="isBillable">input value.</param>
        private void CheckUpdate(int repairReasonID, int repairScheduleID, int repairGroupComponentActionID, bool isBillable)
        {
            // Schedule with action, and billable flag with reason, are compared as two pairs of
            // original and current values.
            ChangeState chgState1 = Function.GetChangeState(ReadProperty(OriginalRepairScheduleIDProperty), repairScheduleID,ReadProperty(OriginalRepairGroupComponentActionIDProperty), repairGroupComponentActionID);
ChangeState chgState2 = Function.GetChangeState(ReadProperty(OriginalIsBillableProperty), isBillable,ReadProperty(OriginalRepairReasonIDProperty), repairReasonID);
            // If there was no changes in any of the unique fields, then do not check for uniqueness.
            if (chgState1.Equals(ChangeState.NoChange) && chgState2.Equals(ChangeState.NoChange))
            {
                return;
            }
            // When any of the four values changed, the full duplicate check runs. For example,
            // changing the reason from 3 to 4 and keeping the rest makes CheckInsert look for a
            // row with reason 4 and the same schedule, action and flag.
            CheckInsert(repairReasonID, repairScheduleID, repairGroupComponentActionID, isBillable);
        }

        /// <summary>
        /// This methdd will determine if the object {IndirectRepair} has been updated by another user.
        /// </summary>
        /// <param name="indirectRepairID">input value.</param>
        private void CheckConcurrency(int indirectRepairID)
        {
            // Still null after the read means that no row has this ID.
            IndirectRepair obj = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectRepairGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRepairID", indirectRepairID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            // The fresh copy goes through the same Fetch, so its checksum is
                            // computed the same way as this object's.
                            obj = new IndirectRepair(rdr);
                        }
                    }
                }
            }

            // A missing row, for example one deleted by another user, is reported with
            // StringResources.EntityNotExist.
            if (Object.Equals(obj, null))
            {
                string argument = string.Format(StringResources.EntityNotExist, "IndirectRepair");
                throw new DataPortalException(argument, this);
            }

            
            // Different checksums mean the stored row no longer matches what this object loaded or
            // last saved, so the save stops with StringResources.ConcurrencyException.
            if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
            {
                string argument = string.Format(StringResources.ConcurrencyException, "IndirectRepair");
                throw new DataPortalException(argument, this);
            }
        }

        #endregion
    }
}
