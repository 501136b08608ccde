/*
 * Loads one read-only customer appointment record, either by its ID or from a reader row that the
 * list class has already positioned. GetInfo checks the view permission, then goes through the
 * CSLA data portal to DataPortal_Fetch. DataPortal_Fetch runs the stored procedure and passes the
 * first row to Fetch. Fetch copies each column into a registered property and also builds two
 * combined "description [code]" display strings. The date properties keep the values as read and
 * pass them through Function.ToLocalTime on every get.
 */
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;

namespace FASTER.BusinessInfo.Maintenance.ServicePlanner
{
    /// <summary>
    /// information regarding CustomerAppointmentInfo
    /// </summary>
    [Serializable]
    public class CustomerAppointmentInfo : ReadOnlyBase<CustomerAppointmentInfo>
    {
        /// <summary>
        /// AssetID
        /// </summary>
        public int AssetID
        {
            // A NULL AssetID column is read by SafeDataReader as 0, so 0 here can mean either a
            // real zero or a missing value.
            get { return GetProperty(AssetIDProperty); }
        }

        /// <summary>
        /// CustomerAppointmentID
        /// </summary>
        public int CustomerAppointmentID
        {
            get { return GetProperty(CustomerAppointmentIDProperty); }
        }

        /// <summary>
        /// CustomerAppointmentNote
        /// </summary>
        public string CustomerAppointmentNote
        {
            get { return GetProperty(CustomerAppointmentNoteProperty); }
        }

        /// <summary>
        /// CustomerAppointmentDateTime
        /// </summary>
        public DateTime CustomerAppointmentDateTime
        {
            // The stored value is never changed; the conversion runs on each read, so two reads of
            // an unchanged object give the same result.
            get { return Function.ToLocalTime(GetProperty(CustomerAppointmentDateTimeProperty)); }
        }

        /// <summary>
        /// CreatedDate
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// ModifiedDate
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// CreatedUserID
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// ModifiedUserID
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// LastNotifiedDate
        /// </summary>
        public DateTime LastNotifiedDate
        {
            // SafeDataReader turns a NULL LastNotifiedDate into DateTime.MinValue, and that value
            // then goes through the same local-time conversion as a real date.
            get { return Function.ToLocalTime(GetProperty(LastNotifiedDateProperty)); }
        }

        /// <summary>
        /// MaintShopID
        /// </summary>
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        /// <summary>
        /// MaintShop
        /// </summary>
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
        }

        /// <summary>
        /// MaintShopDesc
        /// </summary>
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        /// <summary>
        /// MaintShopDescEx
        /// </summary>
        public string MaintShopDescEx
        {
            // Built in Fetch rather than read from a column, for example MaintShopDesc "North Bay"
            // and MaintShop "NB" give "North Bay [NB]".
            get { return GetProperty(MaintShopDescExProperty); }
        }

        /// <summary>
        /// CustomerAppointmentStatusID
        /// </summary>
        public int CustomerAppointmentStatusID
        {
            get { return GetProperty(CustomerAppointmentStatusIDProperty); }
        }

        /// <summary>
        /// CustomerAppointmentStatus
        /// </summary>
        public string CustomerAppointmentStatus
        {
            get { return GetProperty(CustomerAppointmentStatusProperty); }
        }

        /// <summary>
        /// CustomerAppointmentStatusDesc
        /// </summary>
        public string CustomerAppointmentStatusDesc
        {
            get { return GetProperty(CustomerAppointmentStatusDescProperty); }
        }

