/*
 * Holds the single customer portal configuration record as a CSLA editable root object. A caller
 * gets it through Get, which runs the stored-procedure fetch, or through NewPortalConfiguration,
 * which checks setup permission and runs DataPortal_Create locally. Edits go through the property
 * setters and the business rules. Save checks permissions and hands off to CSLA, which calls
 * DataPortal_Insert or DataPortal_Update; both write the parent row, save the lazily loaded
 * organization child list, and recompute the Crc32 checksum. SetParameters is shared by insert and
 * update and stamps the current user as the modifier.
 */
using System;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Data;
using System.Data.SqlClient;
using System.Security;

namespace FASTER.Business.CustomerPortal
{
    /// <summary>
    /// This is the business object root class for Portal Configuration.
    /// </summary>
    [Serializable()]
    public class PortalConfiguration : BusinessBase<PortalConfiguration>
    {
        #region Business Methods

        /// <summary>
        /// Internal variable that stores ConfigurationID
        /// </summary>
        private static PropertyInfo<int> ConfigurationIDProperty = RegisterProperty<int>(typeof(PortalConfiguration), new PropertyInfo<int>("ConfigurationID", "Configuration ID"));
        /// <summary>
        /// Read-only to callers; it is set only from the fetched row or from the output parameter
        /// returned by the insert procedure, so a new object reports the int default of 0 until it
        /// is saved.
        /// </summary>
        public int ConfigurationID
        {
            get { return GetProperty(ConfigurationIDProperty); }
        }

