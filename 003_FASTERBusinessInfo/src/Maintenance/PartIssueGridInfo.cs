/*
 * Holds one read-only row for a grid of part issues against a repair. It is built only from a
 * reader a caller has already positioned on a row, since the class has no factory or data portal
 * fetch of its own. Fetch copies the columns into the properties and derives two values from ones
 * it has just loaded. ExtendedCost comes from the issued quantity and the rounded issue price, and
 * PartNumberStoreroom from the part number and storeroom through a resource format string. Billing
 * figures are taken as stored.
 */
using System;
using Csla;
using System.Security;
using System.Data.SqlClient;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class PartIssueGridInfo : ReadOnlyBase<PartIssueGridInfo>
    {
        public static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            private set { LoadProperty(RepairIDProperty, value); }
        }

        public static readonly PropertyInfo<int> PartsIssueIDProperty = RegisterProperty<int>(c => c.PartsIssueID);
        public int PartsIssueID
        {
            get { return GetProperty(PartsIssueIDProperty); }
            private set { LoadProperty(PartsIssueIDProperty, value); }
        }

        public static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
            private set { LoadProperty(PartNameProperty, value); }
        }


        public static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
            private set { LoadProperty(PartNumberProperty, value); }
        }


        public static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(c => c.PartDesc);
        public string PartDesc
        {
            get { return GetProperty(PartDescProperty); }
            private set { LoadProperty(PartDescProperty, value); }
        }

        public static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            private set { LoadProperty(StoreroomProperty, value); }
        }

        /// <summary>
        /// The only PropertyInfo here kept private; the property itself is still public and is read
        /// back by Fetch when ExtendedCost is computed.
        /// </summary>
        private static readonly PropertyInfo<decimal> NetIssuedQtyProperty = RegisterProperty<decimal>(c => c.NetIssuedQty);
        public decimal NetIssuedQty
        {
            get { return GetProperty(NetIssuedQtyProperty); }
            private set { LoadProperty(NetIssuedQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> IssuePriceProperty = RegisterProperty<decimal>(c => c.IssuePrice);
        public decimal IssuePrice
        {
            get { return GetProperty(IssuePriceProperty); }
            private set { LoadProperty(IssuePriceProperty, value); }
        }

        public static readonly PropertyInfo<string> RepairDescProperty = RegisterProperty<string>(c => c.RepairDesc);
        public string RepairDesc
        {
            get { return GetProperty(RepairDescProperty); }
            private set { LoadProperty(RepairDescProperty, value); }
        }

        public static readonly PropertyInfo<decimal> ReturnToInventoryProperty = RegisterProperty<decimal>(c => c.ReturnToInventory);
        public decimal ReturnToInventory
        {
            get { return GetProperty(ReturnToInventoryProperty); }
            private set { LoadProperty(ReturnToInventoryProperty, value); }
        }
        
        public static readonly PropertyInfo<decimal> ReturnToVendorProperty = RegisterProperty<decimal>(c => c.ReturnToVendor);
        public decimal ReturnToVendor
        {
            get { return GetProperty(ReturnToVendorProperty); }
            private set { LoadProperty(ReturnToVendorProperty, value); }
        }


        /// <summary>
        /// Not read from a column: Fetch builds it from PartNumber and Storeroom.
        /// </summary>
        public static readonly PropertyInfo<string> PartNumberStoreroomProperty = RegisterProperty<string>(c => c.PartNumberStoreroom);
        public string PartNumberStoreroom
        {
            get { return GetProperty(PartNumberStoreroomProperty); }
            private set { LoadProperty(PartNumberStoreroomProperty, value); }
        }

        /// <summary>
        /// Not read from a column: computed in Fetch from NetIssuedQty and IssuePrice.
        /// </summary>
        public static readonly PropertyInfo<decimal> ExtendedCostProperty = RegisterProperty<decimal>(c => c.ExtendedCost);
        public decimal ExtendedCost
        {
            get { return GetProperty(ExtendedCostProperty); }
            private set { LoadProperty(ExtendedCostProperty, value); }
        }

        public static readonly PropertyInfo<decimal> QtyBilledProperty = RegisterProperty<decimal>(c => c.QtyBilled);
        public decimal QtyBilled
        {
            get { return GetProperty(QtyBilledProperty); }
            private set { LoadProperty(QtyBilledProperty, value); }
        }

        public static readonly PropertyInfo<decimal> UnitCostBilledProperty = RegisterProperty<decimal>(c => c.UnitCostBilled);
        public decimal UnitCostBilled
        {
            get { return GetProperty(UnitCostBilledProperty); }
            private set { LoadProperty(UnitCostBilledProperty, value); }
        }

        public static readonly PropertyInfo<decimal> TotalCostBilledProperty = RegisterProperty<decimal>(c => c.TotalCostBilled);
        public decimal TotalCostBilled
        {
            get { return GetProperty(TotalCostBilledProperty); }
            private set { LoadProperty(TotalCostBilledProperty, value); }
        }

        #region Constructor

        /// <summary>
        /// Private so instances come only from the internal reader constructor.
        /// </summary>
        private PartIssueGridInfo() { } // Prevent direct creation

        #endregion

        #region Fetch

        /// <summary>
        /// The reader must already be on a row; this constructor maps that row and never calls Read
        /// itself.
        /// </summary>
        internal PartIssueGridInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Columns are read by name, the text ones through GetNullableString and the numeric ones
        /// through non-nullable accessors.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            this.RepairID = rdr.GetInt32("RepairID");
            this.PartsIssueID = rdr.GetInt32("PartsIssueID");
            this.PartName = rdr.GetNullableString("PartName");
            this.PartNumber = rdr.GetNullableString("PartNumber");
            this.PartDesc = rdr.GetNullableString("PartDesc");
            this.Storeroom = rdr.GetNullableString("Storeroom");
            this.NetIssuedQty = rdr.GetDecimal("NetIssuedQty");
            this.IssuePrice = rdr.GetDecimal("IssuePrice");
            this.RepairDesc = rdr.GetNullableString("RepairDesc");
            this.ReturnToInventory = rdr.GetDecimal("ReturnToInventory");
            this.ReturnToVendor = rdr.GetDecimal("ReturnToVendor");
            // Must come after NetIssuedQty and IssuePrice are loaded, because it reads them back
            // through their getters. Only the price is rounded, to three places with midpoints
            // away from zero, and the product is left unrounded. An IssuePrice of 2.1235 becomes
            // 2.124, so a NetIssuedQty of 4 gives 8.496; -2.1235 becomes -2.124.
            this.ExtendedCost = NetIssuedQty * Math.Round(IssuePrice, 3, MidpointRounding.AwayFromZero);
            // Also depends on PartNumber and Storeroom already being loaded. string.Format treats
            // a null argument as an empty string, so a null part number or storeroom still
            // formats.
            this.PartNumberStoreroom = string.Format(StringResources.DisplayNameCodeFormat, this.PartNumber, this.Storeroom);
            // QtyBilled, UnitCostBilled and TotalCostBilled are loaded as they are;
            // TotalCostBilled is not recomputed here from the other two.
            this.QtyBilled = rdr.GetDecimal("QtyBilled");
            this.UnitCostBilled = rdr.GetDecimal("UnitCostBilled");
            this.TotalCostBilled = rdr.GetDecimal("TotalCostBilled");
        }
        #endregion
    }
}
