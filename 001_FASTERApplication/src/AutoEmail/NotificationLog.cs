/*
 * Holds one logged notification (asset, template, sender, recipient, subject and text) as CSLA
 * managed properties, and reads, inserts and deletes it through stored procedures. An object comes
 * into being in one of three ways: it is created new through the data portal, fetched by ID, or
 * built by NotificationLogList from an open reader row. The reader constructor marks the object
 * old and child, so the parent list later saves it through the Child_ methods. An insert sends the
 * editable values as parameters and reads the new key back from an output parameter. Fetching a
 * single object and building one from the list share one Fetch routine. A nested command marks a
 * batch of logs as deleted in a single call.
 */
namespace FASTER.Application.AutoEmail {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Security;
    using Csla;
    using Csla.Data;
    using Csla.Rules;
    using Csla.Rules.CommonRules;

    using FASTER.Application.Common;

    /// <summary>
    /// NotificationLog object.
    /// </summary>
    [Serializable()]
    public class NotificationLog : BusinessBase<NotificationLog> {

        #region Property definitions

        /// <summary>
        /// The key has a public getter but no setter, so it changes only through LoadProperty in
        /// Fetch or after an insert returns the generated ID.
        /// </summary>
        private static readonly PropertyInfo<int> NotificationLogIDProperty = RegisterProperty<int>(p => p.NotificationLogID);

        private static readonly PropertyInfo<int> AutoEmailTemplateIDProperty = RegisterProperty<int>(p => p.AutoEmailTemplateID);

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(p => p.AssetID);

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(p => p.AssetNumber);

        /// <summary>
        /// The nullable contact key is sent on insert only when it holds a value above zero; null,
        /// zero or a negative value leaves the parameter off.
        /// </summary>
        private static readonly PropertyInfo<int?> ContactIDProperty = RegisterProperty<int?>(c => c.ContactID);

        /// <summary>
        /// Date has no setter and is never sent on insert, so it holds a value only after a fetch
        /// from the database.
        /// </summary>
        private static readonly PropertyInfo<DateTime> DateProperty = RegisterProperty<DateTime>(p => p.Date);

        private static readonly PropertyInfo<string> FromProperty = RegisterProperty<string>(p => p.From);

        private static readonly PropertyInfo<string> ToProperty = RegisterProperty<string>(p => p.To);

        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(p => p.Description);

        private static readonly PropertyInfo<string> SubjectProperty = RegisterProperty<string>(p => p.Subject);

        private static readonly PropertyInfo<string> NotificationTypeProperty = RegisterProperty<string>(p => p.NotificationType);

        /// <summary>
        /// Follows the same rule as ContactID: only a value above zero is added as a parameter,
        /// because comparing a null int? with 0 gives false.
        /// </summary>
        private static readonly PropertyInfo<int?> PersonIDProperty = RegisterProperty<int?>(c => c.PersonID);

        #endregion

        #region Constructors
        /// <summary>
        /// Creates an instance of the <see cref="NotificationLog"/> object.
        /// </summary>
        private NotificationLog() { /* Require creation through factory methods or DataPortal */ }
        /// <summary>
        /// Creates an instance of the <see cref="NotificationLog"/> object.
        /// </summary>
        internal NotificationLog(NullableDataReader rdr) {
            // MarkOld runs before Fetch, so the loaded values do not leave the object new or
            // dirty, and a later save does not insert it again.
            this.MarkOld();
            this.Fetch(rdr);
            // Marking it as a child means it is saved through its parent list's Child_ methods,
            // not through a direct Save call.
            this.MarkAsChild();
        }

        #endregion

        #region Properties

        /// <summary>
        /// NotificationLogID property.
        /// </summary>
        public int NotificationLogID {
            get { return this.GetProperty(NotificationLogIDProperty); }
        }

        /// <summary>
        /// AutoEmailTemplateID property.
        /// </summary>
        public int AutoEmailTemplateID {
            get { return this.GetProperty(AutoEmailTemplateIDProperty); }
            set { this.SetProperty(AutoEmailTemplateIDProperty, value); }
        }

