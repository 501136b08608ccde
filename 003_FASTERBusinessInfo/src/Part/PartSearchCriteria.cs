/*
 * Serializable, read-only bundle of part search filters, ranging from a free-text search string
 * and match flags to storeroom, vendor, status, an "other" type/value pair and a bin location
 * range. Five constructors each fill a different subset of the fields. Whatever a constructor
 * leaves out keeps its field default: empty string for text, zero for IDs and false for flags.
 * Callers therefore see an unset filter as one of those values rather than null. Every property is
 * getter-only, so the filters are fixed once the object is built.
 */
using System;

namespace FASTER.BusinessInfo.Part
{
    #region PartSearchCriteria
    [Serializable]
    public class PartSearchCriteria
    {
        #region Properties

        public string SearchString
        {
            get { return _searchString; }
        }

        public bool IncludeClosedDeletedParts
        {
            get { return _includeClosedDeletedParts; }
        }

        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
        }

        public string Storeroom
        {
            get { return _storeroom; }
        }

        public string PartName
        {
            get { return _partName; }
        }

        public string PartNumber
        {
            get { return _partNumber; }
        }

        public string PartCategory
        {
            get { return _partCategory; }
        }

        public int PartTypeID
        {
            get { return _partTypeID; }
        }

        public string Repair
        {
            get { return _repair; }
        }

        public int VendorID
        {
            get { return _vendorID; }
        }

        public int PartStockTypeID
        {
            get { return _partStockTypeID; }
        }

        public string PartStatus
        {
            get { return _partStatus; }
        }

        public string PartDesc
        {
            get { return _partDesc; }
        }

        public string OtherType
        {
            get { return _otherType; }
        }

        public string OtherValueText
        {
            get { return _otherValueText; }
        }

        public string FromBinLocation
        {
            get { return _fromBinLocation; }
        }

        public string ToBinLocation
        {
            get { return _toBinLocation; }
        }

        #endregion
        #region ReadOnly Private Variables
        /// <summary>
        /// Text fields start as string.Empty and numeric ones at 0, so a filter that no constructor
        /// sets reads as empty or zero. Passing null to a constructor replaces that default and
        /// yields null.
        /// </summary>
        private readonly string _searchString = string.Empty;
        private readonly bool _exactMatchFlag;
        private readonly bool _includeClosedDeletedParts;
        private readonly string _storeroom = string.Empty;
        private readonly string _partName = string.Empty;
        /// <summary>
        /// No constructor takes a part number, so PartNumber always returns string.Empty.
        /// </summary>
        private readonly string _partNumber = string.Empty;
        private readonly string _partCategory = string.Empty;
        private readonly int _partTypeID;
        private readonly string _repair = string.Empty;
        private readonly int _vendorID;
        private readonly int _partStockTypeID;
        private readonly string _partStatus = string.Empty;
        private readonly string _partDesc = string.Empty;
        private readonly string _otherType = string.Empty;
        private readonly string _otherValueText = string.Empty;
        private readonly string _fromBinLocation = string.Empty;
        private readonly string _toBinLocation = string.Empty;
        #endregion
        #region Constructor

        /// <summary>
        /// Leaves every filter at its default: an empty search string, both flags false and all IDs
        /// 0.
        /// </summary>
        public PartSearchCriteria()
        {
        }

        /// <summary>
        /// This ID-based form sets category, part type, repair and vendor. It leaves OtherType,
        /// OtherValueText and both bin locations at string.Empty.
        /// </summary>
        public PartSearchCriteria(string searchString, bool exactMatchFlag, bool includeClosedDeletedParts, string storeroom,
            string partName, string partCategory, int partTypeID,
            string repair, int vendorID, int partStockTypeID, string partStatus, string partDesc)
        {
            _searchString = searchString;
            _exactMatchFlag = exactMatchFlag;
            _includeClosedDeletedParts = includeClosedDeletedParts;
            _storeroom = storeroom;
            _partName = partName;
            _partCategory = partCategory;
            _partTypeID = partTypeID;
            _repair = repair;
            _vendorID = vendorID;
            _partStockTypeID = partStockTypeID;
            _partStatus = partStatus;
            _partDesc = partDesc;
        }

        /// <summary>
        /// This form takes no includeClosedDeletedParts argument, so that flag stays false. Status,
        /// description and the bin range stay empty, and every ID other than the stock type stays
        /// 0.
        /// </summary>
        public PartSearchCriteria(string searchString, bool exactMatchFlag, string storeroom,
            string partName, int partStockTypeID, string otherType, string otherValueText)
        {
            _searchString = searchString;
            _exactMatchFlag = exactMatchFlag;
            _storeroom = storeroom;
            _partName = partName;
            _partStockTypeID = partStockTypeID;
            _otherType = otherType;
            _otherValueText = otherValueText;

        }

        /// <summary>
        /// This is the only constructor that sets FromBinLocation and ToBinLocation, and it stores
        /// them as given without ordering them. Category, part type, repair and vendor keep their
        /// defaults.
        /// </summary>
        public PartSearchCriteria(string searchString, bool exactMatchFlag, bool includeClosedDeletedParts, string storeroom,
           string partName, int partStockTypeID, string partStatus, string partDesc, string otherType, string otherValueText,
           string fromBinLocation, string toBinLocation) 
        {
            _searchString = searchString;
            _exactMatchFlag = exactMatchFlag;
            _includeClosedDeletedParts = includeClosedDeletedParts;
            _storeroom = storeroom;
            _partName = partName;
            _partStockTypeID = partStockTypeID;
            _partStatus = partStatus;
            _partDesc = partDesc;
            _otherType = otherType;
            _otherValueText = otherValueText;
            _fromBinLocation = fromBinLocation;
            _toBinLocation = toBinLocation;
        }


        /// <summary>
        /// Same as the three-argument form below, plus a storeroom; every other filter keeps its
        /// default.
        /// </summary>
        public PartSearchCriteria(string searchString, bool exactMatchFlag, bool includeClosedDeletedParts, string storeroom )
        {
            _searchString = searchString;
            _exactMatchFlag = exactMatchFlag;
            _includeClosedDeletedParts = includeClosedDeletedParts;
            _storeroom = storeroom;
        }

        /// <summary>
        /// Minimal search that sets only the search string and the two flags, so Storeroom stays
        /// string.Empty and all IDs stay 0.
        /// </summary>
        public PartSearchCriteria(string searchString, bool exactMatchFlag, bool includeClosedDeletedParts)
        {
            _searchString = searchString;
            _exactMatchFlag = exactMatchFlag;
            _includeClosedDeletedParts = includeClosedDeletedParts;
        }

        #endregion


    }
    #endregion
}
