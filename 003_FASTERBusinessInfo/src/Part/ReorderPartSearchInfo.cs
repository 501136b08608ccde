/*
 * Represents one row of a reorder part search as a read-only CSLA object: the part, its vendor
 * part link, storeroom, unit, pricing and stock levels. ReorderPartSearchInfoList executes the
 * Inventory.ReorderPartSearchGet stored procedure with a PartReorderCriteria. For each row
 * returned, it calls the internal constructor, which copies the columns into registered properties
 * through Fetch. Each property has only a getter backed by GetProperty, so values change only when
 * Fetch loads them. Column names match property names one to one, so adding a column needs a
 * registration, a getter and a line in Fetch.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Security.Principal;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class ReorderPartSearchInfo : ReadOnlyBase<ReorderPartSearchInfo>
    {
        #region Business Methods
        /// <summary>
        /// Each registered PropertyInfo is the key that both GetProperty and LoadProperty use; the
        /// lambda ties it to the property of the same name.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        public int PartID
        {
            get
            {
                return GetProperty(PartIDProperty);
            }
        }

        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);
        public string PartName
        {
            get
            {
                return GetProperty(PartNameProperty);
            }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        public string PartNumber
        {
            get
            {
                return GetProperty(PartNumberProperty);
            }
        }

        /// <summary>
        /// Loaded with GetNullableString in Fetch, so it can hold null when the part has no vendor
        /// part.
        /// </summary>
        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(c => c.VendorPartNumber);
        public string VendorPartNumber
        {
            get
            {
                return GetProperty(VendorPartNumberProperty);
            }
        }

        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);
        public string UnitMeasure
        {
            get
            {
                return GetProperty(UnitMeasureProperty);
            }
        }

        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty<string>(c => c.PartStatus);
        public string PartStatus
        {
            get
            {
                return GetProperty(PartStatusProperty);
            }
        }

        /// <summary>
        /// Nullable because Fetch reads it with GetNullableInt32, so a row with no vendor part
        /// keeps null rather than a number.
        /// </summary>
        private static readonly PropertyInfo<Int32?> VendorPartIDProperty = RegisterProperty<Int32?>(c => c.VendorPartID);
        public Int32? VendorPartID
        {
            get
            {
                return GetProperty(VendorPartIDProperty);
            }
        }

        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        public string Storeroom
        {
            get
            {
                return GetProperty(StoreroomProperty);
            }
        }

        /// <summary>
        /// OrderQty is stored exactly as the procedure returns it; nothing in this class derives it
        /// from Qty, HighLevel, ReorderPoint or AvailableQty.
        /// </summary>
        private static readonly PropertyInfo<decimal> OrderQtyProperty = RegisterProperty<decimal>(c => c.OrderQty);
        public decimal OrderQty
        {
            get
            {
                return GetProperty(OrderQtyProperty);
            }
        }

        /// <summary>
        /// UnitPrice, Shipping and TaxCost are kept as separate decimals, and no total is computed
        /// here, so any sum belongs to the caller.
        /// </summary>
        private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(c => c.UnitPrice);
        public decimal UnitPrice
        {
            get
            {
                return GetProperty(UnitPriceProperty);
            }
        }

        /// <summary>
        /// UnitID is the numeric key loaded beside the UnitMeasure text; both come from the same
        /// row and are not checked against each other.
        /// </summary>
        private static readonly PropertyInfo<int> UnitIDProperty = RegisterProperty<int>(c => c.UnitID);
        public int UnitID
        {
            get
            {
                return GetProperty(UnitIDProperty);
            }
        }

        private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(c => c.Shipping);
        public decimal Shipping
        {
            get
            {
                return GetProperty(ShippingProperty);
            }
        }

        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        public decimal TaxCost
        {
            get
            {
                return GetProperty(TaxCostProperty);
            }
        }

        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(c => c.Qty);
        public decimal Qty
        {
            get
            {
                return GetProperty(QtyProperty);
            }
        }

        private static readonly PropertyInfo<decimal> HighLevelProperty = RegisterProperty<decimal>(c => c.HighLevel);
        public decimal HighLevel
        {
            get
            {
                return GetProperty(HighLevelProperty);
            }
        }

        private static readonly PropertyInfo<decimal> ReorderPointProperty = RegisterProperty<decimal>(c => c.ReorderPoint);
        public decimal ReorderPoint
        {
            get
            {
                return GetProperty(ReorderPointProperty);
            }
        }

        private static readonly PropertyInfo<decimal> AvailableQtyProperty = RegisterProperty<decimal>(c => c.AvailableQty);
        public decimal AvailableQty
        {
            get
            {
                return GetProperty(AvailableQtyProperty);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Keeps callers from creating an empty instance; rows become objects only through the
        /// reader-based constructor.
        /// </summary>
        private ReorderPartSearchInfo() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReorderPartSearchInfo"/> class.
        /// </summary>
        /// <param name="dr">The dr.</param>
        internal ReorderPartSearchInfo(NullableDataReader dr)
        {
            // Loads from the reader's current row, so the list's loop must already have called
            // Read before constructing.
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Always grants access; no rule or user right is checked here.
            return true;

        }

        #endregion

        #region Data Access

        /// <summary>
        /// Fetches the specified rdr.
        /// </summary>
        /// <param name="rdr">The rdr.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Every column is read by name, so column order in the result set does not matter, but
            // each name must match a column the procedure returns.
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            // Only VendorPartID and VendorPartNumber use the nullable getters; the other reads use
            // the plain typed getters.
            LoadProperty(VendorPartIDProperty, rdr.GetNullableInt32("VendorPartID"));
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            LoadProperty(OrderQtyProperty, rdr.GetDecimal("OrderQty"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(UnitIDProperty, rdr.GetInt32("UnitID"));
            LoadProperty(ShippingProperty, rdr.GetDecimal("Shipping"));
            LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty(HighLevelProperty, rdr.GetDecimal("HighLevel"));
            LoadProperty(ReorderPointProperty, rdr.GetDecimal("ReorderPoint"));
            LoadProperty(AvailableQtyProperty, rdr.GetDecimal("AvailableQty"));
            // PartStatus is loaded last, as plain text, with no mapping to a code or flag.
            LoadProperty(PartStatusProperty, rdr.GetString("PartStatus"));
        }
        #endregion
    }

}
