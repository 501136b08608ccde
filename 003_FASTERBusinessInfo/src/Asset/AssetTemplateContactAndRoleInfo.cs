using System;
using System.Data;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// AssetTemplateContactAndRoleInfo (read only object).
    /// </summary>
    //--------------------------------------------------------------------------
    [Serializable]
    public class AssetTemplateContactAndRoleInfo : ReadOnlyBase<AssetTemplateContactAndRoleInfo>
    {
        #region  Properties


        private static readonly PropertyInfo<int> ContactIDProperty = RegisterProperty<int>(c => c.ContactID);
        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        /// <summary>
        /// This property is registered with an explicit name and friendly name instead of a lambda.
        /// The name must stay "AssetID" to match the property that reads it.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateContactAndRoleInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<string> AssetRoleDescProperty = RegisterProperty<string>(typeof(AssetTemplateContactAndRoleInfo), new PropertyInfo<string>("AssetRoleDesc", "Asset Role Description"));
        private static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        private static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        private static readonly PropertyInfo<string> MiddleInitialProperty = RegisterProperty<string>(c => c.MiddleInitial);
        private static readonly PropertyInfo<string> PrimaryPhoneProperty = RegisterProperty<string>(c => c.PrimaryPhone);
        private static readonly PropertyInfo<string> AlternatePhoneProperty = RegisterProperty<string>(c => c.AlternatePhone);
        private static readonly PropertyInfo<string> FaxProperty = RegisterProperty<string>(c => c.Fax);
        private static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);
        private static readonly PropertyInfo<bool> CanEmailPMProperty = RegisterProperty<bool>(typeof(AssetTemplateContactAndRoleInfo), new PropertyInfo<bool>("CanEmailPM", "Can Email PM"));
        private static readonly PropertyInfo<DateTime?> ContactStartDateProperty = RegisterProperty<DateTime?>(typeof(AssetTemplateContactAndRoleInfo), new PropertyInfo<DateTime?>("ContactStartDate", "Contact Start Date"));
        private static readonly PropertyInfo<DateTime?> ContactEndDateProperty = RegisterProperty<DateTime?>(typeof(AssetTemplateContactAndRoleInfo), new PropertyInfo<DateTime?>("ContactEndDate", "Contact End Date"));
        private static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);
        private static readonly PropertyInfo<bool> CanEmailServiceProperty = RegisterProperty<bool>(c => c.CanEmailService);
        private static readonly PropertyInfo<bool> CanEmailAlertsProperty = RegisterProperty<bool>(c => c.CanEmailAlerts);
        private static readonly PropertyInfo<bool> CanEmailAppointmentProperty = RegisterProperty<bool>(c => c.CanEmailAppointment);
        private static readonly PropertyInfo<bool> CanTextPMProperty = RegisterProperty<bool>(c => c.CanTextPM);
        private static readonly PropertyInfo<bool> CanTextServiceProperty = RegisterProperty<bool>(c => c.CanTextService);
        private static readonly PropertyInfo<bool> CanTextAlertsProperty = RegisterProperty<bool>(c => c.CanTextAlerts);
        private static readonly PropertyInfo<bool> CanTextAppointmentProperty = RegisterProperty<bool>(c => c.CanTextAppointment);

        /// <summary>
        /// Gets a ContactID of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public int ContactID
        {
            get { return GetProperty(ContactIDProperty); }
        }

        /// <summary>
        /// Gets a PersonID of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        /// <summary>
        /// Gets a AssetID of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }
        
        /// <summary>
        /// Gets a AssetRoleDesc of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public string AssetRoleDesc
        {
            get { return GetProperty(AssetRoleDescProperty); }
        }

        /// <summary>
        /// Gets a FirstName of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public string FirstName
        {
            get { return GetProperty(FirstNameProperty); }
        }

        /// <summary>
        /// Gets a LastName of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public string LastName
        {
            get { return GetProperty(LastNameProperty); }
        }

        /// <summary>
        /// Gets a MiddleInitial of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public string MiddleInitial
        {
            get { return GetProperty(MiddleInitialProperty); }
        }

        /// <summary>
        /// Gets a PrimaryPhone of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public string PrimaryPhone
        {
            get { return GetProperty(PrimaryPhoneProperty); }
        }

        /// <summary>
        /// Gets a AlternatePhone of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public string AlternatePhone
        {
            get { return GetProperty(AlternatePhoneProperty); }
        }

        /// <summary>
        /// Gets a Fax of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public string Fax
        {
            get { return GetProperty(FaxProperty); }
        }

        /// <summary>
        /// Gets a Email of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public string Email
        {
            get { return GetProperty(EmailProperty); }
        }

        /// <summary>
        /// Gets a CanEmailPM of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public bool CanEmailPM
        {
            get { return GetProperty(CanEmailPMProperty); }
        }

        /// <summary>
        /// Gets a ContactStartDate of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public DateTime? ContactStartDate
        {
            // The value is converted on each get, so the stored value and the value returned can
            // differ by the local UTC offset.
            get { return Function.ToLocalTime(GetProperty(ContactStartDateProperty)); }
        }

        /// <summary>
        /// Gets a ContactEndDate of the AssetTemplateContactAndRoleInfo.
        /// </summary>
        public DateTime? ContactEndDate
        {
            get { return Function.ToLocalTime(GetProperty(ContactEndDateProperty)); }
        }
        
        /// <summary>
        /// Gets full name for AssetTemplateContactAndRoleInfo
        /// </summary>
        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
        }

        /// <summary>
        /// Gets CanEmailService bool for AssetTemplateContactAndRoleInfo
        /// </summary>
        public bool CanEmailService
        {
            get { return GetProperty(CanEmailServiceProperty); }
        }

        /// <summary>
        /// Gets CanEmailAlert bool for AssetTemplateContactAndRoleInfo
        /// </summary>
        public bool CanEmailAlerts
        {
            get { return GetProperty(CanEmailAlertsProperty); }
        }

        /// <summary>
        /// Gets CanEmailAppointment bool for AssetTemplateContactAndRoleInfo
        /// </summary>
        public bool CanEmailAppointment
        {
            get { return GetProperty(CanEmailAppointmentProperty); }
        }

        /// <summary>
        /// Gets CanTextPM bool for AssetTemplateContactAndRoleInfo
        /// </summary>
        public bool CanTextPM
        {
            get { return GetProperty(CanTextPMProperty); }
        }

        /// <summary>
        /// Gets CanTextService bool for AssetTemplateContactAndRoleInfo
        /// </summary>
        public bool CanTextService
        {
            get { return GetProperty(CanTextServiceProperty); }
        }

        /// <summary>
        /// Gets CanTextAlerts bool for AssetTemplateContactAndRoleInfo
        /// </summary>
        public bool CanTextAlerts
        {
            get { return GetProperty(CanTextAlertsProperty); }
        }

        /// <summary>
        /// Gets CanTextAppointment bool for AssetTemplateContactAndRoleInfo
        /// </summary>
        public bool CanTextAppointment
        {
            get { return GetProperty(CanTextAppointmentProperty); }
        }


        #endregion

        #region  Factory Methods


        private AssetTemplateContactAndRoleInfo()
        {
            //Prevent Direct Creation
        }

        /// <summary>
        /// Used by AssetTemplateContactAndRoleInfoList to build one item from the reader's current
        /// row. The caller must already have called Read and must keep the reader open.
        /// </summary>
        internal AssetTemplateContactAndRoleInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns the object id
        /// </summary>
        protected override object GetIdValue()
        {
            // The identity is the contact ID. Two rows for the same contact with different roles
            // or assets therefore report the same id.
            return ReadProperty(ContactIDProperty);
        }

        /// <summary>
        /// Whether the object can be retrieved
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method for returning a AssetTemplateContactAndRoleInfo object from
        /// stored procedures.
        /// </summary>
        /// <param name="contactID">A ContactID value.</param>
        /// <returns>A reference to the AssetTemplateContactAndRoleInfo object.</returns>
        public static AssetTemplateContactAndRoleInfo GetInfo(int contactID)
        {
            // CanGetObject always returns true, so this guard never throws as written.
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateContactAndRoleInfo"));
            }

            // The bare int is the data portal criteria and is routed to DataPortal_Fetch(int)
            // below.
            return DataPortal.Fetch<AssetTemplateContactAndRoleInfo>(contactID);
        }


        /// <summary>
        /// Loads all Properties into the new object.
        /// </summary>
        /// <param name="criteria">The Criteria for the new Object.</param>
        private void DataPortal_Fetch(int criteria)
        {

            // Both the connection manager and the command are disposed when the using blocks end,
            // including when Fetch throws partway through.
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cwrapper = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactGet"))
                {
                    // The stored procedure is looked up by contact ID alone. Only the first
                    // returned row is read, and any further rows are ignored.
                    cwrapper.Parameters.Add(cm.CreateParameter("@p_ContactID", criteria));

                    using (var dr = new NullableDataReader(cwrapper.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // A missing contact raises a DataPortalException instead of returning
                            // an empty object, so callers must catch it.
                            throw new DataPortalException(ExceptionResources.AssetTemplateContactAndRoleInfoGet, this);
                        }
                    }
                }
        }

        /// <summary>
        /// Each column is read by name. If the stored procedure leaves out any of these columns,
        /// the read fails.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // GetInt32, GetString and GetBoolean are used for columns that are treated as always
            // present. Only the middle initial, phone, fax, email and date columns are read as nullable.
            LoadProperty(ContactIDProperty, dr.GetInt32("ContactID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(PersonIDProperty, dr.GetInt32("PersonID"));
            LoadProperty(AssetRoleDescProperty, dr.GetString("AssetRoleDesc"));
            LoadProperty(FirstNameProperty, dr.GetString("FirstName"));
            LoadProperty(LastNameProperty, dr.GetString("LastName"));
            LoadProperty(MiddleInitialProperty, dr.GetNullableString("MiddleInitial"));
            LoadProperty(PrimaryPhoneProperty, dr.GetNullableString("PrimaryPhone"));
            LoadProperty(AlternatePhoneProperty, dr.GetNullableString("AlternatePhone"));
            LoadProperty(FaxProperty, dr.GetNullableString("Fax"));
            LoadProperty(EmailProperty, dr.GetNullableString("Email"));
            LoadProperty(CanEmailPMProperty, dr.GetBoolean("CanEmailPM"));
            LoadProperty(CanEmailServiceProperty, dr.GetBoolean("CanEmailService"));
            LoadProperty(CanEmailAlertsProperty, dr.GetBoolean("CanEmailAlerts"));
            LoadProperty(CanEmailAppointmentProperty, dr.GetBoolean("CanEmailAppointment"));
            // The dates are loaded as they are stored. The ContactStartDate and ContactEndDate
            // getters convert them with Function.ToLocalTime on every read.
            LoadProperty(ContactStartDateProperty, dr.GetNullableDateTime("ContactStartDate"));
            LoadProperty(ContactEndDateProperty, dr.GetNullableDateTime("ContactEndDate"));

            // FullName is computed once at load time and stored. The middle part is added only
            // when MiddleInitial is non-empty. For example, "Ann" and "Lee" give "Ann Lee", and
            // with the initial "B" they give "Ann B Lee".
            if (String.IsNullOrEmpty(ReadProperty(MiddleInitialProperty)))
            {
                // String.Format turns a null first or last name into an empty string, so a missing
                // part leaves a leading or trailing space, such as " Lee".
                LoadProperty(FullNameProperty, String.Format("{0} {1}", ReadProperty(FirstNameProperty), ReadProperty(LastNameProperty)));
            }
            else
            {
                LoadProperty(FullNameProperty, String.Format("{0} {1} {2}", ReadProperty(FirstNameProperty), ReadProperty(MiddleInitialProperty), ReadProperty(LastNameProperty)));
            }

            LoadProperty(CanTextPMProperty, dr.GetBoolean("CanTextPM"));
            LoadProperty(CanTextServiceProperty, dr.GetBoolean("CanTextService"));
            LoadProperty(CanTextAlertsProperty, dr.GetBoolean("CanTextAlerts"));
            LoadProperty(CanTextAppointmentProperty, dr.GetBoolean("CanTextAppointment"));

        }

        #endregion  // Factory Methods
    }

}
