/*
 * Represents one alert code row as an editable CSLA business object that is loaded, inserted,
 * updated and deleted through stored procedures in the maint schema. Static factories check read
 * permission and go through the CSLA data portal, which picks the DataPortal_ method that matches
 * the criteria type. Save checks delete, add and edit permission before handing off to the base
 * save. Loading, inserting and updating all end by storing in Crc32 the value Function.GetChecksum
 * computes from the field manager. Update and delete first refetch the row and compare that value
 * to detect concurrent changes. Rows read by AlertLookupList arrive through the reader constructor
 * as existing children, and the list saves them through the Child_ methods.
 */
using System;
using System.Data;
using System.Security;
using System.Transactions;

namespace FASTER.Business.Maintenance
{
    using Csla;
    using Csla.Data;
    using Application.Common;
    using Application.Security;

    [Serializable]
    public class AlertLookup : BusinessBase<AlertLookup>
    {
        #region Business Properties
        
        /// <summary>
        /// Each property is registered with the CSLA field manager. Public setters use SetProperty,
        /// which marks the object dirty. Data access uses LoadProperty, which does not mark it
        /// dirty.
        /// </summary>
        private static readonly PropertyInfo<int> AlertCodeIDProperty = RegisterProperty<int>(c => c.AlertCodeID);
        public int AlertCodeID
        {
            get { return this.GetProperty<int>(AlertCodeIDProperty); }
            set { this.SetProperty<int>(AlertCodeIDProperty, value); }
        }

        private static readonly PropertyInfo<string> AlertCodeProperty = RegisterProperty<string>(c => c.AlertCode);
        public string AlertCode
        {
            get { return this.GetProperty<string>(AlertCodeProperty); }
            set { this.SetProperty<string>(AlertCodeProperty, value); }
        }

