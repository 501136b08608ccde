/*
 * Holds the filter values for a part issue search, passed as criteria through DataPortal.Fetch in
 * PartIssueSearchInfoList. That class forwards every property below, unchanged, as a parameter of
 * the Maint.PartIssueSearchGet stored procedure. The nullable value types let a filter be sent as
 * null rather than as a zero or a default date.
 */
using System;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Marked serializable so it can travel through the data portal as fetch criteria.
    /// </summary>
    [Serializable]
    public class PartIssueSearchCriteria
    {
        private string _assetNumber;
        public string AssetNumber
        {
            get { return _assetNumber; }
            set { _assetNumber = value; }
        }

        private string _class;
        public string Class
        {
            get { return _class; }
            set { _class = value; }
        }

        private string _partNumber;
        public string PartNumber
        {
            get { return _partNumber; }
            set { _partNumber = value; }
        }

        private string _partName;
        public string PartName
        {
            get { return _partName; }
            set { _partName = value; }
        }

        private string _storeroom;
        public string Storeroom
        {
            get { return _storeroom; }
            set { _storeroom = value; }
        }

        /// <summary>
        /// A short is enough for a year value and is null when no year filter is given.
        /// </summary>
        private Int16? _year;
        public Int16? Year
        {
            get { return _year; }
            set { _year = value; }
        }

        private int? _modelID;
        public int? ModelID
        {
            get { return _modelID; }
            set { _modelID = value; }
        }

        private int? _makeID;
        public int? MakeID
        {
            get { return _makeID; }
            set { _makeID = value; }
        }


        /// <summary>
        /// FromDate and ToDate are independent; nothing here checks that FromDate comes before
        /// ToDate.
        /// </summary>
        private DateTime? _fromDate;
        public DateTime? FromDate
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }

        private DateTime? _toDate;
        public DateTime? ToDate
        {
            get { return _toDate; }
            set { _toDate = value; }
        }

        private int? _repairGroupID;
        public int? RepairGroupID
        {
            get { return _repairGroupID; }
            set { _repairGroupID = value; }
        }

        private int? _repairComponentID;
        public int? RepairComponentID
        {
            get { return _repairComponentID; }
            set { _repairComponentID = value; }
        }

        private int? _engineID;
        public int? EngineID
        {
            get { return _engineID; }
            set { _engineID = value; }
        }

        /// <summary>
        /// Unlike the nullable filters, this one always has a value and defaults to false when the
        /// caller never sets it.
        /// </summary>
        private bool _exactMatchFlag = false;
        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
            set { _exactMatchFlag = value; }
        }

        private string _partStatus;
        public string PartStatus
        {
            get { return _partStatus; }
            set { _partStatus = value; }
        }
    }

    
}