        /// <summary>
        /// Internal variable that stores Organization
        /// </summary>
        private static PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(PortalConfiguration), new PropertyInfo<string>("Organization", "Organization"));
        public string Organization
        {
            // SetProperty goes through CSLA authorization and rule checking, so the Required and
            // MaxLength rules below run on every assignment.
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        /// <summary>
        /// Internal variable that stores IsLogin
        /// </summary>
        private static PropertyInfo<bool> IsLoginProperty = RegisterProperty<bool>(typeof(PortalConfiguration), new PropertyInfo<bool>("IsLogin", "Is Login"));
        /// <summary>
        /// Gets or sets an indication Of IsLogin
        /// </summary>
        public bool IsLogin
        {
            get { return GetProperty(IsLoginProperty); }
            set { SetProperty(IsLoginProperty, value); }
        }

        /// <summary>
        /// Internal variable that stores IsLoaner
        /// </summary>
        private static PropertyInfo<bool> IsLoanerProperty = RegisterProperty<bool>(typeof(PortalConfiguration), new PropertyInfo<bool>("IsLoaner", "Is Loaner"));
        /// <summary>
        /// Gets or sets an indication Of IsLoaner
        /// </summary>
        public bool IsLoaner
        {
            get { return GetProperty(IsLoanerProperty); }
            set { SetProperty(IsLoanerProperty, value); }
        }

        /// <summary>
        /// Registered through a lambda rather than an explicit name, so CSLA takes the property
        /// name from the AllowWOPrint member itself.
        /// </summary>
        private static PropertyInfo<bool> AllowWOPrintProperty = RegisterProperty<bool>((PortalConfiguration c) => c.AllowWOPrint);

        /// <summary>
        /// Gets or sets an indication Of AllowWOPrint
        /// </summary>
        public bool AllowWOPrint
        {
            get { return GetProperty(AllowWOPrintProperty); }
            set { SetProperty(AllowWOPrintProperty, value); }
        }

        /// <summary>
        /// Internal variable that stores Thumbnail
        /// </summary>
        public static PropertyInfo<byte[]> ThumbnailProperty = RegisterProperty<byte[]>(typeof(PortalConfiguration), new PropertyInfo<byte[]>("Thumbnail", "Thumbnail"));
        public byte[] Thumbnail
        {
            // Holds the raw image bytes; Fetch leaves this unset when the column is DBNull, so it
            // reads as null for a configuration without an image.
            get { return GetProperty(ThumbnailProperty); }
            set { SetProperty(ThumbnailProperty, value); }
        }

        /// <summary>
        /// Internal variable that stores PageTitle
        /// </summary>
        private static PropertyInfo<string> PageTitleProperty = RegisterProperty<string>(typeof(PortalConfiguration), new PropertyInfo<string>("PageTitle", "Page Title"));
        public string PageTitle
        {
            get { return GetProperty(PageTitleProperty); }
            set { SetProperty(PageTitleProperty, value); }
        }

        /// <summary>
        /// Internal variable that stores PortalMessage
        /// </summary>
        private static PropertyInfo<string> PortalMessageProperty = RegisterProperty<string>(typeof(PortalConfiguration), new PropertyInfo<string>("PortalMessage", "Portal Message"));
        public string PortalMessage
        {
            get { return GetProperty(PortalMessageProperty); }
            set { SetProperty(PortalMessageProperty, value); }
        }

        /// <summary>
        /// Internal variable that stores CreatedDate
        /// </summary>
        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(PortalConfiguration), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            // The stored value is kept as read from the database or the insert output, and
            // Function.ToLocalTime is applied on every read rather than once at load.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Internal variable that stores CreatedUserID
        /// </summary>
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(PortalConfiguration), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Internal variable that stores ModifiedDate
        /// </summary>
        private static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(PortalConfiguration), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            // Converted on each read the same way as CreatedDate; the stored value is replaced
            // after each insert and update from the procedure's output parameter.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Internal variable that stores ModifiedUserID
        /// </summary>
        private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(PortalConfiguration), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Internal variable that stores ThumbnailExtension
        /// </summary>
        private static PropertyInfo<string> ThumbnailExtensionProperty = RegisterProperty<string>(typeof(PortalConfiguration), new PropertyInfo<string>("ThumbnailExtension", "Thumbnail Extension"));
        public string ThumbnailExtension
        {
            get { return GetProperty(ThumbnailExtensionProperty); }
            set { SetProperty(ThumbnailExtensionProperty, value); }
        }

        /// <summary>
        /// Internal variable that stores Crc32
        /// </summary>
        [NotUndoable]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(PortalConfiguration), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            // Recomputed by Fetch, DataPortal_Insert and DataPortal_Update from the whole field
            // manager after all other fields are loaded, so it reflects the values as they stood
            // after the last load or save.
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Internal variable that stores PortalOrganizationConfigurationList
        /// </summary>
        private static PropertyInfo<PortalOrganizationConfigurationList> PortalOrganizationConfigurationListProperty = RegisterProperty<PortalOrganizationConfigurationList>((PortalConfiguration c) => c.PortalOrganizationConfigurationList, RelationshipTypes.LazyLoad);
        public PortalOrganizationConfigurationList PortalOrganizationConfigurationList
        {
            get { 
                // Lazy load: the child list is fetched only on first access, using the current
                // ConfigurationID; on a new unsaved object that ID is still 0 when the list is
                // fetched.
                if (!FieldManager.FieldExists(PortalOrganizationConfigurationListProperty))
                {
                    // Logged only on the first access, when the fetch actually runs.
                    Logger.Info("PortalOrganizationConfigurationListProperty Child Loaded");
                    LoadProperty(PortalOrganizationConfigurationListProperty, PortalOrganizationConfigurationList.GetPortalOrganizationConfigurationList(this.ConfigurationID));
                }

                return GetProperty(PortalOrganizationConfigurationListProperty); 
            }
            private set
            {
                // LoadProperty bypasses rules and authorization, so the change notification is
                // raised by hand on the next line.
                LoadProperty(PortalOrganizationConfigurationListProperty, value);
                OnPropertyChanged(PortalOrganizationConfigurationListProperty);
            }
        }


        #endregion

        #region Validation Rules
        /// <summary>
        /// Validation Rules
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Required runs against the value on each change, and DataPortal_Create calls
            // CheckObjectRules, so a newly created object starts with PageTitle and Organization
            // reported as broken until both are filled in.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PageTitleProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(OrganizationProperty));
            // Organization may be at most 3 characters: "ABC" passes, "ABCD" breaks the rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(OrganizationProperty, 3));
            // A four-character value such as ".jpg" passes, while ".jpeg" (5 characters) breaks
            // the rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ThumbnailExtensionProperty, 4));
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so that instances come only from NewPortalConfiguration, Get, or the reader
        /// constructor below.
        /// </summary>
        private PortalConfiguration() { /* require use of factory method */ }

        /// <summary>
        /// Builds an object from a reader that is already positioned on a row.
        /// </summary>
        internal PortalConfiguration(NullableDataReader rdr)
        {
            // MarkOld flags the object as existing, so a later Save goes to DataPortal_Update
            // rather than DataPortal_Insert.
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns an indication of whether new operation is permitted.
        /// </summary>
        public static bool CanAddObject()
        {
            // Add and edit both check the same SetupPerm.PortalConfiguration permission.
            return SetupPermission.Check(SetupPerm.PortalConfiguration);
        }

        /// <summary>
        /// Returns an indication of whether get operation is permitted.
        /// </summary>
        public static bool CanGetObject()
        {
            // Reading is never restricted, so the check in Get never throws.
            return true;
        }

        /// <summary>
        /// Returns an indication of whether edit operation is permitted.
        /// </summary>
        public static bool CanEditObject()
        {
            return SetupPermission.Check(SetupPerm.PortalConfiguration);
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="PortalConfiguration"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="PortalConfiguration"/> object.</returns>
        public static PortalConfiguration NewPortalConfiguration()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PortalConfiguration"));
            }

            // DataPortal_Create is marked RunLocal, so creation happens on the calling side.
            return DataPortal.Create<PortalConfiguration>();
        }

        /// <summary>
        /// Factory method. Loads an <see cref="PortalConfiguration"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="PortalConfiguration"/> object.</returns>
        public static PortalConfiguration Get()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PortalConfiguration"));
            }

