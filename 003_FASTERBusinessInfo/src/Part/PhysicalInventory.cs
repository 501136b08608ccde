/*
 * Defines the serializable criteria objects that InventoryCountInfoList's factories pass through
 * the data portal. There is one type per stored-procedure query, so the portal can pick the fetch
 * overload by type. PhysicalInventoryCriteria has a parameterless constructor and settable
 * properties, while the other three fix their values at construction and expose getters only.
 * Serializable lets the data portal move the criteria across a process boundary when it runs the
 * fetch elsewhere.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Filter set for the physical inventory query; each property is sent as one
    /// PhysicalInventoryGet parameter.
    /// </summary>
    [Serializable()]
    public class PhysicalInventoryCriteria
    {
        private string _storeroom;
        private int? _partStockTypeID;
        private string _partCategory;
        private int? _partTypeID;
        private string _partNumberFrom;
        private string _partNumberTo;
        private string _binLocationFrom;
        private string _binLocationTo;
        private DateTime? _lastInventoryDateFrom;
        private DateTime? _lastInventoryDateTo;
        private bool _includeClosedOrObsoleteParts;
        private bool _includePartsWithZeroQuantity;
        private DateTime? _itemNotCountedSinceDate;

        /// <summary>
        /// Leaves every field at its default of null strings and dates and false flags, for callers
        /// that fill it in through the setters.
        /// </summary>
        public PhysicalInventoryCriteria()
        { }

        /// <summary>
        /// Stores each argument as given except the last-inventory date range, which goes through
        /// Function.ToUtc when a bound has a value. A null bound stays null. The not-counted-since
        /// date is stored unconverted, and values assigned through the setters also skip
        /// conversion.
        /// </summary>
        public PhysicalInventoryCriteria(string storeroom, int? partStockTypeID, string partCategory, int? partTypeID, string partNumberFrom,
            string partNumberTo, string binLocationFrom, string binLocationTo, DateTime? lastInventoryDateFrom, DateTime? lastInventoryDateTo,
            bool includeClosedObsoleteParts, bool includePartsWithZeroQuantity, DateTime? itemNotCountedSinceDate)
        {
            _storeroom = storeroom;
            _partStockTypeID = partStockTypeID;
            _partCategory = partCategory;
            _partTypeID = partTypeID;
            _partNumberFrom = partNumberFrom;
            _partNumberTo = partNumberTo;
            _binLocationFrom = binLocationFrom;
            _binLocationTo = binLocationTo;
            _includeClosedOrObsoleteParts = includeClosedObsoleteParts;
            _includePartsWithZeroQuantity = includePartsWithZeroQuantity;
            if (lastInventoryDateFrom.HasValue)
            { _lastInventoryDateFrom = Function.ToUtc(lastInventoryDateFrom); }
            if (lastInventoryDateTo.HasValue)
            { _lastInventoryDateTo = Function.ToUtc(lastInventoryDateTo); }
            _itemNotCountedSinceDate = itemNotCountedSinceDate;
        }

        public string Storeroom
        {
            get { return this._storeroom; }
            set { this._storeroom = value; }
        }

        public int? PartStockTypeID
        {
            get { return _partStockTypeID; }
            set { _partStockTypeID = value; }
        }

        public string PartCategory
        {
            get { return this._partCategory; }
            set { this._partCategory = value; }
        }

        public int? PartTypeID
        {
            get { return _partTypeID; }
            set { _partTypeID = value; }
        }

        public string PartNumberFrom
        {
            get { return this._partNumberFrom; }
            set { this._partNumberFrom = value; }
        }

        public string PartNumberTo
        {
            get { return this._partNumberTo; }
            set { this._partNumberTo = value; }
        }

        public string BinLocationFrom
        {
            get { return this._binLocationFrom; }
            set { this._binLocationFrom = value; }
        }

        public string BinLocationTo
        {
            get { return this._binLocationTo; }
            set { this._binLocationTo = value; }
        }

        public DateTime? LastInventoryDateFrom
        {
            get { return _lastInventoryDateFrom; }
            set { _lastInventoryDateFrom = value; }
        }

        public DateTime? LastInventoryDateTo
        {
            get { return _lastInventoryDateTo; }
            set { _lastInventoryDateTo = value; }
        }

        public bool IncludeClosedOrObsoleteParts
        {
            get { return _includeClosedOrObsoleteParts; }
            set { _includeClosedOrObsoleteParts = value; }
        }

        public bool IncludePartsWithZeroQuantity
        {
            get { return _includePartsWithZeroQuantity; }
            set { _includePartsWithZeroQuantity = value; }
        }

        public DateTime? ItemNotCountedSinceDate
        {
            get { return _itemNotCountedSinceDate; }
            set { _itemNotCountedSinceDate = value; }
        }
    }

    [Serializable()]
    public class CyclicalInventoryCriteria
    {
        /// <summary>
        /// This field is initialised to empty, but the constructor always assigns storeroom, so a
        /// null argument still leaves it null.
        /// </summary>
        private readonly string _storeroom = string.Empty;
        private readonly int? _cycleNumber;
        private readonly bool? _cyclicalIncludeNonStockParts;
        private readonly bool _includeClosedObsoletedParts;
        private readonly bool _includePartsWithZeroQuantity;

        public string Storeroom
        {
            get { return _storeroom; }
        }

        public int? CycleNumber
        {
            get { return _cycleNumber; }
        }

        public bool? CyclicalIncludeNonStockParts
        {
            get { return _cyclicalIncludeNonStockParts; }
        }

        public bool IncludeClosedObsoletedParts
        {
            get { return _includeClosedObsoletedParts; }
        }

        public bool IncludePartsWithZeroQuantity
        {
            get { return _includePartsWithZeroQuantity; }
        }

        public CyclicalInventoryCriteria(string storeroom, int? cycleNumber, bool? cyclicalIncludeNonStockParts, bool includeClosedOrObsoletedParts,
            bool includePartsWithZeroQuantity)
        {
            _storeroom = storeroom;
            _cycleNumber = cycleNumber;
            _cyclicalIncludeNonStockParts = cyclicalIncludeNonStockParts;
            _includeClosedObsoletedParts = includeClosedOrObsoletedParts;
            _includePartsWithZeroQuantity = includePartsWithZeroQuantity;
        }
    }

    [Serializable()]
    public class PreviousCycleCriteria
    {
        private readonly string _storeroom;
        /// <summary>
        /// The field is nullable even though the constructor takes a plain bool, because a true
        /// argument is stored as null.
        /// </summary>
        private readonly bool? _includeNonStock;

        public string Storeroom
        {
            get { return _storeroom; }
        }

        public bool? IncludeNonStock
        {
            get { return _includeNonStock; }
        }

        public PreviousCycleCriteria(string storeroom, bool includeNonStock)
        {
            _storeroom = storeroom;
            if (!includeNonStock)
                _includeNonStock = includeNonStock;
        }
    }

    /// <summary>
    /// Carries only the storeroom for the reset cyclical inventory fetch, which adds the current
    /// user ID itself.
    /// </summary>
    [Serializable()]
    public class ResetCyclicalInventoryCriteria
    {
        private readonly string _storeroom;

        public string Storeroom
        {
            get { return _storeroom; }
        }

        public ResetCyclicalInventoryCriteria(string storeroom)
        {
            _storeroom = storeroom;
        }
    }
}