        /// <summary>
        /// AssetID property.
        /// </summary>
        public int AssetID {
            get { return this.GetProperty(AssetIDProperty); }
            set { this.SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// AssetNumber property.
        /// </summary>
        public string AssetNumber {
            get { return this.GetProperty(AssetNumberProperty); }
            set { this.SetProperty(AssetNumberProperty, value); }
        }

        /// <summary>
        /// ContactID property.
        /// </summary>
        public int? ContactID {
            get { return this.GetProperty(ContactIDProperty); }
            set { this.SetProperty(ContactIDProperty, value); }
        }

        /// <summary>
        /// Date property.
        /// </summary>
        public DateTime Date {
            // The stored value passes through Function.ToLocalTime on every read, so callers get
            // the converted time rather than the raw column value.
            get { return Function.ToLocalTime(this.GetProperty(DateProperty)); }
        }

        /// <summary>
        /// From property.
        /// </summary>
        public string From {
            get { return this.GetProperty(FromProperty); }
            set { this.SetProperty(FromProperty, value); }
        }

        /// <summary>
        /// To property.
        /// </summary>
        public string To {
            get { return this.GetProperty(ToProperty); }
            set { this.SetProperty(ToProperty, value); }
        }

        /// <summary>
        /// Description property.
        /// </summary>
        public string Description {
            get { return this.GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Subject property.
        /// </summary>
        public string Subject {
            get { return this.GetProperty(SubjectProperty); }
            set { this.SetProperty(SubjectProperty, value); }
        }

        /// <summary>
        /// NotificationType property.
        /// </summary>
        public string NotificationType {
            get { return this.GetProperty(NotificationTypeProperty); }
            set { this.SetProperty(NotificationTypeProperty, value); }
        }

        /// <summary>
        /// PersonID property.
        /// </summary>
        public int? PersonID {
            get { return this.GetProperty(PersonIDProperty); }
            set { this.SetProperty(PersonIDProperty, value); }
        }

        #endregion

        #region Factory Methods
        private static void AddObjectAuthorizationRules() {
        }

        /// <summary>
        /// Checks if the current user can create a new NotificationLog object.
        /// </summary>
        /// <returns>A value indicating if the current user has permission to create a new NotificationLogDetail object.</returns>
        public static bool CanAddObject() {
            // Always returns true, so the add checks in both create factories never throw.
            return true;
        }

        /// <summary>
        /// Checks if the current user can retrieve NotificationLog properties.
        /// </summary>
        /// <returns>A value indicating if the current user has permission to get NotificationLogDetail properties.</returns>
        public static bool CanGetObject() {
            // Always returns true, so GetNotificationLog never throws its SecurityException.
            return true;
        }
        /// <summary>
        /// Checks if the current user can delete an NotificationLog.
        /// </summary>
        /// <returns>A value indicating if the current user has permission to delete NotificationLogDetail objects</returns>
        public static bool CanDeleteObject() {
            // Always returns true, so the delete check in Save never blocks a save.
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new NotificationLog object.
        /// </summary>
        /// <returns>A reference to the created <see cref="NotificationLog"/> object.</returns>
        public static NotificationLog NewNotificationLog() {
            if (!CanAddObject()) {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Notification Log Detail"));
            }

            // Routes to DataPortal_Create, which runs the business rules at once. A new object
            // therefore starts out invalid until its IDs and required strings are set.
            return DataPortal.Create<NotificationLog>();

        }

        /// <summary>
        /// Factory method. Creates a new NotificationLog object.
        /// </summary>
        /// <returns>A reference to the created <see cref="NotificationLog"/> object.</returns>
        public static NotificationLog NewChildNotificationLog() {
            if (!CanAddObject()) {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Notification Log Detail"));
            }

            // Creates the object as a child, for adding to a NotificationLogList that will insert
            // it through Child_Insert when the list is saved.
            return DataPortal.CreateChild<NotificationLog>();

        }

        /// <summary>
        /// Factory method. Loads a NotificationLog object from the database, based on given criteria.
        /// </summary>
        /// <param name="notificationLogID">The Id.</param>
        /// <returns>A reference to the fetched <see cref="NotificationLog"/> object.</returns>
        internal static NotificationLog GetNotificationLog(int notificationLogID) {
            if (!CanGetObject()) {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Notification Log Detail"));
            }

            // The data portal passes the ID to DataPortal_Fetch(int). That method throws
            // DataPortalException when the procedure returns no row.
            return DataPortal.Fetch<NotificationLog>(notificationLogID);

        }

        #endregion

        #region Save
        /// <summary>
        /// Hides the base Save so that a deletion permission check runs first. Only an object
        /// flagged as deleted is checked; inserts and updates go straight to base.Save.
        /// </summary>
        public new NotificationLog Save() {
            if (IsDeleted && !CanDeleteObject()) {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Notification Log Detail"));
            }

            return base.Save();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads default values for the <see cref="NotificationLog"/> object properties.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create() {
            // Runs every rule from AddBusinessRules against the default values. For example,
            // AutoEmailTemplateID defaults to 0, which fails MinValue 1, so IsValid starts out
            // false.
            CheckObjectRules();
        }

        #region Insert
        /// <summary>
        /// Saving the object as a child ends in DataPortal_Insert, which opens its own connection
        /// and command for the real insert.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Insert() {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.RolePermissionInsert")) {
                    this.DataPortal_Insert();
                }
            }
        }

        /// <summary>
        /// Inserts an object instance.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert() {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.NotificationLogInsert")) {
                    this.SetParameters(ctx, cmd);
                    // The affected-row count from the insert is handed to
                    // Function.CheckRowsAffected, together with the NotificationLogNew message and
                    // this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.NotificationLogNew, this);

                    // The generated key comes back through the output parameter that SetParameters
                    // added. LoadProperty stores it without running rules or marking the object
                    // dirty. The (int) cast throws if the procedure leaves the output as DBNull.
                    this.LoadProperty(NotificationLogIDProperty, (int)cmd.Parameters["@p_NotificationLogID"].Value);
                }
            }
        }
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd) {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AutoEmailTemplateID", this.ReadProperty(AutoEmailTemplateIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", this.ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", this.ReadProperty(AssetNumberProperty)));
            if (this.ReadProperty(ContactIDProperty) > 0) {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ContactID", this.ReadProperty(ContactIDProperty)));
            }

            cmd.Parameters.Add(ctx.CreateParameter("@p_From", this.ReadProperty(FromProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_To", this.ReadProperty(ToProperty)));

            cmd.Parameters.Add(ctx.CreateParameter("@p_Description", this.ReadProperty(DescriptionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Subject", this.ReadProperty(SubjectProperty)));
            // Creates the Int32 output slot that DataPortal_Insert reads back once the command has
            // run.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_NotificationLogID", DbType.Int32));

            cmd.Parameters.Add(ctx.CreateParameter("@p_NotificationType", this.ReadProperty(NotificationTypeProperty)));

            if (this.ReadProperty(PersonIDProperty) > 0) {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", this.ReadProperty(PersonIDProperty)));
            }
        }
        #endregion

        #region Fetch
        /// <summary>
        /// Reached through GetNotificationLog. Only the first row is read, and an empty result is
        /// turned into a DataPortalException instead of an object with default values.
        /// </summary>
        private void DataPortal_Fetch(int criteria) {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.NotificationLogGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NotificationLogID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader())) {
                        if (rdr.Read()) {
                            this.Fetch(rdr);
                        }
                        else {
                            throw new DataPortalException(ExceptionResources.NotificationLogGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="NotificationLog"/> object from the database row.
        /// </summary>
        /// <param name="rdr">The NotificationLogDetail to fetch values of.</param>
        private void Fetch(NullableDataReader rdr) {
            // Columns are read by name. GetNullableInt32 keeps a database null in ContactID and
            // PersonID as null instead of 0.
            this.LoadProperty(NotificationLogIDProperty, rdr.GetInt32("NotificationLogID"));
            this.LoadProperty(AutoEmailTemplateIDProperty, rdr.GetInt32("AutoEmailTemplateID"));

            this.LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            this.LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            this.LoadProperty(ContactIDProperty, rdr.GetNullableInt32("ContactID"));
            this.LoadProperty(DateProperty, rdr.GetDateTime("Date"));
            this.LoadProperty(FromProperty, rdr.GetString("From"));
            this.LoadProperty(ToProperty, rdr.GetString("To"));

            this.LoadProperty(DescriptionProperty, rdr.GetString("Description"));
            this.LoadProperty(SubjectProperty, rdr.GetString("Subject"));
            this.LoadProperty(PersonIDProperty, rdr.GetNullableInt32("PersonID"));
        }
        #endregion

        #region Delete

        #region DeleteSelf
        /// <summary>
        /// Runs when the parent list saves an object that was removed from it. The stored key is
        /// passed to DataPortal_Delete inside a transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf() {
            Logger.Info($"NotificationLogDelete DataPortal_DeleteSelf");
            this.DataPortal_Delete(this.GetProperty(NotificationLogIDProperty));
        }
        #endregion

        /// <summary>
        /// Self deletes the <see cref="NotificationLog"/> object from database.
        /// </summary>
        private void DataPortal_Delete(int criteria) {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.NotificationLogDelete")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NotificationLogID", criteria));

                    // The delete's row count goes to Function.CheckRowsAffected with the
                    // NotificationLogListDelete message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.NotificationLogListDelete, this);
                }
            }
        }
        #endregion

        #region MarkNotificationLogsAsDeleted
        /// <summary>
        /// Sends the whole ID list to the database in one command instead of deleting each object.
        /// </summary>
        public static void MarkNotificationLogsAsDeleted(List<int> notificationLogIDs) {
            DataPortal.Execute<MarkAsDeletedCommand>(new MarkAsDeletedCommand(notificationLogIDs));
        }

        [Serializable]
        public class MarkAsDeletedCommand : CommandBase<MarkAsDeletedCommand> {
            /// <summary>
            /// A one-column table with one row per ID, passed as a single procedure parameter.
            /// </summary>
            private readonly DataTable _notificationLogs;

            public DataTable NotificationLogs {
                get { return this._notificationLogs; }
            }
            public MarkAsDeletedCommand(List<int> notificationLogIDs) {
                _notificationLogs = new DataTable();
                // The column is typed as string, so each int is converted when it is added. An
                // input of [5, 9] becomes two rows, "5" and "9". An empty list still sends a table
                // with no rows, and a null list throws in the foreach.
                _notificationLogs.Columns.Add("NotificationLog", typeof(string));
                foreach (int notificationLog in notificationLogIDs) {
                    _notificationLogs.Rows.Add(notificationLog);
                }
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute() {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager()) {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.NotificationLogsUpdate")) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_NotificationLogs", this.NotificationLogs));
                        // The row count from the update is checked with the flag false, unlike the
                        // single insert and delete, which pass true.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.NotificationLogsMarkAsDeleted, this);
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Validation Rules
        /// <summary>
        /// get validation rules
        /// </summary>
        protected override void AddBusinessRules() {
            // The base rules are added first. The rules that follow require both ID properties to
            // be at least 1 and the asset number, sender and recipient strings to be present.
            // ContactID and PersonID have no rules.
            base.AddBusinessRules();

            this.BusinessRules.AddRule(new MinValue<int>(AutoEmailTemplateIDProperty, 1));
            this.BusinessRules.AddRule(new MinValue<int>(AssetIDProperty, 1));
            this.BusinessRules.AddRule(new Required(AssetNumberProperty));
            this.BusinessRules.AddRule(new Required(FromProperty));
            this.BusinessRules.AddRule(new Required(ToProperty));
        }
        #endregion
    }

}