            // Takes no criteria: the fetch procedure is called with no parameters and the first
            // row it returns is used.
            return DataPortal.Fetch<PortalConfiguration>();
        }

        /// <summary>
        /// Factory method. Saves an <see cref="PortalConfiguration"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="PortalConfiguration"/> object.</returns>
        /// <exception cref="System.Security.SecurityException">User not authorized to save a PortalConfiguration</exception>
        public new PortalConfiguration Save()
        {
            // Deletion is rejected outright, before any permission check.
            if (IsDeleted)
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PortalConfiguration"));
            }

            // A new object needs add permission and then also passes the edit check below; because
            // both use the same permission, a user who has it passes both.
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "PortalConfiguration"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PortalConfiguration"));
            }
            // CSLA's base Save then validates the object and routes to DataPortal_Insert or
            // DataPortal_Update according to IsNew.
            return base.Save();
        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// Adds an organization row to the child list; reading PortalOrganizationConfigurationList
        /// triggers its lazy load first if needed. The new item is only written when the parent is
        /// saved and DataPortal.UpdateChild runs.
        /// </summary>
        public void InsertPortalOrganizationConfiguration(int configurationID, string organization)
        {
            PortalOrganizationConfiguration item = PortalOrganizationConfiguration.NewPortalOrganizationConfiguration();
            item.ConfigurationID = configurationID;
            item.Organization = organization;

            this.PortalOrganizationConfigurationList.Add(item);

        }

        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs every rule once, so the broken-rule state of the blank object is known
            // immediately.
            CheckObjectRules();
            // The creator is stamped from the current identity at creation time; the cast throws
            // InvalidCastException if the identity is not a ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        private void DataPortal_Fetch()
        {
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connection.CreateCommand(CommandType.StoredProcedure, "Faster.PortalConfigurationGet"))
                {

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // An empty result is treated as an error rather than returning a blank
                            // object.
                            throw new DataPortalException(ExceptionResources.PortalConfigurationGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Shared by DataPortal_Fetch and the reader constructor. LoadProperty sets values without
        /// running rules or raising changes, so loading leaves the object unchanged from CSLA's
        /// point of view.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ConfigurationIDProperty, rdr.GetInt32("ConfigurationID"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
            LoadProperty(IsLoginProperty, rdr.GetBoolean("IsLogin"));
            LoadProperty(IsLoanerProperty, rdr.GetBoolean("IsLoaner"));
            LoadProperty(AllowWOPrintProperty, rdr.GetBoolean("AllowWOPrint"));
            // DBNull is tested directly because the bytes are read by casting the raw column
            // value, which would fail on DBNull.
            if (rdr["Thumbnail"] != DBNull.Value)
            {
                LoadProperty(ThumbnailProperty, (byte[]) rdr["Thumbnail"]);
            }
            // Nullable columns go through GetNullableString, so a DBNull here becomes null instead
            // of throwing.
            LoadProperty(ThumbnailExtensionProperty, rdr.GetNullableString("ThumbnailExtension"));
            LoadProperty(PageTitleProperty, rdr.GetString("PageTitle"));
            LoadProperty(PortalMessageProperty, rdr.GetNullableString("PortalMessage"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            // Must stay last so the checksum covers every field loaded above.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The current user is stamped as the modifier before the parameters are built, so both
            // insert and update send the caller's ID. This throws InvalidCastException if the
            // identity is not a ZENNOTIAIdentity.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Output parameter; both DataPortal_Insert and DataPortal_Update read the
            // server-assigned modified date back from it after execution.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLogin", ReadProperty(IsLoginProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLoaner", ReadProperty(IsLoanerProperty)));
            System.Data.Common.DbParameter thumbnail = ctx.CreateParameter("@p_Thumbnail", this.ReadProperty(ThumbnailProperty));
            // The type is set explicitly so the byte array is sent as binary.
            thumbnail.DbType = DbType.Binary;
            cmd.Parameters.Add(thumbnail);
            cmd.Parameters.Add(ctx.CreateParameter("@p_ThumbnailExtension", ReadProperty(ThumbnailExtensionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PageTitle", ReadProperty(PageTitleProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PortalMessage", ReadProperty(PortalMessageProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AllowWOPrint", ReadProperty(AllowWOPrintProperty)));
        }

        /// <summary>
        /// CSLA wraps this method in a TransactionScope, so the parent insert and the child list
        /// save commit together, and an exception from either rolls both back.
        /// </summary>
        [Csla.Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            Logger.Info("Portal Configuration DataPortal_Insert");
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connection.CreateCommand(CommandType.StoredProcedure, "Faster.PortalConfigurationInsert"))
                {
                    // Adds the shared parameters, including the ModifiedDate output, before the
                    // insert-only parameters are appended.
                    SetParameters(connection, cmd);

                    cmd.Parameters.Add(connection.CreateParameter("@p_CreatedUserID", this.ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(connection.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(connection.CreateOutParameter("@p_ConfigurationID", DbType.Int32));

                    // The affected-row count from the procedure is passed to
                    // Function.CheckRowsAffected with the insert-failure message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PortalConfigurationNew, this);
                    // Output parameter values are available only after ExecuteNonQuery has run, so
                    // these reads must follow it.
                    this.LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    this.LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    this.LoadProperty(ConfigurationIDProperty, (int)cmd.Parameters["@p_ConfigurationID"].Value);

                    // Runs after ConfigurationID has been loaded from the output parameter, so the
                    // parent already holds its new ID when the child list is saved.
                    DataPortal.UpdateChild(PortalOrganizationConfigurationList);
                    // Recomputed after the child save so the checksum reflects the saved state,
                    // including the new ID and dates.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Same transaction wrapping as the insert: the parent update and the child save commit or
        /// roll back together.
        /// </summary>
        [Csla.Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Portal Configuration DataPortal_Update");
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connection.CreateCommand(CommandType.StoredProcedure, "Faster.PortalConfigurationUpdate"))
                {
                    SetParameters(connection, cmd);
                    // Checked the same way as the insert, using the update-failure message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PortalConfigurationUpdate, this);
                    // Only the modified date comes back on update; the created date and ID loaded
                    // earlier stay as they are.
                    this.LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // Saves pending additions or changes in the organization list. If the list was
                    // never accessed, reading the property here triggers its lazy load first.
                    DataPortal.UpdateChild(PortalOrganizationConfigurationList);
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }


        #endregion
    }
}
