using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using CommonRules = Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.IO;

namespace FASTER.Application.AutoEmail
{
    /// <summary>
    /// AutoEmailTemplateBody (editable root object).
    /// </summary>
    [Serializable]
    public class AutoEmailTemplateBody : BusinessBase<AutoEmailTemplateBody>
    {
        #region Validation Rules
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Zero is rejected, so a body must point at a real template ID before it can be saved.
            BusinessRules.AddRule(new CommonRules.MinValue<int>(AutoEmailTemplateIDProperty, 1));
            BusinessRules.AddRule(new CommonRules.MinLength(MessageProperty, 1));
            BusinessRules.AddRule(new CommonRules.MinLength(EmailFromProperty, 1));
            // Upper bound of 512 characters for the sender.
            BusinessRules.AddRule(new CommonRules.MaxLength(EmailFromProperty, 512));
        }

        #endregion

        #region Properties

        public static readonly PropertyInfo<int> AutoEmailTemplateBodyIDProperty = RegisterProperty<int>(c => c.AutoEmailTemplateBodyID);
        /// <summary>
        /// Gets the Auto Email Template Body ID.
        /// </summary>
        /// <value>The Auto Email Template Body ID.</value>
        public int AutoEmailTemplateBodyID
        {
            get { return GetProperty(AutoEmailTemplateBodyIDProperty); }
        }

        public static readonly PropertyInfo<int> AutoEmailTemplateIDProperty = RegisterProperty<int>(c => c.AutoEmailTemplateID);
        /// <summary>
        /// Gets the Auto Email Template ID.
        /// </summary>
        /// <value>The Auto Email Template ID.</value>
        public int AutoEmailTemplateID
        {
            get { return GetProperty(AutoEmailTemplateIDProperty); }
            set { SetProperty(AutoEmailTemplateIDProperty, value); }
        }

        public static readonly PropertyInfo<int> AdvancedNotificationInDaysProperty = RegisterProperty<int>(c => c.AdvancedNotificationInDays);
        /// <summary>
        /// Gets or sets the Advanced Notification In Days.
        /// </summary>
        /// <value>The Advanced Notification In Days.</value>
        public int AdvancedNotificationInDays
        {
            get { return GetProperty(AdvancedNotificationInDaysProperty); }
            set { SetProperty(AdvancedNotificationInDaysProperty, value); }
        }

        public static readonly PropertyInfo<string> SubjectProperty = RegisterProperty<string>(c => c.Subject);
        /// <summary>
        /// Gets or sets the Subject.
        /// </summary>
        /// <value>The Subject.</value>
        public string Subject
        {
            get { return GetProperty(SubjectProperty); }
            set { SetProperty(SubjectProperty, value); }
        }

        public static readonly PropertyInfo<string> MessageProperty = RegisterProperty<string>(c => c.Message);
        /// <summary>
        /// Gets or sets the Message.
        /// </summary>
        /// <value>The Message.</value>
        public string Message
        {
            get { return GetProperty(MessageProperty); }
            set { SetProperty(MessageProperty, value); }
        }

