/*
 * Holds one read-only vendor contact with its role, names, phones, fax, email and start and end
 * dates. The object is built either by VendorContactInfoList, which passes a reader positioned on
 * a row, or by GetInfo, which fetches a single contact by ID through the CSLA data portal. Both
 * paths go through the private Fetch, which also derives ContactFullName from the two name fields.
 * Date getters convert the stored values on every read.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Security;
using System.Data;
using System.Data.SqlClient;

namespace FASTER.BusinessInfo.Vendor
{
    [Serializable]
    public class VendorContactInfo : ReadOnlyBase<VendorContactInfo>
    {
        private VendorContactInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Used by list loaders that have already called Read on the reader. This constructor only
        /// copies the current row.
        /// </summary>
        internal VendorContactInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #region  Properties

        /// <summary>
        /// The contact ID is the object's identity, as returned by GetIdValue.
        /// </summary>
        private static readonly PropertyInfo<int> VendorContactIDProperty = RegisterProperty<int>(typeof(VendorContactInfo), new PropertyInfo<int>("VendorContactID", "Vendor Contact ID"));
        public int VendorContactID
        {
            get { return GetProperty(VendorContactIDProperty); }
        }

        private static readonly PropertyInfo<string> VendorRoleProperty = RegisterProperty<string>(typeof(VendorContactInfo), new PropertyInfo<string>("VendorRole", "Vendor Role"));
        public string VendorRole
        {
            get { return GetProperty(VendorRoleProperty); }
        }

        private static readonly PropertyInfo<string> ContactFirstNameProperty = RegisterProperty<string>(typeof(VendorContactInfo), new PropertyInfo<string>("ContactFirstName", "Contact First Name"));
        public string ContactFirstName
        {
            get { return GetProperty(ContactFirstNameProperty); }
        }

        private static readonly PropertyInfo<string> ContactLastNameProperty = RegisterProperty<string>(typeof(VendorContactInfo), new PropertyInfo<string>("ContactLastName", "Contact Last Name"));
        public string ContactLastName
        {
            get { return GetProperty(ContactLastNameProperty); }
        }

        private static readonly PropertyInfo<string> ContactPrimaryPhoneProperty = RegisterProperty<string>(typeof(VendorContactInfo), new PropertyInfo<string>("ContactPrimaryPhone", "Contact Primary Phone"));
        public string ContactPrimaryPhone
        {
            get { return GetProperty(ContactPrimaryPhoneProperty); }
        }

        private static readonly PropertyInfo<string> ContactAlternatePhoneProperty = RegisterProperty<string>(typeof(VendorContactInfo), new PropertyInfo<string>("ContactAlternatePhone", "Contact Alternate Phone"));
        public string ContactAlternatePhone
        {
            get { return GetProperty(ContactAlternatePhoneProperty); }
        }

        private static readonly PropertyInfo<string> ContactFaxProperty = RegisterProperty<string>(typeof(VendorContactInfo), new PropertyInfo<string>("ContactFax", "Contact Fax"));
        public string ContactFax
        {
            get { return GetProperty(ContactFaxProperty); }
        }

        private static readonly PropertyInfo<string> ContactEmailProperty = RegisterProperty<string>(typeof(VendorContactInfo), new PropertyInfo<string>("ContactEmail", "Contact Email"));
        public string ContactEmail
        {
            get { return GetProperty(ContactEmailProperty); }
        }

        /// <summary>
        /// The value is stored exactly as read from the database. Function.ToLocalTime is applied
        /// on each get, so the stored value itself is never changed.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> ContactStartDateProperty = RegisterProperty<DateTime?>(typeof(VendorContactInfo), new PropertyInfo<DateTime?>("ContactStartDate", "Contact Start Date"));
        public DateTime? ContactStartDate
        {
            get { return Function.ToLocalTime(GetProperty(ContactStartDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime?> ContactEndDateProperty = RegisterProperty<DateTime?>(typeof(VendorContactInfo), new PropertyInfo<DateTime?>("ContactEndDate", "Contact End Date"));
        public DateTime? ContactEndDate
        {
            get { return Function.ToLocalTime(GetProperty(ContactEndDateProperty)); }
        }

        /// <summary>
        /// This is not a database column. Fetch builds it from the first and last names after both
        /// have been loaded.
        /// </summary>
        private static readonly PropertyInfo<string> ContactFullNameProperty = RegisterProperty<string>(typeof(VendorContactInfo), new PropertyInfo<string>("ContactFullName", "Contact Full Name"));
        public string ContactFullName
        {
            get { return GetProperty(ContactFullNameProperty); }
        }

        #endregion  Properties

        #region  Methods

        /// <summary>
        /// ReadProperty is used instead of GetProperty so that identity lookups skip CSLA property
        /// authorization checks.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(VendorContactIDProperty);
        }

        #endregion  Methods

        #region  Factory Methods

        /// <summary>
        /// Grants view permission without conditions. GetInfo checks it before the data portal
        /// call.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Passes the contact ID as the fetch criteria. If no contact matches, the
        /// DataPortalException raised in DataPortal_Fetch is what the caller receives.
        /// </summary>
        public static VendorContactInfo GetInfo(int vendorContactID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorContactInfo"));

            return DataPortal.Fetch<VendorContactInfo>(vendorContactID);
        }

        #endregion  Factory Methods

        #region  Data Access - Fetch

        /// <summary>
        /// Looks up exactly one contact through Vendor.VendorContactGet. Only the first returned
        /// row is used, and any further rows are ignored.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorContactGet"))
                {
                    cmd.Parameters.Add(zennotiaManager.CreateParameter("@p_VendorContactID", criteria));

                    using (NullableDataReader dataReader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // An empty result means the ID matched nothing. This is treated as an
                        // error rather than returning a blank object.
                        if (dataReader.Read())
                        {
                            Fetch(dataReader);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.VendorContactInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every column read here must be present in the reader. This includes VendorRole, which is
        /// why the all-contacts query in VendorContactInfoList adds it.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorContactIDProperty, dr.GetInt32("VendorContactID"));
            LoadProperty(VendorRoleProperty, dr.GetString("VendorRole"));
            LoadProperty(ContactFirstNameProperty, dr.GetString("ContactFirstName"));
            LoadProperty(ContactLastNameProperty, dr.GetString("ContactLastName"));
            LoadProperty(ContactPrimaryPhoneProperty, dr.GetString("ContactPrimaryPhone"));
            LoadProperty(ContactAlternatePhoneProperty, dr.GetNullableString("ContactAlternatePhone"));
            LoadProperty(ContactFaxProperty, dr.GetNullableString("ContactFax"));
            LoadProperty(ContactEmailProperty, dr.GetNullableString("ContactEmail"));
            LoadProperty(ContactStartDateProperty, dr.GetNullableDateTime("ContactStartDate"));
            LoadProperty(ContactEndDateProperty, dr.GetNullableDateTime("ContactEndDate"));

            // This must run after the two name loads, because ReadProperty returns whatever is
            // stored at that moment. For example, first name "A" and last name "B" give "A B".
            // String.Format treats a null argument as empty, so a missing last name gives "A "
            // with a trailing space.
            LoadProperty(ContactFullNameProperty, String.Format("{0} {1}", ReadProperty(ContactFirstNameProperty), ReadProperty(ContactLastNameProperty)));
        }

        #endregion  Data Access - Fetch

    }
}
