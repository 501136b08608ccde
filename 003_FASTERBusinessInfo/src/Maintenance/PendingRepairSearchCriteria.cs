using System;
using Csla;
using System.Data.SqlClient;
using System.Security;
using FASTER.Application.Common;
namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Criteria for the filtered pending repair search. Each field's default (empty string, 0,
    /// null) means that filter is skipped. The type must stay serializable because DataPortal sends
    /// it.
    /// </summary>
    [Serializable]
    public class PendingRepairSearchCriteria
    {
        #region Fields

        /// <summary>
        /// Defaults to string.Empty, not null: the search code checks for empty strings, and a null
        /// would be treated as an active filter.
        /// </summary>
        string _searchString = string.Empty;
        bool _exactMatchFlag;
        string _assetOrganization = string.Empty;
        /// <summary>
        /// Zero means no year filter.
        /// </summary>
        short _year;
        int _makeID;
        int _modelID;
        string _assetClass = string.Empty;
        int _maintShopID;
        string _assetDepartment = string.Empty;
        /// <summary>
        /// Bound as the technician ID parameter, so it must hold the ID as stored in
        /// PendingRepairAsset.TechnicianID.
        /// </summary>
        string _technician = string.Empty;
        /// <summary>
        /// Null means no date filter. Only the date part is compared, after the stored value is
        /// converted to local time.
        /// </summary>
        DateTime? _startDate;
        string _recallNumber = string.Empty;
        /// <summary>
        /// False restricts results to unfinished assets. True removes the completion filter rather
        /// than selecting only completed assets.
        /// </summary>
        bool _isCompleted;
        /// <summary>
        /// Used only when a start date is given. It is passed to report.fx_ToLocalTime.
        /// </summary>
        int _timeZoneID;
        /// <summary>
        /// Holds the short value of a PendingRepairFilter enum member. Values that match neither
        /// Scheduled nor Unscheduled apply no scheduling filter.
        /// </summary>
        short _pendingRepairFilter;
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the SearchString.
        /// </summary>
        /// <value>The value of the SearchString.</value>
        public string SearchString
        {
            get { return _searchString; }
            set { _searchString = value; }
        }
        /// <summary>
        /// Gets or sets the ExactMatchFlag.
        /// </summary>
        /// <value>The value of the ExactMatchFlag.</value>
        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
            set { _exactMatchFlag = value; }
        }
        /// <summary>
        /// Gets or sets the AssetOrganization.
        /// </summary>
        /// <value>The value of the AssetOrganization.</value>
        public string AssetOrganization
        {
            get { return _assetOrganization; }
            set { _assetOrganization = value; }
        }
        /// <summary>
        /// Gets or sets the Year.
        /// </summary>
        /// <value>The value of the Year.</value>
        public short Year
        {
            get { return _year; }
            set { _year = value; }
        }
        /// <summary>
        /// Gets or sets the MakeID.
        /// </summary>
        /// <value>The value of the MakeID.</value>
        public int MakeID
        {
            get { return _makeID; }
            set { _makeID = value; }
        }
        /// <summary>
        /// Gets or sets the ModelID.
        /// </summary>
        /// <value>The value of the ModelID.</value>
        public int ModelID
        {
            get { return _modelID; }
            set { _modelID = value; }
        }

        /// <summary>
        /// Gets or sets the AssetClass.
        /// </summary>
        /// <value>The value of the AssetClass.</value>
        public string AssetClass
        {
            get { return _assetClass; }
            set { _assetClass = value; }
        }
        /// <summary>
        /// Gets or sets the MaintShopID.
        /// </summary>
        /// <value>The value of the MaintShopID.</value>
        public int MaintShopID
        {
            get { return _maintShopID; }
            set { _maintShopID = value; }
        }
        /// <summary>
        /// Gets or sets the AssetDepartment.
        /// </summary>
        /// <value>The value of the AssetDepartment.</value>
        public string AssetDepartment
        {
            get { return _assetDepartment; }
            set { _assetDepartment = value; }
        }
        /// <summary>
        /// Gets or sets the Technician.
        /// </summary>
        /// <value>The value of the Technician.</value>
        public string Technician
        {
            get { return _technician; }
            set { _technician = value; }
        }
        /// <summary>
        /// Gets or sets the StartDate.
        /// </summary>
        /// <value>The value of the StartDate.</value>
        public DateTime? StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        /// <summary>
        /// Gets or sets the RecallNumber.
        /// </summary>
        /// <value>The value of the RecallNumber.</value>
        public string RecallNumber
        {
            get { return _recallNumber; }
            set { _recallNumber = value; }
        }
        /// <summary>
        /// Gets or sets the IsCompleted.
        /// </summary>
        /// <value>The value of the IsCompleted.</value>
        public bool IsCompleted
        {
            get { return _isCompleted; }
            set { _isCompleted = value; }
        }
        /// <summary>
        /// Gets or sets the PendingRepairFilter.
        /// </summary>
        /// <value>The value of the PendingRepairFilter.</value>
        public short PendingRepairFilter
        {
            get { return _pendingRepairFilter; }
            set { _pendingRepairFilter = value; }
        }
        public int TimeZoneID
        {
            get { return _timeZoneID; }
            set { _timeZoneID = value; }
        }
        #endregion
        /// <summary>
        /// Initializes a new instance of the PendingRepairSearchCriteria class.
        /// </summary>
        public PendingRepairSearchCriteria()
        { }

        /// <summary>
        /// Assigns each argument without checks. Passing null for a string field turns that filter
        /// on with a null value instead of leaving it off.
        /// </summary>
        public PendingRepairSearchCriteria(string searchString,bool exactMatchFlag, string assetOrganization, short year, int makeID, 
            int modelID, string assetClass, int maintShopID, string assetDepartment, string technician, DateTime? startDate,
            string recallNumber, bool isCompleted,short pendingRepairFilter,int timeZoneID)
        {
            _searchString = searchString;
            _exactMatchFlag = exactMatchFlag;
            _assetOrganization = assetOrganization;
            _year = year;
            _makeID = makeID;
            _modelID = modelID;
            _assetClass = assetClass;
            _maintShopID = maintShopID;
            _assetDepartment = assetDepartment;
            _technician = technician;
            _startDate = startDate;
            _recallNumber = recallNumber;
            _isCompleted = isCompleted;
            _pendingRepairFilter = pendingRepairFilter;
            _timeZoneID = timeZoneID;
        }
    }
}