        public static readonly PropertyInfo<string> EmailFromProperty = RegisterProperty<string>(c => c.EmailFrom);
        /// <summary>
        /// Gets or sets the Email From.
        /// </summary>
        /// <value>The Email From.</value>
        public string EmailFrom
        {
            get { return GetProperty(EmailFromProperty); }
            set { SetProperty(EmailFromProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            // Stored value is converted to local time on each read; the stored value itself is
            // left as loaded.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public static readonly PropertyInfo<int> OriginalAutoEmailTemplateIDProperty = RegisterProperty<int>(c => c.OriginalAutoEmailTemplateID);
        public int OriginalAutoEmailTemplateID
        {
            get { return GetProperty(OriginalAutoEmailTemplateIDProperty); }
        }

        /// <summary>
        /// Excluded from undo so that cancelling an edit never rolls the checksum back to an older
        /// value than the one the last save or fetch produced.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        /// <summary>
        /// Gets the DB 32bit Check Sum code.
        /// This is used to ensure that concurrency is maintained.
        /// </summary>
        /// <value>The 32bit Check Sum code.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        public static readonly PropertyInfo<int> PMVarianceProperty = RegisterProperty<int>(c => c.PMVariance);
        /// <summary>
        /// Gets or sets the PMVariance.
        /// </summary>
        /// <value>The PMVariance.</value>
        public int PMVariance
        {
            get { return GetProperty(PMVarianceProperty); }
            set { SetProperty(PMVarianceProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsIncludeCalendarAppointmentProperty = RegisterProperty<bool>(c => c.IsIncludeCalendarAppointment);
        /// <summary>
        /// Gets or sets the IsIncludeCalendarAppointment.
        /// </summary>
        /// <value>The IsIncludeCalendarAppointment.</value>
        public bool IsIncludeCalendarAppointment
        {
            get { return GetProperty(IsIncludeCalendarAppointmentProperty); }
            set { SetProperty(IsIncludeCalendarAppointmentProperty, value); }
        }


        /// <summary>
        /// Returns the ID value of this object
        /// </summary>
        /// <returns>Value of the ID</returns>
        protected override object GetIdValue()
        {
            // Identity used by the framework for equality; zero until the insert assigns an ID.
            return ReadProperty(AutoEmailTemplateBodyIDProperty);
        }

        #endregion

        #region Constructors

        private AutoEmailTemplateBody()
        {
        }

        internal AutoEmailTemplateBody(NullableDataReader rdr)
        {
            // Marks the object as already persisted, so saving it would go to update rather than
            // insert.
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Indicates wheter the current user has permission to create a new object.
        /// </summary>
        public static bool CanAddObject()
        {
            return SetupPermission.Check(SetupPerm.SetupApplicationSettings);
        }

        /// <summary>
        /// Indicates wheter the current user has permission to retrieve an object.
        /// </summary>
        public static bool CanGetObject()
        {
            return SetupPermission.Check(SetupPerm.SetupApplicationSettings);
        }

        /// <summary>
        /// Indicates wheter the current user has permission to update an object.
        /// </summary>
        public static bool CanEditObject()
        {
            return SetupPermission.Check(SetupPerm.SetupApplicationSettings);
        }

        /// <summary>
        /// Creates a new <see cref="AutoEmailTemplateBody"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AutoEmailTemplateBody"/> object.</returns>
        public static AutoEmailTemplateBody NewAutoEmailTemplateBody()
        {
            if (!AutoEmailTemplateBody.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(AutoEmailTemplateBody).Name));

            return DataPortal.Create<AutoEmailTemplateBody>();
        }

        /// <summary>
        /// Gets an existing <see cref="AutoEmailTemplateBody"/> object.
        /// </summary>
        /// <param name="autoEmailTemplateBodyID">The Automail Template Body ID.</param>
        /// <returns>A reference to the fetched <see cref="AutoEmailTemplateBody"/> object.</returns>
        public static AutoEmailTemplateBody Get(int autoEmailTemplateBodyID)
        {
            if (!AutoEmailTemplateBody.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(AutoEmailTemplateBody).Name));

            return DataPortal.Fetch<AutoEmailTemplateBody>(autoEmailTemplateBodyID);
        }

        #endregion

        #region Save

        /// <summary>
        /// Saves this object.
        /// </summary>
        public AutoEmailTemplateBody Save()
        {
            // A new object needs add rights; any other object, and a new one that passed the add
            // check, must also pass the edit check.
            if (base.IsNew && !AutoEmailTemplateBody.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(AutoEmailTemplateBody).Name));
            else if (!AutoEmailTemplateBody.CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, typeof(AutoEmailTemplateBody).Name));

            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Runs on the client, since creation only sets defaults and needs no database access.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Records the creator at creation time; the insert sends this value unchanged.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Runs the rules up front so a fresh object reports itself invalid until its required
            // values are set.
            CheckObjectRules();
            base.DataPortal_Create();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailTemplateBodyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AutoEmailTemplateBodyID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // A missing row is reported as an error rather than returning an empty
                            // object.
                            throw new DataPortalException(ExceptionResources.AutoEmailTemplateBodyGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AutoEmailTemplateBodyIDProperty, dr.GetInt32("AutoEmailTemplateBodyID"));
            LoadProperty(AutoEmailTemplateIDProperty, dr.GetInt32("AutoEmailTemplateID"));
            LoadProperty(AdvancedNotificationInDaysProperty, dr.GetInt32("AdvancedNotification"));
            LoadProperty(SubjectProperty, dr.GetNullableString("Subject"));
            LoadProperty(MessageProperty, dr.GetString("Message"));
            LoadProperty(EmailFromProperty, dr.GetString("EmailFrom"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // Keeps the template ID as read from the database, so CheckUpdate can tell whether the
            // caller moved this body to a different template since it was loaded.
            LoadProperty(OriginalAutoEmailTemplateIDProperty, dr.GetInt32("AutoEmailTemplateID"));
            LoadProperty(PMVarianceProperty, dr.GetInt32("PMVariance"));
            // The checksum is taken over every loaded field, so it must come after all
            // LoadProperty calls it should cover; CheckConcurrency compares this value with one
            // freshly computed from the stored row, and any field loaded after this line is left
            // out of that comparison.
            using (BypassPropertyChecks)
              IsIncludeCalendarAppointment = dr.GetBoolean("IsIncludeCalendarAppointment");
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Refuses the insert when a body already exists for this template ID, so each
                // template keeps at most one body.
                this.CheckInsert(ReadProperty(AutoEmailTemplateIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailTemplateBodyInsert"))
                {
                    this.SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AutoEmailTemplateBodyID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    // Throws unless the procedure reports affected rows, so the out parameters
                    // below are only read after a successful write.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AutoEmailTemplateBodyNew, this);

                    LoadProperty(AutoEmailTemplateBodyIDProperty, (int)cmd.Parameters["@p_AutoEmailTemplateBodyID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // Reads the out parameter that SetValues added to the command.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalAutoEmailTemplateIDProperty, ReadProperty(AutoEmailTemplateIDProperty));
                    // Recomputed after the new ID and dates are loaded so a later update's
                    // concurrency check matches the stored row.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("AutoEmailTemplateBody DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Reloads the stored row and compares its checksum with the one this object was
                // fetched or saved with; a mismatch means another edit landed in between, and the
                // update is refused before any write.
                this.CheckConcurrency(this.ReadProperty(AutoEmailTemplateBodyIDProperty));
                // Only runs the duplicate lookup when the template ID differs from the one last
                // loaded, so saving without moving the body to another template never trips on its
                // own row.
                this.CheckUpdate(this.ReadProperty(AutoEmailTemplateIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailTemplateBodyUpdate"))
                {
                    this.SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AutoEmailTemplateBodyID", this.ReadProperty(AutoEmailTemplateBodyIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AutoEmailTemplateBodyUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalAutoEmailTemplateIDProperty, ReadProperty(AutoEmailTemplateIDProperty));
                    // Recomputed with the new modification date so the next save compares against
                    // the state just written.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Stamps the current user as modifier before the parameters are built, so both insert
            // and update record who made the change.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_AutoEmailTemplateID", this.ReadProperty(AutoEmailTemplateIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AdvancedNotificationInDays", this.ReadProperty(AdvancedNotificationInDaysProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Subject", this.ReadProperty(SubjectProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Message", this.ReadProperty(MessageProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EmailFrom", this.ReadProperty(EmailFromProperty)));
            // Declared here, shared by insert and update, so both can read the database-assigned
            // modification time after the call.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", this.ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PMVariance", this.ReadProperty(PMVarianceProperty)));
            using (BypassPropertyChecks)
              cmd.Parameters.Add(ctx.CreateParameter("@p_IsIncludeCalendarAppointment", IsIncludeCalendarAppointment));
        }

        /// <summary>
        /// Throws when the row no longer exists or when its checksum differs from this object's,
        /// for example when another user saved in between.
        /// </summary>
        private void CheckConcurrency(int autoEmailTemplateBodyID)
        {
            AutoEmailTemplateBody autoEmailTemplateBody = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailTemplateBodyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AutoEmailTemplateBodyID", autoEmailTemplateBodyID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // Builds a second instance through the reader constructor, which runs
                            // the same Fetch and so yields a checksum computed the same way as
                            // this object's.
                            autoEmailTemplateBody = new AutoEmailTemplateBody(dr);
                        }
                    }
                }
            }
            if (object.Equals(autoEmailTemplateBody, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, typeof(AutoEmailTemplateBody).Name), this);
            }
            else if (this.ReadProperty(Crc32Property).Equals(autoEmailTemplateBody.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, typeof(AutoEmailTemplateBody).Name), this);
            }
        }

        /// <summary>
        /// Treats any non-null first column returned by the lookup as an existing body for the
        /// template ID.
        /// </summary>
        private void CheckInsert(int autoEmailTemplateID)
        {
            bool exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailTemplateBodyGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AutoEmailTemplateID", autoEmailTemplateID));
                    // ExecuteScalar returns null when the lookup yields no rows, which is the only
                    // case that lets the insert go ahead.
                    exist = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Returns early when the template ID is unchanged; otherwise looks up the new template ID
        /// and throws if a body already exists for it.
        /// </summary>
        private void CheckUpdate(int autoEmailTemplateID)
        {
            bool exist = false;
            ChangeState changeState = Function.GetChangeState(this.ReadProperty(OriginalAutoEmailTemplateIDProperty), autoEmailTemplateID);
            if (changeState.Equals(ChangeState.NoChange))
            {
                return;
            }
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AutoEmailTemplateBodyGet"))
                {
                    if (!changeState.Equals(ChangeState.NoChange))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AutoEmailTemplateID", autoEmailTemplateID));
                        exist = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        #endregion
    }
}
