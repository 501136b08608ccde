/*
 * Stores one alert notification message for each alert code, using CSLA data portal calls that run
 * stored procedures over a multi-tenant connection. Loading by Get or from a parent's data reader
 * ends in Fetch, which fills the fields and then stores a CRC32 checksum of the field values.
 * Insert and update record the current user, send the editable fields through SetParameters and
 * recompute the checksum from the values the database returns. Update and delete first re-read the
 * stored row and compare checksums, so an object changed in the database since it was loaded is
 * rejected.
 */
namespace FASTER.Business.Maintenance
{
    using Csla;
    using FASTER.Application.Common;
    using FASTER.Application.Security;
    using System;
    using System.Data;

    /// <summary>
    /// Works either as a root object saved through Save, or as a child built from a reader and
    /// saved by its parent through the Child_ methods.
    /// </summary>
    [Serializable]
    public class AlertNotificationMessage : BusinessBase<AlertNotificationMessage>
    {
        private static readonly PropertyInfo<int> AlertNotificationMessageIDProperty = RegisterProperty(c => c.AlertNotificationMessageID);

        public int AlertNotificationMessageID
        {
            get { return GetProperty(AlertNotificationMessageIDProperty); }
            set { SetProperty(AlertNotificationMessageIDProperty, value); }
        }

        private static readonly PropertyInfo<int> AlertCodeIDProperty = RegisterProperty(c => c.AlertCodeID);

        public int AlertCodeID
        {
            get { return GetProperty(AlertCodeIDProperty); }
            set { SetProperty(AlertCodeIDProperty, value); }
        }

        private static readonly PropertyInfo<int>  AutoEmailTemplateBodyIDProperty = RegisterProperty(c => c.AutoEmailTemplateBodyID);
        public int AutoEmailTemplateBodyID
        {
            get { return GetProperty(AutoEmailTemplateBodyIDProperty); }
            set { SetProperty(AutoEmailTemplateBodyIDProperty, value); }
        }

        private static readonly PropertyInfo<string> MessageProperty = RegisterProperty(c => c.Message);

        public string Message
        {
            get { return GetProperty(MessageProperty); }
            set { SetProperty(MessageProperty, value); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(c => c.CreatedUserID);

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            set { SetProperty(CreatedUserIDProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(c => c.CreatedDate);

        public DateTime CreatedDate
        {
            // The stored value stays as it came from the database or the insert output; only this
            // getter converts it with Function.ToLocalTime. With no setter, the value changes only
            // through LoadProperty in the data access methods.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(c => c.ModifiedUserID);

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            set { SetProperty(ModifiedUserIDProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(c => c.ModifiedDate);

        public DateTime ModifiedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Read-only checksum used by CheckConcurrency as an optimistic concurrency token; it is
        /// set only by Fetch, insert and update.
        /// </summary>
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty(c => c.Crc32);

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Private, so callers must go through NewAlertNotificationMessage, Get or the reader
        /// constructor.
        /// </summary>
        private AlertNotificationMessage() { }

        public static AlertNotificationMessage NewAlertNotificationMessage()
        {
            return DataPortal.Create<AlertNotificationMessage>();
        }

        /// <summary>
        /// The key is the alert code id, not the message id, and the view permission is checked
        /// before any database call.
        /// </summary>
        public static AlertNotificationMessage Get(int alertCodeID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AlertNotificationMessage"));
            return DataPortal.Fetch<AlertNotificationMessage>(alertCodeID);
        }

        internal new void MarkAsChild()
        {
            base.MarkAsChild();
        }

        /// <summary>
        /// Builds a child from the reader's current row. MarkOld flags it as existing, so a later
        /// save updates instead of inserting, and MarkAsChild hands saving to the parent.
        /// </summary>
        internal AlertNotificationMessage(Csla.Data.SafeDataReader rdr)
        {
            MarkOld();

            MarkAsChild();

            Fetch(rdr);
        }

        #region Permission Methods

        public static bool CanAddObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintAlertNotificationMessageEdit);
        }

        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintAlertNotificationMessageView);
        }

        public static bool CanDeleteObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintAlertNotificationMessageDelete);
        }

        public static bool CanEditObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintAlertNotificationMessageEdit);
        }

