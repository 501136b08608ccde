/*
 * Holds the filters for an asset search as a plain serializable bag of values. These are a search
 * string with its exact-match and closed/deleted flags, the asset organization, year, make, model,
 * class, shop and department, and an "other" field given by a type, a text or integer value, its
 * own exact-match flag and a relational operator. No member checks or combines values. A caller
 * fills the object through a constructor or the setters, and whatever code reads the properties
 * decides how each value is applied.
 */
using System;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Summary description for AssetSearchCriteria.
    /// </summary>
    [Serializable()]
    public class AssetSearchCriteria
    {
        /// <summary>
        /// Leaves every field at its initializer: all strings are string.Empty, Year, MakeID,
        /// ModelID and OtherValueInteger are 0, and the three flags are false. Callers then set
        /// only the properties they need.
        /// </summary>
        public AssetSearchCriteria()
        {

        }

        /// <summary>
        /// Copies each argument straight into its field without checks. A null string argument
        /// replaces the string.Empty default with null, and the caller must pass every filter,
        /// using zeros or empty strings for unused ones.
        /// </summary>
        public AssetSearchCriteria(string searchString, bool exactMatchFlag, bool includeClosedDeletedAssets, string assetOrganization, Int16 year, Int32 makeID, Int32 modelID, string assetClass, string assetShop, string assetDepartment, string otherType, string otherValueText, Int32 otherValueInteger, bool otherExactMatchFlag, string relationalOperator)
        {
            _searchString =searchString;
            _exactMatchFlag = exactMatchFlag;
            _includeClosedDeletedAssets = includeClosedDeletedAssets;
            _assetOrganization = assetOrganization;
            _year = year;
            _makeID = makeID;
            _modelID = modelID;
            _assetClass = assetClass;
            _assetShop = assetShop;
            _assetDepartment = assetDepartment;
            _otherType = otherType;
            _otherValueText = otherValueText;
            _otherValueInteger = otherValueInteger;
            _otherExactMatchFlag = otherExactMatchFlag;
            _relationalOperator = relationalOperator;
        }

        /// <summary>
        /// Sets only the search string and its two flags, and every other filter keeps its default.
        /// For example, new AssetSearchCriteria("TRK", true, false) leaves Year at 0 and AssetShop
        /// as string.Empty.
        /// </summary>
        public AssetSearchCriteria(string searchString, bool exactMatchFlag, bool includeClosedDeletedAssets)
        {
            _searchString = searchString;
            _exactMatchFlag = exactMatchFlag;
            _includeClosedDeletedAssets = includeClosedDeletedAssets;
        }


        /// <summary>
        /// String fields start as string.Empty, so reading a property of a default-built instance
        /// gives an empty string. Value-type fields start at 0 or false by language default.
        /// </summary>
        private string _searchString = string.Empty;
        private bool _exactMatchFlag;
        private bool _includeClosedDeletedAssets;
        private string _assetOrganization = string.Empty;
        /// <summary>
        /// Int16 limits the year filter to the range -32768 through 32767.
        /// </summary>
        private Int16 _year;
        private Int32 _makeID;
        private Int32 _modelID;
        private string _assetClass = string.Empty;
        private string _assetShop = string.Empty;
        private string _assetDepartment = string.Empty;
        private string _otherType = string.Empty;
        private string _otherValueText = string.Empty;
        private Int32 _otherValueInteger;
        private bool _otherExactMatchFlag;
        private string _relationalOperator = string.Empty;

        /// <summary>
        /// Like every setter here, this is a plain assignment that accepts null or any value. Any
        /// range or format rule must be kept by the code that fills or reads the criteria.
        /// </summary>
        public string SearchString
        {
            get
            {
                return _searchString;
            }
            set
            {
                _searchString = value;
            }
        }

        public bool ExactMatchFlag
        {
            get
            {
                return _exactMatchFlag;
            }
            set
            {
                _exactMatchFlag = value;
            }
        }

        public bool IncludeClosedDeletedAssets
        {
            get
            {
                return _includeClosedDeletedAssets;
            }
            set
            {
                _includeClosedDeletedAssets = value;
            }
        }

        public string AssetOrganization
        {
            get
            {
                return _assetOrganization;
            }
            set
            {
                _assetOrganization = value;
            }
        }

        public Int16 Year
        {
            get
            {
                return _year;
            }
            set
            {
                _year = value;
            }
        }

        public Int32 MakeID
        {
            get
            {
                return _makeID;
            }
            set
            {
                _makeID = value;
            }
        }

        public Int32 ModelID
        {
            get
            {
                return _modelID;
            }
            set
            {
                _modelID = value;
            }
        }

        public string AssetClass
        {
            get
            {
                return _assetClass;
            }
            set
            {
                _assetClass = value;
            }
        }

        public string AssetShop
        {
            get
            {
                return _assetShop;
            }
            set
            {
                _assetShop = value;
            }
        }

        public string AssetDepartment
        {
            get
            {
                return _assetDepartment;
            }
            set
            {
                _assetDepartment = value;
            }
        }

        public string OtherType
        {
            get
            {
                return _otherType;
            }
            set
            {
                _otherType = value;
            }
        }

        /// <summary>
        /// The text and integer forms of the other value are stored side by side. Nothing in this
        /// class picks one of them based on OtherType, so both are carried exactly as set.
        /// </summary>
        public string OtherValueText
        {
            get
            {
                return _otherValueText;
            }
            set
            {
                _otherValueText = value;
            }
        }
        
        public Int32 OtherValueInteger
        {
            get
            {
                return _otherValueInteger;
            }
            set
            {
                _otherValueInteger = value;
            }
        }

        public bool OtherExactMatchFlag
        {
            get
            {
                return _otherExactMatchFlag;
            }
            set
            {
                _otherExactMatchFlag = value;
            }
        }

        /// <summary>
        /// Kept as free text, with no check against a known set of operators.
        /// </summary>
        public string RelationalOperator
        {
            get
            {
                return _relationalOperator;
            }
            set
            {
                _relationalOperator = value;
            }
        }

    }
}
