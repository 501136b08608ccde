/*
 * Holds the search fields that ReturnPartIssueInfoList.GetInfoList carries through the data
 * portal, where each property becomes one stored-procedure parameter. It is Serializable so it can
 * cross the portal. Values are stored as given, except that the two date getters return
 * Function.ToUtc of the stored value.
 */
using System;

using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class ReturnPartIssueSearchCriteria
    {
        #region  Accessing Field 


        /// <summary>
        /// Leaves IncludePartWaiting false for the life of the object, since that field is readonly
        /// and only the other constructor assigns it. String fields start empty, dates null and
        /// VendorID 0.
        /// </summary>
        public ReturnPartIssueSearchCriteria ()
	    {
	    }


        /// <summary>
        /// Assigns every field, so a null partNumber or partName passed here replaces the
        /// string.Empty defaults.
        /// </summary>
        public ReturnPartIssueSearchCriteria(int? documentID, string storeroom, int vendorID, 
            string partNumber, string partName, DateTime? dateStart, DateTime? dateEnd,
            bool exactMatch, bool includePartWaiting)
        {
            _documentID = documentID;
            _exactMatch = exactMatch;
            _storeroom = storeroom;
            _vendorID = vendorID;

            _partNumber = partNumber;
            _partName = partName;
            _dateStart = dateStart;
            _dateEnd = dateEnd;

            _includePartWaiting = includePartWaiting;
        }

        private int? _documentID;
        public int? DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }

        private bool _exactMatch;
        public bool ExactMatch
        {
            get { return _exactMatch; }
            set { _exactMatch = value; }
        }

        private string _storeroom;
        public string Storeroom
        {
            get { return _storeroom; }
            set { _storeroom = value; }
        }

        /// <summary>
        /// Non-nullable, so an unset vendor is sent to the procedure as 0.
        /// </summary>
        private int _vendorID;
        public int VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        private string _partNumber = string.Empty;
        public string PartNumber
        {
            get { return _partNumber; }
            set { _partNumber = value; }
        }

        private string _partName = string.Empty;
        public string PartName
        {
            get { return _partName; }
            set { _partName = value; }
        }

        private DateTime? _dateStart = null;
        public DateTime? DateStart
        {
            // The conversion runs on every read while the setter stores the raw value. Reading the
            // property and assigning it back therefore passes the value through Function.ToUtc a
            // second time.
            get
            {
                return Function.ToUtc(_dateStart);
            }
            set { _dateStart = value; }
        }

        private DateTime? _dateEnd = null;
        public DateTime? DateEnd
        {
            get
            {
                return Function.ToUtc(_dateEnd);
            }
            set { _dateEnd = value; }
        }

        /// <summary>
        /// Readonly with no setter, so only the full constructor can set it.
        /// </summary>
        private readonly bool _includePartWaiting;
        public bool IncludePartWaiting 
        { 
            get { return _includePartWaiting; } 
        }

        #endregion
    }
}