        #endregion

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
        }

        /// <summary>
        /// The permission checks add up: a deleted object needs delete and edit rights, a new one
        /// needs add and edit rights, and every save needs edit rights. So a user with only delete
        /// rights cannot delete.
        /// </summary>
        public new AlertNotificationMessage Save()
        {
            if (IsDeleted && !AlertNotificationMessage.CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AlertNotificationMessage"));

            if (IsNew && !AlertNotificationMessage.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AlertNotificationMessage"));

            if (!AlertNotificationMessage.CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AlertNotificationMessage"));

            return base.Save();
        }

        /// <summary>
        /// Children reuse the root data access methods, so the same stored procedures, concurrency
        /// check and checksum handling apply to both.
        /// </summary>
        private void Child_Insert()
        {
            this.DataPortal_Insert();
        }

        private void Child_Update()
        {
            this.DataPortal_Update();
        }

        private void Child_DeleteSelf()
        {
            this.DataPortal_Delete();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("AlertNotificationMessage DataPortal_DeleteSelf");

            this.DataPortal_Delete();
        }

        /// <summary>
        /// If the procedure returns no row, the object keeps its default values; if it returns
        /// several rows, only the first is loaded.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "maint.AlertNotificationMessageGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AlertCodeID", criteria));

                    using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                    }
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.AlertNotificationMessageInsert"))
                {
                    // Both audit user ids come from the current CSLA identity, which must be a
                    // ZENNOTIAIdentity or the cast throws. They are stored with LoadProperty, so
                    // the object is not marked dirty by setting them.
                    this.LoadProperty(CreatedUserIDProperty, (((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
                    this.LoadProperty(ModifiedUserIDProperty, (((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));

                    cmd.Parameters.Add(cm.CreateParameter("@p_CreatedUserID", this.ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_AlertNotificationMessageID", DbType.Int32));
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // SetParameters adds the shared input parameters, among them @p_AlertCodeID
                    // and @p_ModifiedDate, after the insert-only ones above.
                    this.SetParameters(cm, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AlertNotificationMessageNew, this);

                    // The new id and creation time come back through the output parameters, and a
                    // fresh row gets a ModifiedDate equal to its CreatedDate.
                    this.LoadProperty(AlertNotificationMessageIDProperty, (int)cmd.Parameters["@p_AlertNotificationMessageID"].Value);
                    this.LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    this.LoadProperty(ModifiedDateProperty, this.ReadProperty(CreatedDateProperty));
                    // @p_AlertCodeID was added as an input parameter, so this reloads the value
                    // that was just sent.
                    this.LoadProperty(AlertCodeIDProperty, (int)cmd.Parameters["@p_AlertCodeID"].Value);
                    // The checksum is taken last, once the fields hold their saved values, so a
                    // later concurrency check compares against the row as inserted.
                    this.LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Runs before this method opens its connection; it does its own fetch and throws if
            // the row is gone or its checksum differs from Crc32.
            this.CheckConcurrency();

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.AlertNotificationMessageUpdate"))
                {
                    // On update only the modifier is refreshed; CreatedUserID is not sent.
                    this.LoadProperty(ModifiedUserIDProperty, (((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
                    cmd.Parameters.Add(cm.CreateParameter("@p_AlertNotificationMessageID", this.ReadProperty(AlertNotificationMessageIDProperty)));
                    this.SetParameters(cm, cmd);
                    // SetParameters added @p_ModifiedDate as an input, so it must run before this
                    // line. Switching it to InputOutput sends the old modified date and reads back
                    // the value the procedure sets.
                    cmd.Parameters["@p_ModifiedDate"].Direction = ParameterDirection.InputOutput;
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AlertNotificationMessageUpdate, this);

                    this.LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Recomputed after the new ModifiedDate is loaded, so the next save's
                    // concurrency check expects the updated row.
                    this.LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update; each caller adds its own key and output parameters around
        /// this call.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AlertCodeID", this.ReadProperty(AlertCodeIDProperty)));
            // An AutoEmailTemplateBodyID of zero or below leaves the parameter out entirely. For
            // example, 0 adds no @p_AutoEmailTemplateBodyID, while 5 sends 5.
            if (this.ReadProperty(AutoEmailTemplateBodyIDProperty) > 0)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_AutoEmailTemplateBodyID", this.ReadProperty(AutoEmailTemplateBodyIDProperty)));
            }
            cmd.Parameters.Add(ctx.CreateParameter("@p_Message", this.ReadProperty(MessageProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", this.ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedDate", this.ReadProperty(ModifiedDateProperty)));
        }

        /// <summary>
        /// Re-reads the row by alert code through the data portal and compares that copy's freshly
        /// computed checksum with the one this object stored when it was last loaded or saved. For
        /// example, two users load the same row and the first saves a new Message. The row's
        /// checksum then changes, so the second user's save finds a mismatch and throws.
        /// </summary>
        private void CheckConcurrency()
        {
            AlertNotificationMessage current = DataPortal.Fetch<AlertNotificationMessage>(this.ReadProperty(AlertCodeIDProperty));

            // A null result means no object came back. A differing checksum means the stored
            // values no longer produce the checksum this object holds.
            if (Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AlertNotificationMessage"), this);
            else if (!this.ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AlertNotificationMessage"), this);
        }

        /// <summary>
        /// Called by DataPortal_DeleteSelf for a root and by Child_DeleteSelf for a child. The row
        /// is deleted by message id only after the concurrency check passes.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                this.CheckConcurrency();

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.AlertNotificationMessageDelete"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AlertNotificationMessageID", this.ReadProperty(AlertNotificationMessageIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AlertNotificationMessageDelete, this);
                }
            }
        }

        /// <summary>
        /// The column names must match those returned by the fetch procedure or by the parent's
        /// reader. The checksum is computed after the other fields are loaded, so it reflects the
        /// values just read.
        /// </summary>
        private void Fetch(Csla.Data.SafeDataReader rdr)
        {
            LoadProperty(AlertNotificationMessageIDProperty, rdr.GetInt32("AlertNotificationMessageID"));
            LoadProperty(AlertCodeIDProperty, rdr.GetInt32("AlertCodeID"));
            LoadProperty(AutoEmailTemplateBodyIDProperty, rdr.GetInt32("AutoEmailTemplateBodyID"));
            LoadProperty(MessageProperty, rdr.GetString("Message"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }

        #endregion
    }
}
