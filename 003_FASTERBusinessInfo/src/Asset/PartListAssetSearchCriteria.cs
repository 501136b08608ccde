/*
 * Carries the filters for an asset search tied to a part list. These are an asset number with an
 * exact-match flag, the organization, year, make, model, class, a part-list ID and a flag named
 * IsFromTaskList. The class only stores values. The organization is held as a StringBuilder
 * reference, so this object shares that mutable buffer with whoever supplied it instead of copying
 * it.
 */
using System.Text;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Serializable allows an instance to be serialized and passed by value across a process
    /// boundary.
    /// </summary>
    [System.Serializable()]
    public class PartListAssetSearchCriteria
    {
        /// <summary>
        /// Leaves AssetOrganization null, because unlike the string fields it has no initializer.
        /// Code reading it after this constructor must handle null.
        /// </summary>
        public PartListAssetSearchCriteria()
        {

        }

        /// <summary>
        /// Assigns each argument to its field without checks. The order differs from the parameter
        /// list, which is harmless because each assignment is independent. The StringBuilder itself
        /// is stored, so later appends by the caller show up here.
        /// </summary>
        public PartListAssetSearchCriteria(string assetNumber ,bool exactMatchFlag, StringBuilder assetOrganization, short year, int makeID, int modelID, string assetClass, int partListID, bool isFromTaskList)
        {
            _assetNumber = assetNumber;
            _assetOrganization = assetOrganization;
            _assetClass = assetClass;
            _year = year;
            _makeID = makeID;
            _modelID = modelID;
            _exactMatchFlag = exactMatchFlag;
            _partListID = partListID;
            _isFromTaskList = isFromTaskList;
        }


        private string _assetNumber = string.Empty;
        private bool _exactMatchFlag;
        private StringBuilder _assetOrganization;
        private string _assetClass = string.Empty;
        /// <summary>
        /// A short limits the year filter to the range -32768 through 32767.
        /// </summary>
        private short _year;
        private int _makeID;
        private int _modelID;
        private int _partListID;
        private bool _isFromTaskList;

        public string AssetNumber
        {
            get
            {
                return _assetNumber;
            }
            set
            {
                _assetNumber = value;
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

        /// <summary>
        /// The getter returns the same StringBuilder instance it holds, so changes made through the
        /// returned value alter this object's organization filter.
        /// </summary>
        public StringBuilder AssetOrganization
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

        public short Year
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

        public int MakeID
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

        public int ModelID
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

        public int PartListID
        {
            get
            {
                return _partListID;
            }
            set
            {
                _partListID = value;
            }
        }

        public bool IsFromTaskList
        {
            get
            {
                return _isFromTaskList;
            }
            set
            {
                _isFromTaskList = value;
            }
        }
    }
}
