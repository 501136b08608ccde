/*
 * Holds a read-only snapshot of one part's stock and ordering data, read from a data reader row:
 * identity, name, storeroom, quantities, price, stock levels and timing values. Callers build it
 * directly with the reader constructor. A boolean chooses whether Fetch runs alone or
 * FetchIncludingFuelField runs, which calls Fetch and then adds the fuel item flag. Two display
 * strings are composed from several columns at load time, and nothing here opens a connection or
 * uses the data portal.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartMassUpdateInfo : ReadOnlyBase<PartMassUpdateInfo>
    {
        #region ~Constructors~
        /// <summary>
        /// Leaves every property at its type default (0, null or false); no reader is involved.
        /// </summary>
        public PartMassUpdateInfo()
        {
        }

        /// <summary>
        /// The reader must already be positioned on a row. With the default false, the
        /// IsFuelInventoryItem column is never read, so that property stays false whatever the data
        /// holds; pass true only when the result set carries that column.
        /// </summary>
        public PartMassUpdateInfo(NullableDataReader dr,bool loadFuelItemFlag = false)
        {
            if(loadFuelItemFlag)
            {
                FetchIncludingFuelField(dr);
            }
            else
            {
                Fetch(dr);
            }
            
        }
        #endregion

        #region "Methods"
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartNumberProperty, dr.GetString("PartNumber"));
            // Joins name and description with a comma. string.Format renders a null description as
            // empty, so PartName Filter with no description gives "Filter," and with description
            // Oil gives "Filter,Oil".
            LoadProperty(PartNameDescProperty, string.Format("{0},{1}", dr.GetString("PartName"), dr.GetNullableString("PartDesc")));
            // Same composition for storerooms: Storeroom MAIN with StoreroomDesc Main yard yields
            // "MAIN[Main yard]".
            LoadProperty(StoreroomProperty, string.Format("{0}[{1}]", dr.GetString("Storeroom"),dr.GetString("StoreroomDesc")));
            // Quantity is read as nullable, so AvailableQty can be null, unlike the four decimal
            // price and level values that follow.
            LoadProperty(AvailableQtyProperty, dr.GetNullableDecimal("AvailableQty"));
            LoadProperty(BinLocationProperty, dr.GetNullableString("BinLocation"));
            LoadProperty(UnitPriceProperty, dr.GetDecimal("UnitPrice"));
            LoadProperty(HighLevelProperty, dr.GetDecimal("HighLevel"));
            LoadProperty(LowLevelProperty, dr.GetDecimal("LowLevel"));
            LoadProperty(ReorderPointProperty, dr.GetDecimal("ReorderPoint"));
            // The UnitMeasure column feeds the IssueUnit property.
            LoadProperty(IssueUnitProperty, dr.GetNullableString("UnitMeasure"));

            // Each timing value is paired with its own date cycle ID. Both are loaded as read and
            // may be null independently, with no conversion between units here.
            LoadProperty(OrderLeadTimeProperty, dr.GetNullableInt32("OrderLeadTime"));
            LoadProperty(OrderLeadTimeDateCycleIDProperty, dr.GetNullableInt32("OrderLeadTimeDateCycleID"));

            LoadProperty(MeanTimeFailureProperty, dr.GetNullableInt32("MeanTimeFailure"));
            LoadProperty(MeanTimeFailureDateCycleIDProperty, dr.GetNullableInt32("MeanTimeFailureDateCycleID"));
        }

        private void FetchIncludingFuelField(NullableDataReader dr)
        {
            Fetch(dr);
            // Runs after Fetch so every shared column is loaded first; this is the only place the
            // fuel flag gets a value.
            LoadProperty(IsFuelInventoryItemProperty, dr.GetBoolean("IsFuelInventoryItem"));
        }
        #endregion

        #region "Properties"
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        public System.Nullable<decimal> AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
        }

        public string IssueUnit
        {
            get { return GetProperty(IssueUnitProperty); }
        }

        public string PartNameDesc
        {
            get { return GetProperty(PartNameDescProperty); }
        }

        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        public string BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
        }
        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
        }
        public decimal HighLevel
        {
            get { return GetProperty(HighLevelProperty); }
        }
        public decimal LowLevel
        {
            get { return GetProperty(LowLevelProperty); }
        }
        public decimal ReorderPoint
        {
            get { return GetProperty(ReorderPointProperty); }
        }               
        
        public System.Nullable<int> OrderLeadTime
        {
            get { return GetProperty(OrderLeadTimeProperty); }
        }
        public System.Nullable<int> OrderLeadTimeDateCycleID
        {
            get { return GetProperty(OrderLeadTimeDateCycleIDProperty); }
        }
        public System.Nullable<int> MeanTimeFailure
        {
            get { return GetProperty(MeanTimeFailureProperty); }
        }

        public System.Nullable<int> MeanTimeFailureDateCycleID
        {
            get { return GetProperty(MeanTimeFailureDateCycleIDProperty); }
        }                
        
        public bool IsFuelInventoryItem
        {
            get { return GetProperty(IsFuelInventoryItemProperty); }
        }

        #endregion

        #region ~Field Names~
        /// <summary>
        /// Registrations are plain static fields, so they are initialized before Fetch or any
        /// getter reads them.
        /// </summary>
        private static PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        private static PropertyInfo<System.Nullable<decimal>> AvailableQtyProperty = RegisterProperty<System.Nullable<decimal>>(c => c.AvailableQty);
        private static PropertyInfo<string> IssueUnitProperty = RegisterProperty<string>(c => c.IssueUnit);
        private static PropertyInfo<string> PartNameDescProperty = RegisterProperty<string>(c => c.PartNameDesc);
        private static PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);      
        private static PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        private static PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(c => c.BinLocation);

        private static PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(c => c.UnitPrice);
        private static PropertyInfo<decimal> HighLevelProperty = RegisterProperty<decimal>(c => c.HighLevel);
        private static PropertyInfo<decimal> LowLevelProperty = RegisterProperty<decimal>(c => c.LowLevel);
        private static PropertyInfo<decimal> ReorderPointProperty = RegisterProperty<decimal>(c => c.ReorderPoint);
        private static PropertyInfo<System.Nullable<int>> OrderLeadTimeProperty = RegisterProperty<System.Nullable<int>>(c => c.OrderLeadTime);
        private static PropertyInfo<System.Nullable<int>> OrderLeadTimeDateCycleIDProperty = RegisterProperty<System.Nullable<int>>(c => c.OrderLeadTimeDateCycleID);
        private static PropertyInfo<System.Nullable<int>> MeanTimeFailureProperty = RegisterProperty<System.Nullable<int>>(c => c.MeanTimeFailure);
        private static PropertyInfo<System.Nullable<int>> MeanTimeFailureDateCycleIDProperty = RegisterProperty<System.Nullable<int>>(c => c.MeanTimeFailureDateCycleID);

        private static PropertyInfo<bool> IsFuelInventoryItemProperty = RegisterProperty<bool>(c => c.IsFuelInventoryItem);
        #endregion
    }
}