        private static readonly PropertyInfo<string> AlertDescriptionProperty = RegisterProperty<string>(c => c.AlertDescription);
        public string AlertDescription
        {
            get { return this.GetProperty<string>(AlertDescriptionProperty); }
            set { this.SetProperty<string>(AlertDescriptionProperty, value); }
        }

        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(c => c.MakeID);
        public int MakeID
        {
            get { return this.GetProperty<int>(MakeIDProperty); }
            set { this.SetProperty<int>(MakeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> RequestUrgencyIDProperty = RegisterProperty<int>(c => c.RequestUrgencyID);
        public int RequestUrgencyID
        {
            get { return this.GetProperty<int>(RequestUrgencyIDProperty); }
            set { this.SetProperty<int>(RequestUrgencyIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsAutoCreateRepairProperty = RegisterProperty<bool>(c => c.IsAutoCreateRepair);
        public bool IsAutoCreateRepair
        {
            get { return this.GetProperty<bool>(IsAutoCreateRepairProperty); }
            set { this.SetProperty<bool>(IsAutoCreateRepairProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsServiceItemProperty = RegisterProperty<bool>(c => c.IsServiceItem);
        public bool IsServiceItem
        {
            get { return this.GetProperty<bool>(IsServiceItemProperty); }
            set { this.SetProperty<bool>(IsServiceItemProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsHistoryItemProperty = RegisterProperty<bool>(c => c.IsHistoryItem);
        public bool IsHistoryItem
        {
            get { return this.GetProperty<bool>(IsHistoryItemProperty); }
            set { this.SetProperty<bool>(IsHistoryItemProperty, value); }
        }

        private static readonly PropertyInfo<int> AlertSourceIDProperty = RegisterProperty<int>(c => c.AlertSourceID);
        public int AlertSourceID
        {
            get { return this.GetProperty<int>(AlertSourceIDProperty); }
            set { this.SetProperty<int>(AlertSourceIDProperty, value); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return this.GetProperty<int>(CreatedUserIDProperty); }
            set { this.SetProperty<int>(CreatedUserIDProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // There is no setter, so only Fetch and DataPortal_Insert give this a value. Readers
            // get the stored value after it passes through Function.ToLocalTime, while the
            // data-access code works with the stored value.
            get { return Function.ToLocalTime(this.GetProperty<DateTime>(CreatedDateProperty)); }

        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return this.GetProperty<int>(ModifiedUserIDProperty); }
            set { this.SetProperty<int>(ModifiedUserIDProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            // Set by Fetch, DataPortal_Insert and DataPortal_Update. SetParameters sends the
            // stored value through ReadProperty, not this converted getter.
            get { return Function.ToLocalTime(this.GetProperty<DateTime>(ModifiedDateProperty)); }

        }

        private static readonly PropertyInfo<int> PriorityIDProperty = RegisterProperty<int>(c => c.PriorityID);
        public int PriorityID
        {
            get { return this.GetProperty<int>(PriorityIDProperty); }
            set { this.SetProperty<int>(PriorityIDProperty, value); }
        }

        /// <summary>
        /// Read-only checksum that CheckConcurrency compares against a fresh copy from the
        /// database.
        /// </summary>
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return this.GetProperty<UInt32>(Crc32Property); }
        }

        #endregion
        #region Constructor & Life Cycle

        // Prevent direct creation
        private AlertLookup() {/* Require use of factory method */}

        /// <summary>
        /// DataPortal_Create is marked RunLocal, so creation happens locally and the object starts
        /// new with default values. No permission check is made here.
        /// </summary>
        public static AlertLookup NewAlertLookup()
        {
            return DataPortal.Create<AlertLookup>();
        }

        /// <summary>
        /// Throws SecurityException without the read permission; otherwise the int criteria is
        /// routed to DataPortal_Fetch(int). If no row matches, the returned object keeps its
        /// default values.
        /// </summary>
        public static AlertLookup Get(int alertCodeID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AlertLookup"));

            return DataPortal.Fetch<AlertLookup>(alertCodeID);
        }

        /// <summary>
        /// Same permission check as the int overload. The string criteria is routed to
        /// DataPortal_Fetch(string), which looks the row up by alert code.
        /// </summary>
        public static AlertLookup Get(string alertCode)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AlertLookup"));

            return DataPortal.Fetch<AlertLookup>(alertCode);
        }

        /// <summary>
        /// Exposes the protected CSLA MarkAsChild inside the assembly; the new modifier hides the
        /// base member.
        /// </summary>
        internal new void MarkAsChild()
        {
            base.MarkAsChild();
        }
        
        /// <summary>
        /// Used by AlertLookupList for each reader row. MarkOld makes a later save update or delete
        /// instead of insert. MarkAsChild means the parent list drives persistence through the
        /// Child_ methods rather than Save.
        /// </summary>
        internal AlertLookup(SafeDataReader rdr)
        {
            MarkOld();
            MarkAsChild();
            Fetch(rdr);
        }

        #endregion
        #region Authorization
        
        public static bool CanAddObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertLookupAdd);
        }

        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertLookupRead);
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Uses the same AlertLookupAdd permission as CanAddObject, so adding and editing are
        /// granted together.
        /// </summary>
        public static bool CanEditObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.AlertLookupAdd);
        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Create a new instance of <see cref="AlertLookup"/>.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
        }

        /// <summary>
        /// The checks run in order, and CanEditObject is checked on every save, including new and
        /// deleted objects, so AlertLookupAdd is needed for any save. Callers should use the object
        /// returned by base.Save in place of this instance.
        /// </summary>
        public AlertLookup Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AlertLookup"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AlertLookup"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AlertLookup"));

            return base.Save();
        }

        /// <summary>
        /// The CSLA child data portal calls these three methods when the parent list is saved. Each
        /// forwards to the matching root data-access method, which opens its own connection
        /// context.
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
            DataPortal_Delete();
        }

        /// <summary>
        /// Self deletes the <see cref="AlertLookup"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.Manual)]
        protected override void DataPortal_DeleteSelf()
        {
            // Reached when a root object marked for deletion is saved. It logs the call, then
            // follows the same delete path as a child.
            Logger.Info("AlertLookup DataPortal_DeleteSelf");

            DataPortal_Delete();
        }

        #endregion
        #region Data Access Portal

        /// <summary>
        /// Loads the <see cref="AlertLookup"/> object from database.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Only @p_AlertCodeID is passed. When the procedure returns no row, Fetch is skipped
            // and every property stays at its default.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.AlertLookupGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertCodeID", criteria));

                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row returned is read.
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.AlertLookupGet"))
                {
                    // Looks the row up by alert code instead of key. The first returned row is
                    // loaded, and an empty result leaves the defaults in place.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertCode", criteria));

                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a new <see cref="AlertLookup"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.Manual)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertLookupInsert"))
                {
                    // The user ids are loaded before any parameter is built because SetParameters
                    // reads ModifiedUserID. The cast throws InvalidCastException unless the
                    // current identity is a ZENNOTIAIdentity.
                    LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
                    LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertCode", ReadProperty(AlertCodeProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertSourceID", ReadProperty(AlertSourceIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    // The procedure returns the generated key and creation date through these
                    // output parameters; they are read only after ExecuteNonQuery.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AlertCodeID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AlertLookupNew, this);

                    LoadProperty(AlertCodeIDProperty, (int)cmd.Parameters["@p_AlertCodeID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // ModifiedDate starts equal to CreatedDate, so the first later update sends
                    // that value as @p_ModifiedDate.
                    LoadProperty(ModifiedDateProperty, ReadProperty(CreatedDateProperty));
                    // Recomputed after the key and dates are loaded, so Crc32 reflects the values
                    // this object now holds.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="AlertLookup"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.Manual)]
        protected override void DataPortal_Update()
        {
            // Runs before the connection context is opened and performs its own fetch. A mismatch
            // throws before any update is sent.
            CheckConcurrency();

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertLookupUpdate"))
                {
                    // Loaded before SetParameters so the procedure receives the current user as
                    // the modifier.
                    LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertCodeID", ReadProperty(AlertCodeIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    SetParameters(ctx, cmd);
                    // SetParameters added @p_ModifiedDate as an input parameter. Switching it to
                    // InputOutput sends the held timestamp and reads back the value the procedure
                    // leaves in it, which is loaded below. This step must follow SetParameters
                    // because the parameter is looked up by name.
                    cmd.Parameters["@p_ModifiedDate"].Direction = ParameterDirection.InputOutput;

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AlertLookupUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AlertDescription", ReadProperty(AlertDescriptionProperty)));


            if (ReadProperty(MakeIDProperty) > 0)
                cmd.Parameters.Add(ctx.CreateParameter("@p_MakeID", ReadProperty(MakeIDProperty)));


            if (ReadProperty(RequestUrgencyIDProperty) > 0)
                cmd.Parameters.Add(ctx.CreateParameter("@p_RequestUrgencyID", ReadProperty(RequestUrgencyIDProperty)));

            if (ReadProperty(PriorityIDProperty) > 0)
                cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", ReadProperty(PriorityIDProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAutoCreateRepair", ReadProperty(IsAutoCreateRepairProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsServiceItem", ReadProperty(IsServiceItemProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsHistoryItem", ReadProperty(IsHistoryItemProperty)));

            // The caller must already have loaded ModifiedUserID from the identity.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedDate", ReadProperty(ModifiedDateProperty)));
        }

        /// <summary>
        /// Refetches the row by AlertCodeID through DataPortal.Fetch, so CanGetObject is not
        /// checked here. A null result throws the not-exists error. Otherwise the refetched
        /// object's Crc32, computed in Fetch, is compared with the one held here. For example, if
        /// another user changed AlertDescription after this object was loaded and the two Crc32
        /// values differ, DataPortalException stops the save.
        /// </summary>
        private void CheckConcurrency()
        {
            AlertLookup current = DataPortal.Fetch<AlertLookup>(ReadProperty(AlertCodeIDProperty));

            if (Object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AlertLookup"), this);

            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AlertLookup"), this);
        }

        /// <summary>
        /// Self deletes the <see cref="AlertLookup"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.Manual)]
        private void DataPortal_Delete()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Unlike DataPortal_Update, the concurrency check here runs after the connection
                // context is opened. Only the key and the caller's name are sent to the procedure.
                CheckConcurrency();

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.AlertLookupDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertCodeID", ReadProperty(AlertCodeIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AlertLookupDelete, this);
                }
            }
        }

        #endregion
        #region Common

        /// <summary>
        /// Maps reader columns by name onto properties with LoadProperty, so loading does not mark
        /// the object dirty. The checksum line must stay last so it is computed after every field
        /// above has been loaded.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(AlertCodeIDProperty, rdr.GetInt32("AlertCodeID"));
            LoadProperty(AlertCodeProperty, rdr.GetString("AlertCode"));
            LoadProperty(AlertDescriptionProperty, rdr.GetString("AlertDescription"));
            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(RequestUrgencyIDProperty, rdr.GetInt32("RequestUrgencyID"));
            LoadProperty(IsAutoCreateRepairProperty, rdr.GetBoolean("IsAutoCreateRepair"));
            LoadProperty(IsServiceItemProperty, rdr.GetBoolean("IsServiceItem"));
            LoadProperty(IsHistoryItemProperty, rdr.GetBoolean("IsHistoryItem"));
            LoadProperty(AlertSourceIDProperty, rdr.GetInt32("AlertSourceID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(PriorityIDProperty, rdr.GetInt32("PriorityID"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion
    }
}
