/*
 * Holds one inventory return record as a read-only CSLA object whose properties are filled from
 * the stored procedure Inventory.ReturnItemFromInventoryGet. GetInfo sends a return inventory ID
 * through the data portal to DataPortal_Fetch(int), which reads only the first row and throws when
 * there is none. It then calls Fetch to copy columns into the registered properties. The internal
 * constructor lets other code build instances from a reader already on a row, with a flag deciding
 * whether the three cost columns are read. Date getters convert stored values to local time on
 * each read. GetTotalReturnQty runs a command object that calls the same procedure by part ID and
 * sums quantities still outstanding.
 */
using System;
using System.Text;
using System.Linq.Expressions;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class ReturnInventoryInfo : ReadOnlyBase<ReturnInventoryInfo>
    {
        #region Business Properties

        /// <summary>
        /// Properties in this class are registered either with an explicit name and display label,
        /// as here, or with a lambda that takes the name from the property itself; either way Fetch
        /// fills them through LoadProperty, since none has a public setter.
        /// </summary>
        public static readonly PropertyInfo<int> ReturnInventoryIDProperty =
            RegisterProperty<int>(typeof(ReturnInventoryInfo), new PropertyInfo<int>("ReturnInventoryID", "Return Inventory ID"));
        public int ReturnInventoryID
        {
            get { return GetProperty(ReturnInventoryIDProperty); }
        }

        public static readonly PropertyInfo<int> PartIDProperty =
            RegisterProperty<int>(typeof(ReturnInventoryInfo), new PropertyInfo<int>("PartID", "Part ID"));
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        public static readonly PropertyInfo<string> PartNameProperty =
            RegisterProperty<string>(typeof(ReturnInventoryInfo), new PropertyInfo<string>("PartName", "Part Name"));
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        public static readonly PropertyInfo<string> VendorPartNumberProperty =
            RegisterProperty<string>(typeof(ReturnInventoryInfo), new PropertyInfo<string>("VendorPartNumber", "Vendor Part Number"));
        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }

        public static readonly PropertyInfo<string> FasterPartNumberProperty =
            RegisterProperty<string>(typeof(ReturnInventoryInfo), new PropertyInfo<string>("FasterPartNumber", "Faster Part Number"));
        public string FasterPartNumber
        {
            get { return GetProperty(FasterPartNumberProperty); }
        }

        public static readonly PropertyInfo<int> VendorIDProperty =
            RegisterProperty<int>(typeof(ReturnInventoryInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        public static readonly PropertyInfo<string> VendorNameProperty =
            RegisterProperty<string>(typeof(ReturnInventoryInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        public static readonly PropertyInfo<decimal> ReturnQuantityProperty =
            RegisterProperty<decimal>(typeof(ReturnInventoryInfo), new PropertyInfo<decimal>("ReturnQuantity", "Return Quantity"));
        public decimal ReturnQuantity
        {
            get { return GetProperty(ReturnQuantityProperty); }
        }

        public static readonly PropertyInfo<decimal> ReturnedToInventoryQtyProperty =
            RegisterProperty<decimal>(typeof(ReturnInventoryInfo), new PropertyInfo<decimal>("ReturnedToInventoryQty", "Returned To Inventory Qty"));
        public decimal ReturnedToInventoryQty
        {
            get { return GetProperty(ReturnedToInventoryQtyProperty); }
        }

        public static readonly PropertyInfo<decimal> UnitPriceProperty =
            RegisterProperty<decimal>(typeof(ReturnInventoryInfo), new PropertyInfo<decimal>("UnitPrice", "Unit Price"));
        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
        }

        /// <summary>
        /// The lambda form registers the property under the name OtherChargesUnitPrice without a
        /// separate display label.
        /// </summary>
        public static readonly PropertyInfo<decimal> OtherChargesUnitPriceProperty =
            RegisterProperty<decimal>(p => p.OtherChargesUnitPrice);
        public decimal OtherChargesUnitPrice
        {
            get { return GetProperty(OtherChargesUnitPriceProperty); }
        }

        public static readonly PropertyInfo<DateTime?> ReturnedDateProperty =
            RegisterProperty<DateTime?>(typeof(ReturnInventoryInfo), new PropertyInfo<DateTime?>("ReturnedDate", "Returned Date"));
        public DateTime? ReturnedDate
        {
            // The backing value holds the date as read from the reader; Function.ToLocalTime is
            // applied on every read, so code reading the property field directly gets the
            // unconverted value.
            get { return Function.ToLocalTime(GetProperty(ReturnedDateProperty)); }
        }

        public static readonly PropertyInfo<DateTime?> ShippedDateProperty =
            RegisterProperty<DateTime?>(typeof(ReturnInventoryInfo), new PropertyInfo<DateTime?>("ShippedDate", "Shipped Date"));
        public DateTime? ShippedDate
        {
            // Like ReturnedDate, a null from the reader stays in the field, and the converted
            // value is produced on each read.
            get { return Function.ToLocalTime(GetProperty(ShippedDateProperty)); }
        }

        public static readonly PropertyInfo<int> ReturnReasonIDProperty =
            RegisterProperty<int>(typeof(ReturnInventoryInfo), new PropertyInfo<int>("ReturnReasonID", "Return Reason ID"));
        public int ReturnReasonID
        {
            get { return GetProperty(ReturnReasonIDProperty); }
        }

        public static readonly PropertyInfo<int?> InvoiceIDProperty =
            RegisterProperty<int?>(typeof(ReturnInventoryInfo), new PropertyInfo<int?>("InvoiceID", "Invoice ID"));
        public int? InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
        }

        public static readonly PropertyInfo<int?> VendorPartIDProperty =
            RegisterProperty<int?>(typeof(ReturnInventoryInfo), new PropertyInfo<int?>("VendorPartID", "Vendor Part ID"));
        public int? VendorPartID
        {
            get { return GetProperty(VendorPartIDProperty); }
        }
        
        
        public static readonly PropertyInfo<string> StoreroomProperty =
            RegisterProperty<string>(typeof(ReturnInventoryInfo), new PropertyInfo<string>("Storeroom", "Store Room"));
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        public static readonly PropertyInfo<string> RmaRgaNumberProperty =
            RegisterProperty<string>(typeof(ReturnInventoryInfo), new PropertyInfo<string>("RmaRgaNumber", "Rma Rga Number"));
        public string RmaRgaNumber
        {
            get { return GetProperty(RmaRgaNumberProperty); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(ReturnInventoryInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(ReturnInventoryInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            // Unlike the returned and shipped dates this is non-nullable, so Fetch reads it with
            // GetDateTime rather than the nullable getter.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(ReturnInventoryInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(ReturnInventoryInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public static readonly PropertyInfo<int> ReturnStatusIDProperty =
            RegisterProperty<int>(typeof(ReturnInventoryInfo), new PropertyInfo<int>("ReturnStatusID", "Return Status ID"));
        public int ReturnStatusID
        {
            get { return GetProperty(ReturnStatusIDProperty); }
        }

        public static readonly PropertyInfo<string> InvoiceNumberProperty =
            RegisterProperty<string>(typeof(ReturnInventoryInfo), new PropertyInfo<string>("InvoiceNumber", "Invoice Number"));
        public string InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
        }

        public static readonly PropertyInfo<int?> CreditIDProperty =
            RegisterProperty<int?>(typeof(ReturnInventoryInfo), new PropertyInfo<int?>("CreditID", "Credit ID"));
        public int? CreditID
        {
          get { return GetProperty(CreditIDProperty); }
        }
        

        /// <summary>
        /// Composed in Fetch as the vendor name followed by the vendor code in brackets, for
        /// example name Northside Supply and code NS01 give "Northside Supply [NS01]".
        /// </summary>
        public static readonly PropertyInfo<string> VendorExProperty =
            RegisterProperty<string>(p => p.VendorEx);
        public string VendorEx
        {
            get { return GetProperty(VendorExProperty); }
        }

        public static readonly PropertyInfo<string> ReturnReasonProperty =
            RegisterProperty<string>(p => p.ReturnReason);
        public string ReturnReason
        {
            get { return GetProperty(ReturnReasonProperty); }
        }

        public static readonly PropertyInfo<string> UnitMeasureProperty =
            RegisterProperty<string>(p => p.UnitMeasure);
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty);}
        }

        public static readonly PropertyInfo<decimal> ShippingCostProperty =
            RegisterProperty<decimal>(s => s.ShippingCost);
        public decimal ShippingCost
        {
            get { return GetProperty(ShippingCostProperty); }
            // The private setter only forwards to LoadProperty so Fetch can assign the value; when
            // Fetch runs with flag false it is never called and the value stays 0.
            private set { LoadProperty(ShippingCostProperty, value); }
        }

        public static readonly PropertyInfo<decimal> TaxCostProperty =
            RegisterProperty<decimal>(t => t.TaxCost);
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            private set { LoadProperty(TaxCostProperty, value); }
        }

        public static readonly PropertyInfo<decimal> OtherChargesTaxCostProperty =
            RegisterProperty<decimal>(ot => ot.OtherChargesTaxCost);
        public decimal OtherChargesTaxCost
        {
            get { return GetProperty(OtherChargesTaxCostProperty); }
            private set { LoadProperty(OtherChargesTaxCostProperty, value); }
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Returns true for every caller, so GetInfo's SecurityException branch does not throw as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The int argument selects the DataPortal_Fetch(int) overload, which throws
        /// DataPortalException when the ID matches no row.
        /// </summary>
        public static ReturnInventoryInfo GetInfo(int returnInventoryID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnInventoryInfo"));

            return DataPortal.Fetch<ReturnInventoryInfo>(returnInventoryID);
        }

        /// <summary>
        /// Private so callers must use GetInfo or the internal reader constructor.
        /// </summary>
        private ReturnInventoryInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// The caller must already have advanced the reader onto a row, because Fetch reads columns
        /// without calling Read; flag true requires the Shipping, TaxCost and OtherChargesTaxCost
        /// columns to exist in that result.
        /// </summary>
        internal ReturnInventoryInfo(NullableDataReader rdr, bool flag)
        {
            Fetch(rdr, flag);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// The criteria value is the return inventory ID, passed as the only parameter.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaManager.CreateCommand(
                    System.Data.CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryGet"))
                {
                    command.Parameters.Add(zennotiaManager.CreateParameter("@p_ReturnInventoryID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is used; an empty result becomes a
                        // DataPortalException so GetInfo never returns an unfilled object.
                        if (rdr.Read())
                        {
                            // Passes true because this procedure's result is read with all three
                            // cost columns.
                            Fetch(rdr, true);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.ReturnInventoryGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Maps result columns to properties, and several names differ: ReturnQty feeds
        /// ReturnQuantity, ReturnedToInventory feeds ReturnedToInventoryQty and RmaNumber feeds
        /// RmaRgaNumber. Columns read with the nullable getters may hold nulls; the others are read
        /// with plain typed getters.
        /// </summary>
        private void Fetch(NullableDataReader rdr, bool flag)
        {
            LoadProperty(ReturnInventoryIDProperty, rdr.GetInt32("ReturnInventoryID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(VendorNameProperty, rdr.GetString("VendorName"));
            LoadProperty(ReturnQuantityProperty, rdr.GetDecimal("ReturnQty"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(OtherChargesUnitPriceProperty, rdr.GetDecimal("OtherChargesUnitPrice"));
            LoadProperty(ReturnedDateProperty, rdr.GetNullableDateTime("ReturnedDate"));
            LoadProperty(ShippedDateProperty, rdr.GetNullableDateTime("ShippedDate"));
            LoadProperty(ReturnReasonIDProperty, rdr.GetInt32("ReturnReasonID"));
            LoadProperty(ReturnStatusIDProperty, rdr.GetInt32("ReturnStatusID"));
            LoadProperty(ReturnedToInventoryQtyProperty, rdr.GetDecimal("ReturnedToInventory"));
            LoadProperty(InvoiceIDProperty, rdr.GetNullableInt32("InvoiceID"));
            LoadProperty(VendorPartIDProperty, rdr.GetNullableInt32("VendorPartID"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(RmaRgaNumberProperty, rdr.GetNullableString("RmaNumber"));
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            LoadProperty(FasterPartNumberProperty, rdr.GetNullableString("FasterPartNumber"));
            LoadProperty(CreditIDProperty, rdr.GetNullableInt32("CreditID"));
            LoadProperty(InvoiceNumberProperty, rdr.GetNullableString("InvoiceNumber"));
            // VendorName is read a second time here so the display string can combine it with
            // VendorCode, a column no other property stores.
            LoadProperty(VendorExProperty, string.Format("{0} [{1}]", rdr.GetString("VendorName"),
                rdr.GetString("VendorCode")));
            LoadProperty(ReturnReasonProperty, rdr.GetString("ReturnReason"));
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));
            // With flag false the three cost properties keep their default of 0, so a reader
            // without those columns can still be loaded.
            if (flag)
            {
                ShippingCost = rdr.GetDecimal("Shipping");
                TaxCost = rdr.GetDecimal("TaxCost");
                OtherChargesTaxCost = rdr.GetDecimal("OtherChargesTaxCost");
            }
        }
        #endregion

        #region Get Quantity

        /// <summary>
        /// Runs the command through the data portal and returns its accumulated total; a part with
        /// no matching rows yields 0.
        /// </summary>
        public static decimal GetTotalReturnQty(int partID)
        {
            return DataPortal.Execute(new GetTotalReturnQtyCommand(partID)).ReturnQty;
        }
        
        /// <summary>
        /// Serializable because the data portal may carry the command to the server and back with
        /// _returnQty filled in.
        /// </summary>
        [Serializable]
        private class GetTotalReturnQtyCommand : CommandBase<GetTotalReturnQtyCommand>
        {
            private readonly int _partID;
            /// <summary>
            /// Starts at 0 and is only added to in DataPortal_Execute, so each command instance
            /// gives one total.
            /// </summary>
            private decimal _returnQty;

            public decimal ReturnQty
            {
              get { return _returnQty; }
            }

            public GetTotalReturnQtyCommand(int partID)
            {
                _partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper command = zennotiaManager.CreateCommand(
                        System.Data.CommandType.StoredProcedure, "Inventory.ReturnItemFromInventoryGet"))
                    {
                        command.Parameters.Add(zennotiaManager.CreateParameter("@p_PartID", _partID));

                        using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader(true)))
                        {
                            while(rdr.Read())
                            {
                                // Only rows with status ReturnNotShipped count, each adding its
                                // return quantity minus what was already put back; rows (10, 4)
                                // and (3, 0) give 6 + 3 = 9, and rows in any other status are
                                // skipped.
                                if(rdr.GetInt32("ReturnStatusID") == (int)ReturnStatus.ReturnNotShipped)
                                {
                                     _returnQty += rdr.GetDecimal("ReturnQty") - rdr.GetDecimal("ReturnedToInventory");
                                }
                               
                            }
                        }
                    }
                }
            }
        }


        #endregion
    }
}
