/*
 * Loads read-only repair direct charge rows from the Maint.RepairDirectChargeGet stored procedure
 * through the CSLA data portal. It can load one row by repair ID, or a list filtered by
 * maintenance shop, date range and a repair-status flag. GetInfo and GetInfoList check
 * CanGetObject and then pass their criteria to DataPortal.Fetch, which runs the private
 * DataPortal_Fetch whose parameter type matches. Both fetch paths open a multi-tenant connection,
 * run the procedure and hand each reader row to the item's Fetch. Fetch loads every registered
 * property and builds the combined organization and person-name strings. The list lifts its
 * read-only state only while it adds rows, then makes itself read-only again.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Security;
using System.Linq.Expressions;
using System.Data;

namespace FASTER.BusinessInfo.Maintenance
{
    #region Related entity
    /// <summary>
    /// Represents single repair direct charge object for display purposed on the repair direct charges report.
    /// </summary>
    [Serializable()]
    public class DirectChargeRepairInfo : ReadOnlyBase<DirectChargeRepairInfo>
    {
        #region Protected property handlers
        /// <summary>
        /// Each static field registers one CSLA managed property. The lambda ties the field to the
        /// public property of the same name, and GetProperty, LoadProperty and ReadProperty all use
        /// the field as the key for that property's value.
        /// </summary>
        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        private static readonly PropertyInfo<int> RepairStatusIDProperty = RegisterProperty<int>(c => c.RepairStatusID);
        /// <summary>
        /// Nullable because Fetch reads this column with GetNullableInt32, so a row with no
        /// technician keeps null rather than a made-up zero.
        /// </summary>
        private static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        private static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(c => c.RepairReasonID);
        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);
        private static readonly PropertyInfo<int?> LaborStandardIDProperty = RegisterProperty<int?>(c => c.LaborStandardID);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static readonly PropertyInfo<int?> WarrantyClaimIDProperty = RegisterProperty<int?>(c => c.WarrantyClaimID);
        private static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        private static readonly PropertyInfo<string> ReasonProperty = RegisterProperty<string>(c => c.Reason);
        private static readonly PropertyInfo<string> ScheduleProperty = RegisterProperty<string>(c => c.Schedule);
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        /// <summary>
        /// Holds no column of its own. Fetch builds it from OrganizationDesc and Organization as
        /// "desc [code]".
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
        private static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(c => c.GroupDesc);
        private static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(c => c.ActionDesc);
        private static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(c => c.ComponentDesc);
        /// <summary>
        /// Derived in Fetch from the first and last name columns, never read directly from the
        /// reader.
        /// </summary>
        private static readonly PropertyInfo<string> PersonFullNameProperty = RegisterProperty<string>(c => c.PersonFullName);
        private static readonly PropertyInfo<string> PersonFirstNameProperty = RegisterProperty<string>(c => c.PersonFirstName);
        private static readonly PropertyInfo<string> PersonLastNameProperty = RegisterProperty<string>(c => c.PersonLastName);
        private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        private static readonly PropertyInfo<string> AssetDepartmentProperty = RegisterProperty<string>(c => c.AssetDepartment);
        private static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(c => c.SerialNumber);
        private static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(c => c.License);
        #endregion
        #region Properties
        /// <summary>
        /// Gets the RepairDirectCharge RepairID value
        /// </summary>
        public int RepairID
        {
            get { return GetProperty<int>(RepairIDProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge DocumentID value
        /// </summary>
        public int DocumentID
        {
            get { return GetProperty<int>(DocumentIDProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge RepairStatusID value
        /// </summary>
        public int RepairStatusID
        {
            get { return GetProperty<int>(RepairStatusIDProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge TechnicianID value
        /// </summary>
        public int? TechnicianID
        {
            get { return GetProperty<int?>(TechnicianIDProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge MaintShopID value
        /// </summary>
        public int MaintShopID
        {
            get { return GetProperty<int>(MaintShopIDProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge RepairReasonID value
        /// </summary>
        public int RepairReasonID
        {
            get { return GetProperty<int>(RepairReasonIDProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge RepairGroupComponentActionID value
        /// </summary>
        public int RepairGroupComponentActionID
        {
            get { return GetProperty<int>(RepairGroupComponentActionIDProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge LaborStandardID value
        /// </summary>
        public int? LaborStandardID
        {
            get { return GetProperty<int?>(LaborStandardIDProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge CreatedDate value
        /// </summary>
        public DateTime CreatedDate
        {
            // Each read passes the loaded value through Function.ToLocalTime, so callers see the
            // converted time while the stored value stays as Fetch loaded it. GetInfoList sends
            // its dates through Function.ToUtc, which is the matching conversion in the other
            // direction.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge WarrantyClaimID value
        /// </summary>
        public int? WarrantyClaimID
        {
            get { return GetProperty<int?>(WarrantyClaimIDProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge Status value
        /// </summary>
        public string Status
        {
            get { return GetProperty<string>(StatusProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge Reason value
        /// </summary>
        public string Reason
        {
            get { return GetProperty<string>(ReasonProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge Schedule value
        /// </summary>
        public string Schedule
        {
            get { return GetProperty<string>(ScheduleProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge AssetID value
        /// </summary>
        public int? AssetID
        {
            get { return GetProperty<int?>(AssetIDProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge AssetNumber value
        /// </summary>
        public string AssetNumber
        {
            get { return GetProperty<string>(AssetNumberProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge OrganizationEx value
        /// </summary>
        public string OrganizationEx
        {
            get { return GetProperty<string>(OrganizationExProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge GroupDesc value
        /// </summary>
        public string GroupDesc
        {
            get { return GetProperty<string>(GroupDescProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge ActionDesc value
        /// </summary>
        public string ActionDesc
        {
            get { return GetProperty<string>(ActionDescProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge ComponentDesc value
        /// </summary>
        public string ComponentDesc
        {
            get { return GetProperty<string>(ComponentDescProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge PersonFullName value
        /// </summary>
        public string PersonFullName
        {
            get { return GetProperty<string>(PersonFullNameProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge PersonFirstName value
        /// </summary>
        public string PersonFirstName
        {
            get { return GetProperty<string>(PersonFirstNameProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge PersonLastName value
        /// </summary>
        public string PersonLastName
        {
            get { return GetProperty<string>(PersonLastNameProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge MaintShopDesc value
        /// </summary>
        public string MaintShopDesc
        {
            get { return GetProperty<string>(MaintShopDescProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge AssetDepartment value
        /// </summary>
        public string AssetDepartment
        {
            get { return GetProperty<string>(AssetDepartmentProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge SerialNumber value
        /// </summary>
        public string SerialNumber
        {
            get { return GetProperty<string>(SerialNumberProperty); }
        }
        /// <summary>
        /// Gets the RepairDirectCharge License value
        /// </summary>
        public string License
        {
            get { return GetProperty<string>(LicenseProperty); }
        }
#endregion
#region Factory methods
        /// <summary>
        /// The data portal builds the object through this non-public constructor before it calls
        /// DataPortal_Fetch, and callers must go through GetInfo.
        /// </summary>
        private DirectChargeRepairInfo() { /* require use of factory method */ }

        /// <summary>
        /// Used by DirectChargeRepairInfoList.DataPortal_Fetch to build one item from the row the
        /// reader is positioned on. It does not advance the reader.
        /// </summary>
        internal DirectChargeRepairInfo(NullableDataReader rdr) { Fetch(rdr); }


        /// <summary>
        /// Creates an object representing information about a repair direct charge.
        /// </summary>
        /// <param name="repairID">The ID of the repair the DirectCharge relates to</param>
        public static DirectChargeRepairInfo GetInfo(int repairID)
        {
            // CanGetObject currently always returns true, so this check only takes effect if that
            // method starts returning false.
            if (!CanGetObject())
            {
                throw new SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "DirectChargeRepairInfo"));
            }
            // The int criteria makes the data portal pick DataPortal_Fetch(int) below.
            return DataPortal.Fetch<DirectChargeRepairInfo>(repairID);
        }

        /// <summary>
        /// Determines if the user can retrieve <seealso cref="DirectChargeRepairInfo"/> objects
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Looks up a single repair by ID. Only the first row returned is read, so any further rows
        /// are ignored.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // The using blocks dispose the reader, then the command, then the connection manager,
            // including when Fetch or the not-found branch throws.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RepairDirectChargeGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RepairID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // An empty result means there is no direct charge for this repair ID. It
                        // becomes a DataPortalException instead of an object with default values.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // Not found
                            throw new DataPortalException(ExceptionResources.RepairDirectChargeGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Copies one reader row into the managed properties with LoadProperty, which sets values
        /// without running authorization checks. Columns read with GetInt32, GetString or
        /// GetDateTime are treated as required, and the GetNullable readers are used for columns
        /// that may be null.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(RepairStatusIDProperty, rdr.GetInt32("RepairStatusID"));
            LoadProperty(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(LaborStandardIDProperty, rdr.GetNullableInt32("LaborStandardID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            // string.Format writes null arguments as empty text. For example, OrganizationDesc
            // "Fleet" and Organization "FL" give "Fleet [FL]", and two nulls give " []".
            LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", rdr.GetNullableString("OrganizationDesc"), rdr.GetNullableString("Organization")));
            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty(PersonFirstNameProperty, rdr.GetNullableString("PersonFirstName"));
            LoadProperty(PersonLastNameProperty, rdr.GetNullableString("PersonLastName"));
            // Must run after the two name loads above, because ReadProperty takes its values from
            // them. First name "A" with a null last name gives "A " with a trailing space, and two
            // nulls give a single space.
            LoadProperty(PersonFullNameProperty, string.Format("{0} {1}", ReadProperty(PersonFirstNameProperty), ReadProperty(PersonLastNameProperty)));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(ReasonProperty, rdr.GetString("Reason"));
            LoadProperty(ScheduleProperty, rdr.GetString("Schedule"));
            LoadProperty(AssetDepartmentProperty, rdr.GetNullableString("AssetDepartment"));
            LoadProperty(SerialNumberProperty, rdr.GetNullableString("SerialNumber"));
            LoadProperty(LicenseProperty, rdr.GetNullableString("License"));
        }
        #endregion
    }
    #endregion
    #region Related entity collection
    /// <summary>
    /// Represents a list of DirectChargeRepairInfo objects
    /// Uses Business Logic Objects CSLA.NET package
    /// </summary>
    [Serializable()]
    public class DirectChargeRepairInfoList : ReadOnlyListBase<DirectChargeRepairInfoList, DirectChargeRepairInfo>
    {
        #region Factory methods
        /// <summary>
        /// Non-public so that the data portal can create the list while callers use GetInfoList.
        /// </summary>
        private DirectChargeRepairInfoList() {/* Force use of factory methods*/ }

        /// <summary>
        /// Determines if the user can retrieve <seealso cref="DirectChargeRepairInfoList"/> objects
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// maintShopID is passed to the stored procedure as text. The four arguments are bundled
        /// into one serializable criteria object, because DataPortal.Fetch carries a single
        /// criteria value and chooses DataPortal_Fetch by its type.
        /// </summary>
        public static DirectChargeRepairInfoList GetInfoList(string maintShopID, DateTime startDate, DateTime endDate, bool isRepairStatusComplete)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderRepairsInfoList"));
            }
            return DataPortal.Fetch<DirectChargeRepairInfoList>(new MaintShopIDStartDateAndEndDateCriteria(maintShopID, startDate, endDate, isRepairStatusComplete));
        }

        /// <summary>
        /// Runs the same stored procedure as the single-item fetch, but with shop, date and status
        /// parameters instead of a repair ID, and adds one item for each returned row.
        /// </summary>
        private void DataPortal_Fetch(MaintShopIDStartDateAndEndDateCriteria criteria)
        {
            // Turning off change events while loading means bound views get no notice for each
            // added row. Clearing IsReadOnly is needed because Add is refused while the list is
            // read-only.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.RepairDirectChargeGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    // Both bounds are converted with Function.ToUtc before they reach the
                    // procedure, while item dates are converted back with Function.ToLocalTime
                    // when they are read.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_StartDate", Function.ToUtc(criteria.StartDate)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsRepairStatusComplete", criteria.IsRepairStatusComplete));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // An empty result leaves an empty list rather than throwing, unlike the
                        // single-item fetch.
                        while (rdr.Read())
                        {
                            Add(new DirectChargeRepairInfo(rdr));
                        }
                    }
                }
            }
            // Restored in the reverse order from the setup above, so that the list is locked again
            // before change notifications resume.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
        #region MaintShopDateCriteria
        /// <summary>
        /// Serializable so that the criteria can travel through the data portal with the fetch
        /// request.
        /// </summary>
        [Serializable()]
        private class MaintShopIDStartDateAndEndDateCriteria
        {

            #region Constructors
            private string _maintShopID;
            /// <summary>
            /// These initial values are always replaced by the constructor, which is the only place
            /// the fields are set. The getter-only properties keep the criteria unchanged once
            /// built.
            /// </summary>
            private DateTime _startDate = DateTime.MinValue;
            private DateTime _endDate = DateTime.MinValue;
            private bool _isRepairStatusComplete = false;
            public string MaintShopID
            {
                get { return _maintShopID; }
            }
            public DateTime StartDate
            {
                get { return _startDate; }
            }
            public DateTime EndDate
            {
                get { return _endDate; }
            }
            public bool IsRepairStatusComplete
            {
                get { return _isRepairStatusComplete; }
            }
            public MaintShopIDStartDateAndEndDateCriteria(string maintShopID, DateTime startDate, DateTime endDate, bool isRepairStatusComplete)
            {
                _maintShopID = maintShopID;
                _startDate = startDate;
                _endDate = endDate;
                _isRepairStatusComplete = isRepairStatusComplete;
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
