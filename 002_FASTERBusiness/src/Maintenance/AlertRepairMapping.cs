/*
 * Holds one alert-to-repair mapping: an alert code linked to a repair group, component, action,
 * reason and schedule, plus a billable flag and audit fields. The mapping is loaded and saved
 * through stored procedures via the CSLA data portal. An instance is fetched by alert code or
 * mapping ID through MappingCriteria, created as a root or child, or built straight from a reader
 * row by a parent. Save checks permissions, then inserts, updates or deletes. Update and delete
 * first refetch the row and compare a checksum of its fields with the one stored when this
 * instance was loaded or last saved. The child hooks call the same insert, update and delete
 * methods, so both paths share one set of SQL and concurrency logic.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Security;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// Business.Maintenance.AlertRepairMapping (editable root object).<br/>
    /// </summary>
    [Serializable]
    public class AlertRepairMapping : BusinessBase<AlertRepairMapping>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AlertMappingID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AlertMappingIDProperty = RegisterProperty<int>(c => c.AlertMappingID);
        /// <summary>
        /// Gets the AlertMappingID value.
        /// </summary>
        /// <value>The AlertMappingID.</value>
        public int AlertMappingID
        {
            // Values live in CSLA's field manager rather than in a backing field. SetProperty
            // marks the object dirty, while the data access code uses LoadProperty to fill values
            // without doing so.
            get { return GetProperty<int>(AlertMappingIDProperty); }
            set { SetProperty<int>(AlertMappingIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AlertCodeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AlertCodeIDProperty = RegisterProperty<int>(c => c.AlertCodeID);
        /// <summary>
        /// Gets the AlertCodeID value.
        /// </summary>
        /// <value>The AlertCodeID.</value>
        public int AlertCodeID
        {
            // AlertCodeID is always sent to the insert and update procedures, and it is the key
            // used by GetAlertCodeMapping.
            get { return GetProperty<int>(AlertCodeIDProperty); }
            set { SetProperty<int>(AlertCodeIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairGroupID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairGroupIDProperty = RegisterProperty<int>(c => c.RepairGroupID);
        /// <summary>
        /// Gets the RepairGroupID value.
        /// </summary>
        /// <value>The RepairGroupID.</value>
        public int RepairGroupID
        {
            // Zero means not set. SetParameters leaves out the group, component and action
            // parameters when they are zero or negative, so these three are optional in a mapping.
            get { return GetProperty<int>(RepairGroupIDProperty); }
            set { SetProperty<int>(RepairGroupIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairGroupComponentID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairGroupComponentIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentID);
        /// <summary>
        /// Gets the RepairGroupComponentID value.
        /// </summary>
        /// <value>The RepairGroupComponentID.</value>
        public int RepairGroupComponentID
        {
            get { return GetProperty<int>(RepairGroupComponentIDProperty); }
            set { SetProperty<int>(RepairGroupComponentIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairGroupComponentActionID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);
        /// <summary>
        /// Gets the RepairGroupComponentActionID value.
        /// </summary>
        /// <value>The RepairGroupComponentActionID.</value>
        public int RepairGroupComponentActionID
        {
            get { return GetProperty<int>(RepairGroupComponentActionIDProperty); }
            set { SetProperty<int>(RepairGroupComponentActionIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairReasonID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(c => c.RepairReasonID);
        /// <summary>
        /// Gets the RepairReasonID value.
        /// </summary>
        /// <value>The RepairReasonID.</value>
        public int RepairReasonID
        {
            // Unlike the group, component and action fields, reason and schedule are sent even
            // when they are 0.
            get { return GetProperty<int>(RepairReasonIDProperty); }
            set { SetProperty<int>(RepairReasonIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairScheduleID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(c => c.RepairScheduleID);
        /// <summary>
        /// Gets the RepairScheduleID value.
        /// </summary>
        /// <value>The RepairScheduleID.</value>
        public int RepairScheduleID
        {
            get { return GetProperty<int>(RepairScheduleIDProperty); }
            set { SetProperty<int>(RepairScheduleIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsBillable"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(c => c.IsBillable);
        /// <summary>
        /// Gets the IsBillable value.
        /// </summary>
        /// <value>The IsBillable value.</value>
        public bool IsBillable
        {
            get { return GetProperty<bool>(IsBillableProperty); }
            set { SetProperty<bool>(IsBillableProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedUserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        /// <summary>
        /// Gets the CreatedUserID value.
        /// </summary>
        /// <value>The CreatedUserID.</value>
        public int CreatedUserID
        {
            // Any value assigned here is overwritten with the current user's ID when the object is
            // inserted.
            get { return GetProperty<int>(CreatedUserIDProperty); }
            set { SetProperty<int>(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Gets the CreatedDate value.
        /// </summary>
        /// <value>The CreatedDate.</value>
        public DateTime CreatedDate
        {
            // Read-only. The raw value is filled by Fetch or DataPortal_Insert and converted with
            // Function.ToLocalTime on every read, so the stored field differs from what callers
            // see.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedUserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        /// <summary>
        /// Gets the ModifiedUserID value.
        /// </summary>
        /// <value>The ModifiedUserID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
            // Overwritten with the current user's ID on both insert and update, so values set by
            // callers never reach the database.
            set { SetProperty<int>(ModifiedUserIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        /// <summary>
        /// Gets the ModifiedDate value.
        /// </summary>
        /// <value>The ModifiedDate.</value>
        public DateTime ModifiedDate
        {
            // Read-only like CreatedDate. It is sent as @p_ModifiedDate on insert and update, and
            // replaced by the procedure's output after an update.
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        /// <summary>
        /// Gets the Crc32.
        /// </summary>
        public uint Crc32
        {
            // Checksum of the field values, taken in Fetch and after each insert or update. It
            // reflects the row as last read or written, not later property edits, which is what
            // CheckConcurrency relies on.
            get { return GetProperty<uint>(Crc32Property); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Create new Mapping object.
        /// </summary>
        public static AlertRepairMapping NewAlertRepairMapping()
         {
            // No permission is checked here; the add permission is enforced later, in Save.
            return DataPortal.Create<AlertRepairMapping>();
        }

        /// <summary>
        /// Create new child <see cref="AlertRepairMapping"/> object.
        /// </summary>
        public static AlertRepairMapping NewChildAlertRepairMapping()
        {
            // Creates the object for use inside a parent collection; the parent's save later
            // reaches it through Child_Insert.
            return DataPortal.CreateChild<AlertRepairMapping>();
        }

        /// <summary>
        /// Find Mapping by alert code ID.
        /// </summary>
        /// <returns>Mapping object.</returns>
        /// <exception cref="System.Security.SecurityException">Logged in user is not authorized for this operation.</exception>
        public static AlertRepairMapping GetAlertCodeMapping(int alertCodeID)
        {
            // Throws before any data access when the user lacks the get permission.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AlertRepairMapping"));

            // The criteria takes the alert code first and the mapping ID second, so this fetches
            // by alert code alone, and DataPortal_Fetch keeps the first row returned.
            return DataPortal.Fetch<AlertRepairMapping>(new MappingCriteria(alertCodeID, 0));
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private, so instances come only from the factory methods, the data portal or the reader
        /// constructor.
        /// </summary>
        private AlertRepairMapping() 
        {
            /* require use of factory methods */
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Marks as child.
        /// </summary>
        internal void MarkAsChild()
        {
            // Exposes the protected CSLA method to the reader constructor and to other code in
            // this assembly, such as a parent list.
            base.MarkAsChild();
        }

        /// <summary>
        /// Loads the specified DataReader.
        /// </summary>
        /// <param name="rdr">Data Reader.</param>
        internal AlertRepairMapping(SafeDataReader rdr)
        {
            // Order matters. MarkOld makes the object count as existing, so a later save updates
            // rather than inserts. MarkAsChild makes saving go through the parent and the Child_
            // methods instead of the root Save.
            MarkOld();
            MarkAsChild();
            // Fetch loads every value and computes the checksum, so a child loaded by a parent has
            // the Crc32 that CheckConcurrency compares on its later update or delete.
            Fetch(rdr);
        }

        #endregion

        #region Authorization

        /// <summary>
        /// Adding and editing check the same edit permission, so a user who may add may also edit.
        /// </summary>
        public static bool CanAddObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertMappingEdit);
        }

        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertMappingGet);
        }

        public static bool CanDeleteObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertMappingDelete);
        }

        public static bool CanEditObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertMappingEdit);
        }

        #endregion

        #region DataPortal

        /// <summary>
        /// RunLocal keeps creation on the calling side instead of sending it through a remote data
        /// portal; creation does no database work.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
        }

        public new AlertRepairMapping Save()
        {
            // Checks run in order: a deleted object needs delete permission, a new one needs add
            // permission. The last branch is reached whenever the first two do not throw, so every
            // save, deletes included, also needs edit permission.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AlertRepairMapping"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AlertRepairMapping"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AlertRepairMapping"));

            // base.Save sends the object through the data portal, which picks DataPortal_Insert,
            // DataPortal_Update or DataPortal_DeleteSelf from IsNew and IsDeleted.
            return base.Save();
        }

        #region Child Manipulation

        /// <summary>
        /// Child saves reuse the root data access methods, so the same procedures, transaction
        /// attributes and audit stamping apply when a parent saves this object.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        private void Child_Update()
        {
            DataPortal_Update();
        }

        private void Child_DeleteSelf()
        {
            // A child delete also runs CheckConcurrency, so a stale child makes the parent's save
            // fail.
            DataPortal_Delete();
        }

        /// <summary>
        /// Marks the object for deletion and commits the deletion to the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf() // Use by mark self for deletion
        {
            // Reached when Save runs on a root object marked deleted; it deletes by the in-memory
            // mapping ID.
            Logger.Info("AlertRepairMapping DataPortal_DeleteSelf");
            DataPortal_Delete();
        }

        #endregion
        private void DataPortal_Fetch(MappingCriteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.AlertRepairMappingGet"))
            {
                // Only positive criteria values become parameters. Criteria (0, 12) sends only
                // @p_AlertMappingID = 12, criteria (5, 0) sends only @p_AlertCodeID = 5, and with
                // both zero no filter is sent at all.
                if (criteria.AlertMappingID > 0)
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertMappingID", criteria.AlertMappingID));

                if (criteria.AlertCodeID > 0)
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertCodeID", criteria.AlertCodeID));

                using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                {
                    // Only the first row is read, so if the procedure returns several rows for one
                    // alert code the others are ignored.
                    if (dr.Read())
                        Fetch(dr);
                    else
                    {
                        // Fail now that the Mapping does not exist.
                        throw new DataPortalException(ExceptionResources.AlertMappingGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// The insert and the reading of its outputs share one transaction scope, so an exception
        /// from CheckRowsAffected or from the output casts rolls the insert back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert() // Used by instance method Save()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.AlertRepairMappingInsert"))
            {
                // Created and modified user are both stamped from the current identity just before
                // the insert. This overrides any values set on the object, and it assumes the
                // principal's identity is a ZENNOTIAIdentity, since the cast throws otherwise.
                LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
                LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

                // Pass this user id for trigger to update the auditing 
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_AlertMappingID", DbType.Int32));
                // The created user is sent here; the modified user and the remaining fields follow
                // in SetParameters.
                cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                // Output parameters bring back the new identity and the creation date set by the
                // procedure; both are read after execution.
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                // The login name is passed as context info alongside the numeric user ID.
                cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                SetParameters(ctx, cmd);

                // The count from ExecuteNonQuery is handed to CheckRowsAffected together with this
                // object and the insert error message.
                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AlertMappingNew, this);

                // The casts expect the procedure to set both outputs; a DBNull value would make
                // them throw, inside the transaction.
                LoadProperty<int>(AlertMappingIDProperty, (int)cmd.Parameters["@p_AlertMappingID"].Value);
                LoadProperty<DateTime>(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                // A new row gets a modified date equal to its created date. The checksum that
                // follows is then computed from the complete saved values, so a later update
                // compares against them.
                LoadProperty<DateTime>(ModifiedDateProperty, ReadProperty<DateTime>(CreatedDateProperty));

                // Update Crc Token.
                LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
            }
        }

        /// <summary>
        /// The concurrency check, the update and the reading of its output run in one transaction
        /// scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update() // Used by instance method Save()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before any parameter is built, so a stale or missing row stops the update
                // before anything is written.
                CheckConcurrency();

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertRepairMappingUpdate"))
                {
                    // Only the modified user is restamped; CreatedUserID keeps its loaded value
                    // and is not sent on update.
                    LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertMappingID", ReadProperty<int>(AlertMappingIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    // SetParameters adds @p_ModifiedDate as a plain input, so it must run before
                    // the next line changes that parameter's direction.
                    SetParameters(ctx, cmd);
                    // InputOutput sends the last loaded modified date in and lets the procedure
                    // return the new one, which is read below.
                    cmd.Parameters["@p_ModifiedDate"].Direction = ParameterDirection.InputOutput;

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AlertMappingUpdate, this);

                    // The new modified date is loaded before the checksum is recomputed, so the
                    // checksum includes it.
                    LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // Update Crc Token.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AlertCodeID", ReadProperty<int>(AlertCodeIDProperty)));

            if (ReadProperty<int>(RepairGroupIDProperty) > 0)
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", ReadProperty<int>(RepairGroupIDProperty)));

            if (ReadProperty<int>(RepairGroupComponentIDProperty) > 0)
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentID", ReadProperty<int>(RepairGroupComponentIDProperty)));

            if (ReadProperty<int>(RepairGroupComponentActionIDProperty) > 0)
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", ReadProperty<int>(RepairGroupComponentActionIDProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", ReadProperty<int>(RepairReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", ReadProperty<int>(RepairScheduleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", ReadProperty<bool>(IsBillableProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            // On insert this carries whatever ModifiedDate held before the row existed; on update
            // it carries the date last loaded.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedDate", ReadProperty<DateTime>(ModifiedDateProperty)));
        }

        /// <summary>
        /// Refetches the row by mapping ID through the data portal and compares its checksum with
        /// this object's stored Crc32. Any change to the row's fields since this object was read or
        /// saved makes the save fail.
        /// </summary>
        private void CheckConcurrency()
        {
            // Criteria (0, id) leaves the alert code out of the fetch, so only the mapping ID
            // selects the row.
            AlertRepairMapping current = DataPortal.Fetch<AlertRepairMapping>(new MappingCriteria(0, ReadProperty<int>(AlertMappingIDProperty)));

            if (Object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AlertRepairMapping"), this);

            // For example, if another user changed IsBillable after this object was loaded, the
            // refetched checksum differs from the stored one and this save throws before writing.
            if (!ReadProperty<uint>(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AlertRepairMapping"), this);
        }

        /// <summary>
        /// Called by:
        /// Child_DeleteSelf()
        /// DataPortal_DeleteSelf()
        /// 
        /// Deletes the specified Mapping.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete() // Used by DataPortal_DeleteSelf
        {
            // Like the update, the delete checks concurrency first and then removes the row by its
            // mapping ID inside a transaction scope.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency();
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertRepairMappingDelete"))
                {
                    // Only the ID and the login name are sent; the other fields play no part in
                    // choosing the row to delete.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertMappingID", ReadProperty<int>(AlertMappingIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AlertMappingDelete, this);
                }
            }
        }

        #endregion

        #region Objection Creation

        /// <summary>
        /// Loads the Mapping object from the data reader.
        /// </summary>
        /// <param name="rdr">Data Reader.</param>
        private void Fetch(SafeDataReader rdr)
        {
            // Value properties
            LoadProperty<int>(AlertMappingIDProperty, rdr.GetInt32("AlertMappingID"));
            // SafeDataReader returns 0 for NULL integer columns. Group, component and action IDs
            // that are NULL in the database therefore load as 0 and are left out again by
            // SetParameters on the next save.
            LoadProperty<int>(AlertCodeIDProperty, rdr.GetInt32("AlertCodeID"));
            LoadProperty<int>(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
            LoadProperty<int>(RepairGroupComponentIDProperty, rdr.GetInt32("RepairGroupComponentID"));
            LoadProperty<int>(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty<int>(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
            LoadProperty<int>(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty<bool>(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            // Dates are kept as read from the database; conversion happens only in the property
            // getters.
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // The checksum computed after this line is taken only once every field is loaded, so
            // it depends on all of them.
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));

            // Concurrency Data
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Serializable so it can travel with a fetch request to a remote data portal; its values
        /// cannot change once built.
        /// </summary>
        [Serializable]
        class MappingCriteria
        {
            private readonly int _alertCodeID;
            private readonly int _alertMappingID;
            
            public int AlertCodeID
            {
                get { return _alertCodeID; }
            }

            public int AlertMappingID
            {
                get { return _alertMappingID; }
            }

            /// <summary>
            /// Parameter order is alert code, then mapping ID; every caller passes 0 for the key it
            /// does not filter on.
            /// </summary>
            public MappingCriteria(int alertCodeID, int alertMappingID)
            {
                _alertCodeID = alertCodeID;
                _alertMappingID = alertMappingID;
            }
        }

        #endregion
    }
}
