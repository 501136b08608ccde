/*
 * Holds the search inputs for a work-order search as a serializable set of fields with get/set
 * properties. The full constructor passes the three optional dates through Function.ToUtc when
 * they are given, while the property setters store whatever value they receive.
 */
using FASTER.Application.Common;
using System;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class WorkOrderSearchCriteria 
    {
        /// <summary>
        /// Defaults to false when the parameterless constructor is used.
        /// </summary>
        private bool _exactMatchFlag;

        /// <summary>
        /// The nullable flags keep null separate from false, so "not specified" differs from an
        /// explicit no.
        /// </summary>
        private bool? _includeClosedWorkOrder;
        private string _assetOrganization = string.Empty;
        private string _status = string.Empty;
        private DateTime? _inDate;
        private string _assetClass = string.Empty;
        private int _maintShopID;
        private int _technicianID;
        private string _otherType = string.Empty;
        private string _otherValueText = string.Empty;
        private DateTime? _otherDateFrom;
        private DateTime? _otherDateTo;

        private bool? _includeObsoleteWorkOrder;

        /// <summary>
        /// Leaves every string as string.Empty, every ID as 0 and every nullable as null.
        /// </summary>
        public WorkOrderSearchCriteria()
        {
        }

        /// <summary>
        /// Sets only the search text and match flag; every other field keeps its default.
        /// </summary>
        public WorkOrderSearchCriteria(string searchString, bool exactMatchFlag)
        {
            _searchString = searchString;
            _exactMatchFlag = exactMatchFlag;
        }

        /// <summary>
        /// Null string arguments replace the string.Empty defaults, so string fields can be null
        /// after this constructor.
        /// </summary>
        public WorkOrderSearchCriteria(string searchString, bool exactMatchFlag, bool? includeClosedWorkOrder,
           string assetOrganization, string status, DateTime? inDate, string assetClass, int maintShopID,
           int technicianID, string otherType, string otherValueText, DateTime? otherDateFrom, DateTime? otherDateTo, bool? includeObsoleteWorkOrder)
        {
            _searchString = searchString;
            _exactMatchFlag = exactMatchFlag;
            _includeClosedWorkOrder = includeClosedWorkOrder;
            _assetOrganization = assetOrganization;
            _status = status;

            // A null date stays null, so only dates that were actually given are converted.
            if (inDate != null)
                _inDate = Function.ToUtc(inDate);

            _assetClass = assetClass;
            _maintShopID = maintShopID;
            _technicianID = technicianID;
            _otherType = otherType;
            _otherValueText = otherValueText;

            if (otherDateFrom != null)
                _otherDateFrom = Function.ToUtc(otherDateFrom);

            if (otherDateTo != null)
                _otherDateTo = Function.ToUtc(otherDateTo);

            _includeObsoleteWorkOrder = includeObsoleteWorkOrder;
        }
        
        /// <summary>
        /// The initializer runs before any constructor body even though the field is declared here,
        /// so the constructors' assignments win.
        /// </summary>
        private string _searchString = string.Empty;
        public string SearchString
        {
            get { return _searchString; }
            set { _searchString = value; }
        }

        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
            set { _exactMatchFlag = value; }
        }

        public bool? IncludeClosedWorkOrder
        {
            get { return _includeClosedWorkOrder; }
            set { _includeClosedWorkOrder = value; }
        }

        public string AssetOrganization
        {
            get { return _assetOrganization; }
            set { _assetOrganization = value; }
        }

        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public DateTime? InDate
        {
            get { return _inDate; }
            // No UTC conversion happens here, unlike in the full constructor, so the caller
            // decides the time basis of a value set this way.
            set { _inDate = value; }
        }

        public string AssetClass
        {
            get { return _assetClass; }
            set { _assetClass = value; }
        }

        /// <summary>
        /// 0 is the default when no maintenance shop is given, and the same holds for TechnicianID.
        /// </summary>
        public int MaintShopID
        {
            get { return _maintShopID; }
            set { _maintShopID = value; }
        }

        public int TechnicianID
        {
            get { return _technicianID; }
            set { _technicianID = value; }
        }

        public string OtherType
        {
            get { return _otherType; }
            set { _otherType = value; }
        }

        public string OtherValueText
        {
            get { return _otherValueText; }
            set { _otherValueText = value; }
        }

        public DateTime? OtherDateFrom
        {
            get { return _otherDateFrom; }
            set { _otherDateFrom = value; }
        }


        public DateTime? OtherDateTo
        {
            get { return _otherDateTo; }
            set { _otherDateTo = value; }
        }

        public bool? IncludeObsoleteWorkOrder
        {
            get { return _includeObsoleteWorkOrder; }
            set { _includeObsoleteWorkOrder = value; }
        }

    }
}
