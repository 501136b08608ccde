/*
 * A read-only CSLA business object that holds one contact's details for an asset: names, phone
 * numbers, email, per-channel email and text notification flags, contact dates, time zone and
 * employee number. The static GetInfo builds one through DataPortal.Fetch, which runs
 * DataPortal_Fetch against the stored procedure faster.AssetContactGet. Other code can instead
 * pass an already-positioned NullableDataReader to the internal constructor. That constructor's
 * flag chooses between Fetch, which loads every column and composes FullName, and
 * FetchAssetContactsDetails, which loads only AssetID, AssetRoleID and ContactID. Values are
 * stored with LoadProperty, and the two date getters convert to local time on each read.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Security;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Marked serializable because CSLA's data portal can move business objects across process
    /// boundaries by serializing them.
    /// </summary>
    [Serializable()]
    public class AssetContactInfo : ReadOnlyBase<AssetContactInfo>
    {
        #region Readonly Properties

        /// <summary>
        /// ContactID is also the identity value that GetIdValue returns for this object.
        /// </summary>
        public static readonly PropertyInfo<int> ContactIDProperty = RegisterProperty<int>(c => c.ContactID);
        public int ContactID
        {
            get { return GetProperty(ContactIDProperty); }
        }

        public static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        public static readonly PropertyInfo<string> AssetRoleDescProperty = RegisterProperty<string>(c => c.AssetRoleDesc);
        public string AssetRoleDesc
        {
            get { return GetProperty(AssetRoleDescProperty); }
        }

        public static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);
        public string FirstName
        {
            get { return GetProperty(FirstNameProperty); }
        }

        public static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);
        public string LastName
        {
            get { return GetProperty(LastNameProperty); }
        }

        public static readonly PropertyInfo<string> PrimaryPhoneProperty = RegisterProperty<string>(c => c.PrimaryPhone);
        public string PrimaryPhone
        {
            get { return GetProperty(PrimaryPhoneProperty); }
        }

        public static readonly PropertyInfo<string> AlternatePhoneProperty = RegisterProperty<string>(c => c.AlternatePhone);
        public string AlternatePhone
        {
            get { return GetProperty(AlternatePhoneProperty); }
        }

        public static readonly PropertyInfo<string> FaxProperty = RegisterProperty<string>(c => c.Fax);
        public string Fax
        {
            get { return GetProperty(FaxProperty); }
        }

        public static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);
        public string Email
        {
            get { return GetProperty(EmailProperty); }
        }

        
        public static readonly PropertyInfo<bool> CanEmailPMProperty = RegisterProperty<bool>(c => c.CanEmailPM);
        public bool CanEmailPM
        {
            get { return GetProperty(CanEmailPMProperty); }
        }

        public static readonly PropertyInfo<DateTime?> ContactStartDateProperty = RegisterProperty<DateTime?>(c => c.ContactStartDate);
        public DateTime? ContactStartDate
        {
            // The getter passes the stored value through Function.ToLocalTime on every read, so
            // the backing field keeps the value exactly as it came from the reader.
            get { return Function.ToLocalTime(GetProperty(ContactStartDateProperty)); }
        }

        public static readonly PropertyInfo<DateTime?> ContactEndDateProperty = RegisterProperty<DateTime?>(c => c.ContactEndDate);
        public DateTime? ContactEndDate
        {
            // The conversion happens on every read, the same way as ContactStartDate.
            get { return Function.ToLocalTime(GetProperty(ContactEndDateProperty)); }
        }

        /// <summary>
        /// There is no FullName column; Fetch builds this value from the name parts it has already
        /// loaded.
        /// </summary>
        public static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);
        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
        }

        public static readonly PropertyInfo<string> MiddleInitialProperty = RegisterProperty<string>(c => c.MiddleInitial);
        public string MiddleInitial
        {
            get { return GetProperty(MiddleInitialProperty); }
        }

        public static readonly PropertyInfo<int> TimeZoneIDProperty = RegisterProperty<int>(c => c.TimeZoneID);
        public int TimeZoneID
        {
            get { return GetProperty(TimeZoneIDProperty); }
        }

        public static readonly PropertyInfo<bool> CanEmailServiceProperty = RegisterProperty<bool>(c => c.CanEmailService);
        public bool CanEmailService
        {
            get { return GetProperty(CanEmailServiceProperty); }
        }

        public static readonly PropertyInfo<bool> CanEmailAlertsProperty = RegisterProperty<bool>(c => c.CanEmailAlerts);
        public bool CanEmailAlerts
        {
            get { return GetProperty(CanEmailAlertsProperty); }
        }

        public static readonly PropertyInfo<bool> CanEmailAppointmentProperty = RegisterProperty<bool>(c => c.CanEmailAppointment);
        public bool CanEmailAppointment
        {
            get { return GetProperty(CanEmailAppointmentProperty); }
        }


        public static readonly PropertyInfo<bool> CanTextPMProperty = RegisterProperty<bool>(c => c.CanTextPM);
        public bool CanTextPM
        {
            get { return GetProperty(CanTextPMProperty); }
        }

        public static readonly PropertyInfo<bool> CanTextServiceProperty = RegisterProperty<bool>(c => c.CanTextService);
        public bool CanTextService
        {
            get { return GetProperty(CanTextServiceProperty); }
        }

        public static readonly PropertyInfo<bool> CanTextAlertsProperty = RegisterProperty<bool>(c => c.CanTextAlerts);
        public bool CanTextAlerts
        {
            get { return GetProperty(CanTextAlertsProperty); }
        }

        public static readonly PropertyInfo<bool> CanTextAppointmentProperty = RegisterProperty<bool>(c => c.CanTextAppointment);
        public bool CanTextAppointment
        {
            get { return GetProperty(CanTextAppointmentProperty); }
        }

        public static readonly PropertyInfo<string> MobilePhoneProperty = RegisterProperty<string>(c => c.MobilePhone);
        public string MobilePhone
        {
            get { return GetProperty(MobilePhoneProperty); }
        }

        /// <summary>
        /// Fetch loads this only when the column is not DBNull, so a contact with no carrier keeps
        /// the property's default value.
        /// </summary>
        public static readonly PropertyInfo<int> MobilePhoneCarrierIDProperty = RegisterProperty<int>(c => c.MobilePhoneCarrierID);
        public int MobilePhoneCarrierID
        {
            get { return GetProperty(MobilePhoneCarrierIDProperty); }
        }

        public static readonly PropertyInfo<int?> AssetRoleIDProperty = RegisterProperty<int?>(c => c.AssetRoleID);
        public int? AssetRoleID
        {
            get { return GetProperty(AssetRoleIDProperty); }
            // The private setter is used only by FetchAssetContactsDetails; a full Fetch never
            // sets AssetRoleID.
            private set { LoadProperty(AssetRoleIDProperty, value); }
        }


        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            // Like AssetRoleID, AssetID is loaded only on the details path, so objects built by
            // Fetch or GetInfo keep its default.
            private set { LoadProperty(AssetIDProperty, value); }
        }
        /// <summary>
        /// Unlike the other property fields, this one is private, so only this class can pass it to
        /// ReadProperty or LoadProperty.
        /// </summary>
        private static readonly PropertyInfo<string> EmployeeNumberProperty = RegisterProperty<string>(c => c.EmployeeNumber);
        public string EmployeeNumber
        {
            get { return GetProperty(EmployeeNumberProperty); }
            private set { LoadProperty(EmployeeNumberProperty, value); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless constructor is what DataPortal.Fetch uses to create the instance
        /// before it calls DataPortal_Fetch.
        /// </summary>
        private AssetContactInfo() { }
        /// <summary>
        /// Constructor is intentionally internal so 
        /// only members of the framework can add new objects.
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="isAssetContactsDetails"></param>
        internal AssetContactInfo(NullableDataReader dr, bool isAssetContactsDetails = false)
        {
            // Neither fetch method calls Read, so the caller must already have moved the reader
            // onto the row to load. The flag has to match the columns that reader actually
            // returns.
            if (isAssetContactsDetails)
            {
                FetchAssetContactsDetails(dr);
            }
            else
            {
                Fetch(dr);
            }
        }
        #endregion
        #region Data Access

        /// <summary>
        /// This method returns the ID value for this object.
        /// This is required when the object is a child object
        /// to help maintain the relationship between the parent
        /// and child objects.
        /// </summary>
        protected override object GetIdValue()
        {
            // ReadProperty skips the authorization check that GetProperty applies, so an ID value
            // is always available. Two instances with the same ContactID report the same ID.
            return ReadProperty(ContactIDProperty);
        }

        public static bool CanGetObject()
        {
            // This always returns true, so the permission check in GetInfo never throws as
            // written.
            return true;
        }

        /// <summary>
        /// Loads an AssetContactInfo object from the database based on the given ContactId.
        /// </summary>
        /// <param name="contactID">
        /// The Contact ID value.
        /// </param>
        /// <returns>A reference to the fetched <see cref="AssetContactInfo"/> object.</returns>
        public static AssetContactInfo GetInfo(int contactID)
        {
            // The check runs on the caller's side before any data portal call, so a denial never
            // reaches the database.
            if (!CanGetObject())
                throw new SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetContactInfo"));
            // DataPortal.Fetch creates the object with the private constructor and passes
            // contactID as the criteria to DataPortal_Fetch.
            return DataPortal.Fetch<AssetContactInfo>(contactID);
        }

        /// <summary>
        /// Loads a AssetContactInfo object from the database based on the given ContactID.
        /// </summary>
        /// <param name="contactID">
        /// The Contact Id value.
        /// </param>
        private void DataPortal_Fetch(int contactID)
        {
            // The using blocks dispose the reader, command and connection manager in reverse
            // order, even when the fetch throws.
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(System.Data.CommandType.StoredProcedure,
                  "faster.AssetContactGet"))
                {
                    // The stored procedure is called with this single parameter.
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_ContactID", contactID));

                    using (NullableDataReader dr =
                        new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. Zero rows raise a DataPortalException
                        // carrying CriteriaDidNotMatch, and any extra rows are ignored.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(
                              ExceptionResources.CriteriaDidNotMatch,
                              this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            // The order matters: FirstName, LastName and MiddleInitial must be loaded before the
            // FullName step below reads them back with ReadProperty.
            LoadProperty(ContactIDProperty, rdr.GetInt32("ContactID"));
            LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));
            LoadProperty(AssetRoleDescProperty, rdr.GetNullableString("AssetRoleDesc"));
            LoadProperty(FirstNameProperty, rdr.GetString("FirstName"));
            LoadProperty(LastNameProperty, rdr.GetString("LastName"));
            LoadProperty(PrimaryPhoneProperty, rdr.GetNullableString("PrimaryPhone"));
            LoadProperty(AlternatePhoneProperty, rdr.GetNullableString("AlternatePhone"));
            LoadProperty(FaxProperty, rdr.GetNullableString("Fax"));
            LoadProperty(EmailProperty, rdr.GetNullableString("Email"));
            LoadProperty(CanEmailPMProperty, rdr.GetBoolean("CanEmailPM"));
            LoadProperty(CanEmailServiceProperty, rdr.GetBoolean("CanEmailService"));
            LoadProperty(CanEmailAlertsProperty, rdr.GetBoolean("CanEmailAlerts"));
            LoadProperty(CanEmailAppointmentProperty, rdr.GetBoolean("CanEmailAppointment"));
            LoadProperty(ContactStartDateProperty, rdr.GetNullableDateTime("ContactStartDate"));
            LoadProperty(ContactEndDateProperty, rdr.GetNullableDateTime("ContactEndDate"));
            LoadProperty(MiddleInitialProperty, rdr.GetNullableString("MiddleInitial"));

            // Example: FirstName "Ann", MiddleInitial "B" and LastName "Lee" give "Ann B Lee". A
            // null or empty middle initial gives "Ann Lee", with no double space.
            if (string.IsNullOrEmpty(ReadProperty(MiddleInitialProperty)))
            {
                LoadProperty(FullNameProperty,
                    string.Format("{0} {1}", ReadProperty(FirstNameProperty),
                        ReadProperty(LastNameProperty)));
            }
            else
            {
                LoadProperty(FullNameProperty,
                    string.Format("{0} {1} {2}", ReadProperty(FirstNameProperty), ReadProperty(MiddleInitialProperty),
                        ReadProperty(LastNameProperty)));
            }
            // The remaining columns do not affect FullName, so they are loaded after it.
            LoadProperty(TimeZoneIDProperty, rdr.GetInt32("TimeZoneID"));
            LoadProperty(CanTextPMProperty, rdr.GetBoolean("CanTextPM"));
            LoadProperty(CanTextServiceProperty, rdr.GetBoolean("CanTextService"));
            LoadProperty(CanTextAlertsProperty, rdr.GetBoolean("CanTextAlerts"));
            LoadProperty(CanTextAppointmentProperty, rdr.GetBoolean("CanTextAppointment"));
            LoadProperty(MobilePhoneProperty, rdr.GetNullableString("MobilePhone"));
            // The DBNull test is needed because unboxing DBNull.Value with an (int) cast throws
            // InvalidCastException. That cast also works only when the column's value is boxed as
            // a 32-bit int.
            if (rdr["MobilePhoneCarrierID"] != DBNull.Value)
            {
                LoadProperty(MobilePhoneCarrierIDProperty, (int)rdr["MobilePhoneCarrierID"]);
            }
            // EmployeeNumber is read as a nullable string, so the column may hold no value.
            LoadProperty(EmployeeNumberProperty, rdr.GetNullableString("EmployeeNumber"));
        }

        private void FetchAssetContactsDetails(NullableDataReader rdr)
        {
            // The details path loads only these three values. Names, flags, dates and FullName
            // stay unset, so objects built this way are useful only for their asset, role and
            // contact IDs.
            AssetID = rdr.GetInt32("AssetID");
            AssetRoleID = rdr.GetNullableInt32("AssetRoleID");
            LoadProperty(ContactIDProperty, rdr.GetInt32("ContactID"));
        }
        #endregion

    }
}