        /// <summary>
        /// AssetNumber
        /// </summary>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        /// <summary>
        /// AssetOrganization
        /// </summary>
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }

        /// <summary>
        /// OrganizationDesc
        /// </summary>
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }

        /// <summary>
        /// OrganizationDescEx
        /// </summary>
        public string OrganizationDescEx
        {
            // Built in Fetch from OrganizationDesc and AssetOrganization in the same "desc [code]"
            // form as MaintShopDescEx.
            get { return GetProperty(OrganizationDescExProperty); }
        }

        /// <summary>
        /// IsAfterHoursAppointment
        /// </summary>
        public bool IsAfterHoursAppointment
        {
            get { return GetProperty(IsAfterHoursAppointmentProperty); }
        }

        /// <summary>
        /// AssetDepartment
        /// </summary>
        public string AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
        }

        /// <summary>
        /// SerialNumber
        /// </summary>
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
        }

        /// <summary>
        /// License
        /// </summary>
        public string License
        {
            get { return GetProperty(LicenseProperty); }
        }

        /// <summary>
        /// AppointmentDefaultDuration
        /// </summary>
        public int AppointmentDefaultDuration
        {
            get { return GetProperty(AppointmentDefaultDurationProperty); }
        }

        /// <summary>
        /// IsConfirmedFromPortal
        /// </summary>
        public bool IsConfirmedFromPortal
        {
            // Unlike the other properties, this one has a private setter, which Fetch uses to load
            // the value.
            get { return GetProperty(IsConfirmedFromPortalProperty); }
            // LoadProperty stores the value directly, without the CSLA authorization and rule
            // checks that SetProperty would apply.
            private set { LoadProperty(IsConfirmedFromPortalProperty, value); }
        }

        #region Constructors

        /// <summary>
        /// Private constructor blocks runtime instantiation of this class
        /// </summary>
        private CustomerAppointmentInfo()
        {
        }

        /// <summary>
        /// Used when the caller has already advanced the reader to a row, such as the list loader.
        /// This constructor reads only the current row and does not move the reader.
        /// </summary>
        internal CustomerAppointmentInfo(Csla.Data.SafeDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        /// <summary>
        /// Returns true if the user is allowed to retrieve an instance of this object.
        /// If the user does not have appropriate permissions to perform this task,
        /// a SecurityException will be thrown.
        /// </summary>
        public static bool CanGetObject()
        {
            // Shared by GetInfo and available to callers who want to check access before fetching;
            // it returns the permission result and does not throw itself.
            return MaintenancePermission.Check(MaintenancePerm.MaintenanceCustomerAppointmentView);
        }

        /// <summary>
        /// Loads a CustomerAppointmentInfo object from the database, based on CustomerAppointmentID
        /// </summary>
        /// <param name="customerAppointmentID">The CustomerAppointmentInfo ID</param>
        /// <returns>A CustomerAppointmentInfo object</returns>
        public static CustomerAppointmentInfo GetInfo(int customerAppointmentID)
        {
            // The permission is checked before any database work, so a user without view rights
            // gets a SecurityException and no query runs.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CustomerAppointmentInfo"));

            // CSLA sends an int criteria to the DataPortal_Fetch(int) overload, which fills a new
            // instance created through the private constructor.
            return DataPortal.Fetch<CustomerAppointmentInfo>(customerAppointmentID);
        }

        #region Data Access

        /// <summary>
        /// Loads a CustomerAppointmentInfo object from the database, based on customerAppointmentID
        /// </summary>
        /// <param name="criteria">The CustomerAppointmentInfo ID</param>
        private void DataPortal_Fetch(int criteria)
        {
            // The using blocks dispose the command and then the connection, even when Fetch or the
            // no-match branch throws.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "maint.CustomerAppointmentGet"))
            {
                // The same procedure is called by the list loader with filter parameters instead;
                // here only the appointment ID is passed.
                command.Parameters.Add(connectionManager.CreateParameter("@p_CustomerAppointmentID", criteria));
                using (var dr = new SafeDataReader(command.ExecuteReader(true)))
                {
                    // Only the first row is used. An empty result throws DataPortalException, so
                    // GetInfo never returns a blank object for an unknown ID.
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.CriteriaDidNotMatch, this);
                }
            }
        }

        /// <summary>
        /// Populates the properties of this object from the current record
        /// </summary>
        /// <param name="rdr">DataReader of recordset to get values from</param>
        private void Fetch(Csla.Data.SafeDataReader rdr)
        {
            // Column names must match the procedure's result set exactly. SafeDataReader gives 0,
            // false, an empty string or DateTime.MinValue for NULL columns instead of throwing.
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(CustomerAppointmentIDProperty, rdr.GetInt32("CustomerAppointmentID"));
            LoadProperty(CustomerAppointmentNoteProperty, rdr.GetString("CustomerAppointmentNote"));
            LoadProperty(CustomerAppointmentDateTimeProperty, rdr.GetDateTime("CustomerAppointmentDateTime"));
            LoadProperty(CustomerAppointmentStatusIDProperty, rdr.GetInt32("CustomerAppointmentStatusID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(MaintShopProperty, rdr.GetString("MaintShop"));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            // This must come after the MaintShopDesc and MaintShop loads, because ReadProperty
            // reads the values already stored on this object.
            LoadProperty(MaintShopDescExProperty, string.Format("{0} [{1}]", ReadProperty(MaintShopDescProperty), ReadProperty(MaintShopProperty)));
            LoadProperty(CustomerAppointmentStatusProperty, rdr.GetString("CustomerAppointmentStatus"));
            LoadProperty(CustomerAppointmentStatusDescProperty, rdr.GetString("CustomerAppointmentStatusDesc"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, rdr.GetString("AssetOrganization"));
            LoadProperty(OrganizationDescProperty, rdr.GetString("OrganizationDesc"));
            // Depends on OrganizationDesc and AssetOrganization being loaded first, and they are.
            // If both are empty, the result is " []".
            LoadProperty(OrganizationDescExProperty, string.Format("{0} [{1}]", ReadProperty(OrganizationDescProperty), ReadProperty(AssetOrganizationProperty)));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(LastNotifiedDateProperty, rdr.GetDateTime("LastNotifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(IsAfterHoursAppointmentProperty, rdr.GetBoolean("IsAfterHoursAppointment"));
            LoadProperty(AssetDepartmentProperty, rdr.GetString("AssetDepartment"));
            LoadProperty(SerialNumberProperty, rdr.GetString("SerialNumber"));
            LoadProperty(LicenseProperty, rdr.GetString("License"));
            LoadProperty(AppointmentDefaultDurationProperty, rdr.GetInt32("AppointmentDefaultDuration"));
            // The column name comes from the registered property name, so renaming the property
            // also changes which column is read.
            IsConfirmedFromPortal = rdr.GetBoolean(IsConfirmedFromPortalProperty.Name);
        }
        #endregion

        #region Property Declarations

        /// <summary>
        /// Each registration ties a property name to its backing storage. The getters and Fetch go
        /// through these fields, so every property needs a matching entry here.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        private static readonly PropertyInfo<int> CustomerAppointmentIDProperty = RegisterProperty<int>(c => c.CustomerAppointmentID);
        private static readonly PropertyInfo<string> CustomerAppointmentNoteProperty = RegisterProperty<string>(c => c.CustomerAppointmentNote);
        private static readonly PropertyInfo<DateTime> CustomerAppointmentDateTimeProperty = RegisterProperty<DateTime>(c => c.CustomerAppointmentDateTime);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static readonly PropertyInfo<DateTime> LastNotifiedDateProperty = RegisterProperty<DateTime>(c => c.LastNotifiedDate);
        private static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);
        private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        private static readonly PropertyInfo<string> MaintShopDescExProperty = RegisterProperty<string>(c => c.MaintShopDescEx);
        private static readonly PropertyInfo<int> CustomerAppointmentStatusIDProperty = RegisterProperty<int>(c => c.CustomerAppointmentStatusID);
        private static readonly PropertyInfo<string> CustomerAppointmentStatusProperty = RegisterProperty<string>(c => c.CustomerAppointmentStatus);
        private static readonly PropertyInfo<string> CustomerAppointmentStatusDescProperty = RegisterProperty<string>(c => c.CustomerAppointmentStatusDesc);
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
        private static readonly PropertyInfo<string> OrganizationDescExProperty = RegisterProperty<string>(c => c.OrganizationDescEx);
        private static readonly PropertyInfo<bool> IsAfterHoursAppointmentProperty = RegisterProperty<bool>(c => c.IsAfterHoursAppointment);
        private static readonly PropertyInfo<string> AssetDepartmentProperty = RegisterProperty<string>(c => c.AssetDepartment);
        private static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(c => c.SerialNumber);
        private static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(c => c.License);
        private static readonly PropertyInfo<int> AppointmentDefaultDurationProperty = RegisterProperty<int>(c => c.AppointmentDefaultDuration);
        /// <summary>
        /// This entry is public while the others are private, and Fetch uses its Name as the column
        /// name.
        /// </summary>
        public static readonly PropertyInfo<bool> IsConfirmedFromPortalProperty = RegisterProperty<bool>(c => c.IsConfirmedFromPortal);

        #endregion
    }
}
