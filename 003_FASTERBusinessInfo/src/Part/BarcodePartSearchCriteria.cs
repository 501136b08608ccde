/*
 * Immutable, serializable holder for barcode part search settings: paired from/to bounds for
 * storeroom, part category, bin location and part type, plus a part number, an exact-match switch
 * and a switch for closed or obsolete parts. Every value is set once through the single
 * constructor and read back through getter-only properties, so an instance cannot change after it
 * is built.
 */
using System;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class BarcodePartSearchCriteria
    {
        /// <summary>
        /// Bounds come in from/to pairs, and nullable IDs let a caller leave either end unset. The
        /// constructor stores each end as passed, without comparing the two ends.
        /// </summary>
        private readonly int? _fromStoreroomID;
        private readonly int? _toStoreroomID;
        private readonly int? _fromPartCategoryID;
        private readonly int? _toPartCategoryID;
        private readonly string _fromBinLocation;
        private readonly string _toBinLocation;
        private readonly int? _fromPartTypeID;
        private readonly int? _toPartTypeID;

        public int? FromStoreroomID
        {
            get { return _fromStoreroomID; }
        }

        public int? ToStoreroomID
        {
            get { return _toStoreroomID; }
        }

        public int? FromPartCategoryID
        {
            get { return _fromPartCategoryID; }
        }

        public int? ToPartCategoryID
        {
            get { return _toPartCategoryID; }
        }

        public string FromBinLocation
        {
            get { return _fromBinLocation; }
        }

        public string ToBinLocation
        {
            get { return _toBinLocation; }
        }

        public int? FromPartTypeID
        {
            get { return _fromPartTypeID; }
        }

        public int? ToPartTypeID
        {
            get { return _toPartTypeID; }
        }

        
        public bool ExactMatchFlag
        {
            get { return _exactMatchFlag; }
        }

        public bool IncludeClosedObsoletePartsFlag
        {
            get { return _includeClosedObsoletePartsFlag; }
        }

        public string PartNumber
        {
            get { return _partNumber; }
        }
        /// <summary>
        /// These initial values are replaced by the only constructor, so they never survive. A null
        /// partNumber argument therefore yields a null PartNumber, not string.Empty.
        /// </summary>
        private readonly bool _exactMatchFlag = true;
        private readonly bool _includeClosedObsoletePartsFlag = true;
        private readonly string _partNumber = string.Empty;

        /// <summary>
        /// Arguments map one to one onto fields. The part number comes between exactMatchFlag and
        /// includeClosedObsoletePartsFlag, so the two booleans sit apart and positional calls must
        /// keep that order.
        /// </summary>
        public BarcodePartSearchCriteria(int? fromStoreroomID, int? toStoreroomID, int? fromPartCategoryID, int? toPartCategoryID,
            string fromBinLocation, string toBinLocation, int? fromPartTypeID, int? toPartTypeID, bool exactMatchFlag, string partNumber, bool includeClosedObsoletePartsFlag)
        {
            _fromStoreroomID = fromStoreroomID;
            _toStoreroomID = toStoreroomID;
            _fromPartCategoryID = fromPartCategoryID;
            _toPartCategoryID = toPartCategoryID;
            _fromBinLocation = fromBinLocation;
            _toBinLocation = toBinLocation;
            _fromPartTypeID = fromPartTypeID;
            _toPartTypeID = toPartTypeID;
            _exactMatchFlag = exactMatchFlag;
            _partNumber = partNumber;
            _includeClosedObsoletePartsFlag = includeClosedObsoletePartsFlag;
        }
    }
}
