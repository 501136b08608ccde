/*
 * Represents one warranty-return row as a read-only CSLA object whose values all live in
 * registered managed properties. It is filled either on its own through GetInfo, which goes
 * through the data portal to DataPortal_Fetch(int) and Inventory.ReturnWarrantyGet, or as a list
 * item through the internal reader constructor. Both paths end in Fetch, which copies the reader's
 * current row into the properties with LoadProperty. Date getters return Function.ToLocalTime of
 * the stored value on each read, and VendorEx is put together from two columns during the load.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;

using FASTER.Application.Common;
using System.Security;


namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Serializable so CSLA can carry the loaded object back across the data portal.
    /// </summary>
    [Serializable]
    public class ReturnWarrantyInfo : ReadOnlyBase<ReturnWarrantyInfo>
    {
        #region  Accessing Field 


        #region  Property 

        /// <summary>
        /// Properties registered with an explicit PropertyInfo carry a friendly name as the second
        /// argument. The lambda form used further down takes the name from the property expression
        /// instead.
        /// </summary>
        public static readonly PropertyInfo<int> ReturnWarrantyIDProperty =
            RegisterProperty<int>(typeof(ReturnWarrantyInfo), 
            new PropertyInfo<int>("ReturnWarrantyID", "Return Warranty ID"));
        public int ReturnWarrantyID
        {
            get { return GetProperty(ReturnWarrantyIDProperty); }
        }

        public static readonly PropertyInfo<int> DocumentIDProperty =
            RegisterProperty<int>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<int>("DocumentID", "Document ID"));
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        public static readonly PropertyInfo<int> PartIDProperty =
            RegisterProperty<int>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<int>("PartID", "Part ID"));
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        public static readonly PropertyInfo<string> PartNameProperty =
            RegisterProperty<string>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<string>("PartName", "Part Name"));
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        public static readonly PropertyInfo<string> VendorPartNumberProperty =
            RegisterProperty<string>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<string>("VendorPartNumber", "Vendor Part Number"));
        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }

        public static readonly PropertyInfo<string> FasterPartNumberProperty =
            RegisterProperty<string>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<string>("FasterPartNumber", "Faster Part Number"));
        public string FasterPartNumber
        {
            get { return GetProperty(FasterPartNumberProperty); }
        }

        /// <summary>
        /// VendorID and VendorName come from their own columns. VendorCode is read only to build
        /// VendorEx and has no property of its own.
        /// </summary>
        public static readonly PropertyInfo<int> VendorIDProperty =
            RegisterProperty<int>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<int>("VendorID", "Vendor ID"));
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        public static readonly PropertyInfo<string> VendorNameProperty =
            RegisterProperty<string>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<string>("VendorName", "Vendor Name"));
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        /// <summary>
        /// Loaded from the reader column RmaNumber, not from a column named RmaRgaNumber.
        /// </summary>
        public static readonly PropertyInfo<string> RmaRgaNumberProperty =
            RegisterProperty<string>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<string>("RmaRgaNumber", "Rma Rga Number"));
        public string RmaRgaNumber
        {
            get { return GetProperty(RmaRgaNumberProperty); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Stored as read from the CreatedDate column. The getter returns Function.ToLocalTime of
        /// that value on every access rather than converting once at load.
        /// </summary>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime
                    (GetProperty(CreatedDateProperty));
            }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime
                    (GetProperty(ModifiedDateProperty));
            }
        }

        /// <summary>
        /// Loaded from the ReturnQty column.
        /// </summary>
        public static readonly PropertyInfo<decimal> ReturnQuantityProperty =
            RegisterProperty<decimal>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<decimal>("ReturnQuantity", "Return Quantity"));
        public decimal ReturnQuantity
        {
            get { return GetProperty(ReturnQuantityProperty); }
        }

        public static readonly PropertyInfo<decimal> UnitPriceProperty =
            RegisterProperty<decimal>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<decimal>("UnitPrice", "Unit Price"));
        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
        }

        /// <summary>
        /// Nullable and filled by GetNullableDateTime, so a missing returned date reaches
        /// Function.ToLocalTime as null.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> ReturnedDateProperty =
            RegisterProperty<DateTime?>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<DateTime?>("ReturnedDate", "Returned Date"));
        public DateTime? ReturnedDate
        {
            get
            {
                return Function.ToLocalTime(
                    GetProperty(ReturnedDateProperty));
            }
        }

        public static readonly PropertyInfo<DateTime?> ShippedDateProperty =
            RegisterProperty<DateTime?>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<DateTime?>("ShippedDate", "Shipped Date"));
        public DateTime? ShippedDate
        {
            get
            {
                return Function.ToLocalTime(
                    GetProperty(ShippedDateProperty));
            }
        }

        public static readonly PropertyInfo<int> ReturnStatusIDProperty =
            RegisterProperty<int>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<int>("ReturnStatusID", "Return Status ID"));
        public int ReturnStatusID
        {
            get { return GetProperty(ReturnStatusIDProperty); }
        }

        /// <summary>
        /// InvoiceID, VendorPartID and CreditID are nullable and filled with GetNullableInt32,
        /// while the int properties above use GetInt32.
        /// </summary>
        public static readonly PropertyInfo<int?> InvoiceIDProperty =
            RegisterProperty<int?>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<int?>("InvoiceID", "Invoice ID"));
        public int? InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
        }

        public static readonly PropertyInfo<int?> VendorPartIDProperty =
            RegisterProperty<int?>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<int?>("VendorPartID", "Vendor Part ID"));
        public int? VendorPartID
        {
            get { return GetProperty(VendorPartIDProperty); }
        }

        public static readonly PropertyInfo<string> StoreroomProperty =
            RegisterProperty<string>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<string>("Storeroom", "Store Room"));
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        public static readonly PropertyInfo<string> InvoiceNumberProperty =
            RegisterProperty<string>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<string>("InvoiceNumber", "Invoice Number"));
        public string InvoiceNumber
        { 
            get { return GetProperty(InvoiceNumberProperty); } 
        }

        public static readonly PropertyInfo<int?> CreditIDProperty =
            RegisterProperty<int?>(typeof(ReturnWarrantyInfo),
            new PropertyInfo<int?>("CreditID", "Credit ID"));
        public int? CreditID
        {
            get { return GetProperty(CreditIDProperty); }
        }

        /// <summary>
        /// Has no source column of its own; Fetch composes it from VendorName and VendorCode.
        /// </summary>
        public static readonly PropertyInfo<string> VendorExProperty =
            RegisterProperty<string>(c => c.VendorEx);
        public string VendorEx
        {
            get { return GetProperty(VendorExProperty); }
        }

        public static readonly PropertyInfo<string> UnitMeasureProperty =
            RegisterProperty<string>(c => c.UnitMeasure);
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }


        /// <summary>
        /// These four cost properties have private setters that call LoadProperty, which skips rule
        /// and authorization checks. Fetch can therefore assign them like ordinary properties. This
        /// one is loaded from the Shipping column.
        /// </summary>
        public static readonly PropertyInfo<decimal> ShippingCostProperty =
            RegisterProperty<decimal>(c => c.ShippingCost);
        public decimal ShippingCost
        {
            get { return GetProperty(ShippingCostProperty); }
            private set { LoadProperty(ShippingCostProperty, value); }
        }

        public static readonly PropertyInfo<decimal> TaxCostProperty =
            RegisterProperty<decimal>(c => c.TaxCost);
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            private set { LoadProperty(TaxCostProperty, value); }
        }


        /// <summary>
        /// OtherChargesUnitPrice and OtherChargesTaxCost are kept apart from UnitPrice and TaxCost;
        /// nothing here combines them into a total.
        /// </summary>
        public static readonly PropertyInfo<decimal> OtherChargesUnitPriceProperty =
            RegisterProperty<decimal>(c => c.OtherChargesUnitPrice);
        public decimal OtherChargesUnitPrice
        {
            get { return GetProperty(OtherChargesUnitPriceProperty); }
            private set { LoadProperty(OtherChargesUnitPriceProperty, value); }
        }

        public static readonly PropertyInfo<decimal> OtherChargesTaxCostProperty =
            RegisterProperty<decimal>(c => c.OtherChargesTaxCost);
        public decimal OtherChargesTaxCost
        {
            get { return GetProperty(OtherChargesTaxCostProperty); }
            private set { LoadProperty(OtherChargesTaxCostProperty, value); }
        }
        #endregion

        #endregion

        #region  Factory Methods 


        /// <summary>
        /// Always returns true, so GetInfo never raises its SecurityException.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static ReturnWarrantyInfo GetInfo(int returnWarrantyID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, 
		            "ReturnWarrantyInfo"));

            // The ID is passed as the fetch criteria, and its int type routes the portal to
            // DataPortal_Fetch(int).
            return DataPortal.Fetch<ReturnWarrantyInfo>(returnWarrantyID);
        }

        #endregion

        #region  Constructor 


        /// <summary>
        /// Private so only the data portal, which creates instances by reflection, can make the
        /// empty object that DataPortal_Fetch fills.
        /// </summary>
        private ReturnWarrantyInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// Lets a list build an item from a reader already positioned on a row. It reads only that
        /// row and never calls Read, so moving the reader forward stays with the caller.
        /// </summary>
        internal ReturnWarrantyInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region  Data Access 


        #region  Fetch 


        private void DataPortal_Fetch(int criteria)
        {

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(
                    CommandType.StoredProcedure, "Inventory.ReturnWarrantyGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter(
                        "@p_ReturnWarrantyID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Any rows after the first are left unread when the reader is disposed.
                        if (rdr.Read())
                        {
                            Fetch(rdr);							
                        }
                        else
                        {
                            // No row for the ID means a DataPortalException carrying this
                            // still-empty object, rather than an empty object returned to the
                            // caller.
                            throw new DataPortalException(ExceptionResources.ReturnWarrantyGet, this);
                        }
                    }
                }				
            }
        }

        /// <summary>
        /// Copies the reader's current row into every managed property by column name. Both the
        /// single fetch and the reader constructor depend on it, so a change here affects lists and
        /// single items alike.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ReturnWarrantyIDProperty, rdr.GetInt32("ReturnWarrantyID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(VendorNameProperty, rdr.GetString("VendorName"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(ReturnQuantityProperty, rdr.GetDecimal("ReturnQty"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            // Columns read with the GetNullable methods keep a database null as null; the plain
            // getters are used for the remaining columns.
            LoadProperty(ReturnedDateProperty, rdr.GetNullableDateTime("ReturnedDate"));
            LoadProperty(ShippedDateProperty, rdr.GetNullableDateTime("ShippedDate"));
            LoadProperty(ReturnStatusIDProperty, rdr.GetInt32("ReturnStatusID"));
            LoadProperty(InvoiceIDProperty, rdr.GetNullableInt32("InvoiceID"));
            LoadProperty(VendorPartIDProperty, rdr.GetNullableInt32("VendorPartID"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            // CreatedDate and ModifiedDate are stored as read; the local-time conversion is left
            // to their getters.
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(RmaRgaNumberProperty, rdr.GetNullableString("RmaNumber"));
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            LoadProperty(FasterPartNumberProperty, rdr.GetNullableString("FasterPartNumber"));
            LoadProperty(CreditIDProperty, rdr.GetNullableInt32("CreditID"));
            LoadProperty(InvoiceNumberProperty, rdr.GetNullableString("InvoiceNumber"));
            // Builds the display text from two columns, for example VendorName North and
            // VendorCode N7 give North [N7]. VendorName is read again here for this.
            LoadProperty(VendorExProperty, string.Format(
                "{0} [{1}]", rdr.GetString("VendorName"), rdr.GetString("VendorCode")));
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));

            // The cost fields go through their private setters, which call LoadProperty, so the
            // effect matches the direct LoadProperty calls above.
            this.ShippingCost = rdr.GetDecimal("Shipping");
            this.TaxCost = rdr.GetDecimal("TaxCost");
            this.OtherChargesUnitPrice = rdr.GetDecimal("OtherChargesUnitPrice");
            this.OtherChargesTaxCost = rdr.GetDecimal("OtherChargesTaxCost");
        }

        #endregion

        #endregion
    }
}
