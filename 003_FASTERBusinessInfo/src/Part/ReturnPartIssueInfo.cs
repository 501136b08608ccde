/*
 * Holds one read-only return-part-issue record and offers a static lookup of a return quantity.
 * The record is either fetched by its ID through the data portal or built directly from a reader
 * positioned on a row. Every value lives in a CSLA managed property registered once per type;
 * Fetch and the private setters fill them with LoadProperty, and the public getters read them
 * back, passing the stored dates through Function.ToLocalTime on the way out. Both loading paths
 * end in the same Fetch method, so the column-to-property mapping is defined in one place.
 * GetReturnQty runs a separate command object through the data portal and returns only its scalar
 * result.
 */
using System;
using System.Text;
using Csla;
using System.Data;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.BusinessInfo.Part
{
    [Serializable()]
    public class ReturnPartIssueInfo : ReadOnlyBase<ReturnPartIssueInfo>
    {
        #region Business Methods

        /// <summary>
        /// Each PropertyInfo is registered once per type from a lambda naming its property, and the
        /// getter and setter below use it as the key into CSLA's managed field storage; the generic
        /// argument must match that property's type.
        /// </summary>
        public static readonly PropertyInfo<int> ReturnPartIssueIDProperty = RegisterProperty<int>(c => c.ReturnPartIssueID);

        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);

        public static readonly PropertyInfo<int> PartsIssueIDProperty = RegisterProperty<int>(c => c.PartsIssueID);

        public static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);

        public static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);

        public static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(c => c.VendorPartNumber);

        public static readonly PropertyInfo<string> FasterPartNumberProperty = RegisterProperty<string>(c => c.FasterPartNumber);

        public static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);

        public static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);

        /// <summary>
        /// Quantities and prices are decimal, so fractional quantities and money values keep exact
        /// decimal precision.
        /// </summary>
        public static readonly PropertyInfo<decimal> ReturnQtyProperty = RegisterProperty<decimal>(c => c.ReturnQty);

        public static readonly PropertyInfo<decimal> ReturnedToInventoryQtyProperty = RegisterProperty<decimal>(c => c.ReturnedToInventoryQty);

        public static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(c => c.UnitPrice);

        public static readonly PropertyInfo<decimal> OtherChargesUnitPriceProperty = RegisterProperty<decimal>(c => c.OtherChargesUnitPrice);

        /// <summary>
        /// The two nullable dates stay null when their column is null. The getters hand the stored
        /// value to Function.ToLocalTime, so the field itself keeps whatever the database returned.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> ReturnedDateProperty = RegisterProperty<DateTime?>(c => c.ReturnedDate);

        public static readonly PropertyInfo<DateTime?> ShippedDateProperty = RegisterProperty<DateTime?>(c => c.ShippedDate);

        public static readonly PropertyInfo<int> ReturnReasonIDProperty = RegisterProperty<int>(c => c.ReturnReasonID);

        public static readonly PropertyInfo<int> ReturnStatusIDProperty = RegisterProperty<int>(c => c.ReturnStatusID);

        /// <summary>
        /// InvoiceID, VendorPartID and CreditID are nullable because Fetch reads them with
        /// GetNullableInt32; the other integer IDs are read with GetInt32.
        /// </summary>
        public static readonly PropertyInfo<int?> InvoiceIDProperty = RegisterProperty<int?>(c => c.InvoiceID);

        public static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(c => c.InvoiceNumber);

        public static readonly PropertyInfo<int?> VendorPartIDProperty = RegisterProperty<int?>(c => c.VendorPartID);

        public static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);

        public static readonly PropertyInfo<string> RmaRgaNumberProperty = RegisterProperty<string>(c => c.RmaRgaNumber);

        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// VendorEx has no column of its own; Fetch composes it from the vendor name and vendor
        /// code.
        /// </summary>
        public static readonly PropertyInfo<string> VendorExProperty = RegisterProperty<string>(c => c.VendorEx);

        public static readonly PropertyInfo<string> ReturnReasonProperty = RegisterProperty<string>(c => c.ReturnReason);

        public static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);

        public static readonly PropertyInfo<decimal> ShippingCostProperty = RegisterProperty<decimal>(c => c.ShippingCost);

        public static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);

        public static readonly PropertyInfo<decimal> OtherChargesTaxCostProperty = RegisterProperty<decimal>(c => c.OtherChargesTaxCost);

        public static readonly PropertyInfo<int?> CreditIDProperty = RegisterProperty<int?>(c => c.CreditID);

        /// <summary>
        /// Gets the Return Part Issue ID.
        /// </summary>
        /// <value>The Return Part Issue ID.</value>
        public int ReturnPartIssueID
        {
            get { return GetProperty(ReturnPartIssueIDProperty); }
            // LoadProperty writes the managed field directly, without the authorization checks and
            // change notification that SetProperty would run. The setters are private, so only
            // members of this class, chiefly Fetch, can fill values.
            private set { LoadProperty(ReturnPartIssueIDProperty, value); }
        }

        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            private set { LoadProperty(DocumentIDProperty, value); }
        }

        public int PartsIssueID
        {
            get { return GetProperty(PartsIssueIDProperty); }
            private set { LoadProperty(PartsIssueIDProperty, value); }
        }

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            private set { LoadProperty(PartIDProperty, value); }
        }
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
            private set { LoadProperty(PartNameProperty, value); }
        }

        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
            private set { LoadProperty(VendorPartNumberProperty, value); }
        }

        public string FasterPartNumber
        {
            get { return GetProperty(FasterPartNumberProperty); }
            private set { LoadProperty(FasterPartNumberProperty, value); }
        }


        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            private set { LoadProperty(VendorIDProperty, value); }
        }

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            private set { LoadProperty(VendorNameProperty, value); }
        }

        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            private set { LoadProperty(ReturnQtyProperty, value); }
        }

        public decimal ReturnedToInventoryQty
        {
            get { return GetProperty(ReturnedToInventoryQtyProperty); }
            private set { LoadProperty(ReturnedToInventoryQtyProperty, value); }
        }

        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
            private set { LoadProperty(UnitPriceProperty, value); }
        }

        public decimal OtherChargesUnitPrice
        {
            get { return GetProperty(OtherChargesUnitPriceProperty); }
            private set { LoadProperty(OtherChargesUnitPriceProperty, value); }
        }

        public DateTime? ReturnedDate
        {
            // The conversion runs on every read; the getter never changes the value held in the
            // managed field.
            get { return  Function.ToLocalTime(GetProperty(ReturnedDateProperty)); }
            private set { LoadProperty(ReturnedDateProperty, value); }
        }

        public DateTime? ShippedDate
        {
            get { return Function.ToLocalTime(GetProperty(ShippedDateProperty)); }
            private set { LoadProperty(ShippedDateProperty, value); }
        }

        public int ReturnReasonID
        {
            get { return GetProperty(ReturnReasonIDProperty); }
            private set { LoadProperty(ReturnReasonIDProperty, value); }
        }

        public int ReturnStatusID
        {
            get { return GetProperty(ReturnStatusIDProperty); }
            private set { LoadProperty(ReturnStatusIDProperty, value); }
        }

        public int? InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
            private set { LoadProperty(InvoiceIDProperty, value); }
        }

        public string InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
            private set { LoadProperty(InvoiceNumberProperty, value); }
        }

        public int? VendorPartID
        {
            get { return GetProperty(VendorPartIDProperty); }
            private set { LoadProperty(VendorPartIDProperty, value); }
        }

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            private set { LoadProperty(StoreroomProperty, value); }
        }

        public string RmaRgaNumber
        {
            get { return GetProperty(RmaRgaNumberProperty); }
            private set { LoadProperty(RmaRgaNumberProperty, value); }
        }


        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// CreatedDate and ModifiedDate are non-nullable, so Fetch reads them with GetDateTime and
        /// every loaded instance carries a value for both.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        public string VendorEx
        {
            get { return GetProperty(VendorExProperty); }
            private set { LoadProperty(VendorExProperty, value); }
        }

        public string ReturnReason
        {
            get { return GetProperty(ReturnReasonProperty); }
            private set { LoadProperty(ReturnReasonProperty, value); }
        }

        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
            private set { LoadProperty(UnitMeasureProperty, value); }
        }

        public decimal ShippingCost
        {
            get { return GetProperty(ShippingCostProperty); }
            private set { LoadProperty(ShippingCostProperty, value); }
        }

        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            private set { LoadProperty(TaxCostProperty, value); }
        }

        public decimal OtherChargesTaxCost
        {
            get { return GetProperty(OtherChargesTaxCostProperty); }
            private set { LoadProperty(OtherChargesTaxCostProperty, value); }
        }

        public int? CreditID
        {
            get { return GetProperty(CreditIDProperty); }
            private set { LoadProperty(CreditIDProperty, value); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The data portal creates the instance through this private constructor before it calls
        /// DataPortal_Fetch; other code goes through GetInfo.
        /// </summary>
        private ReturnPartIssueInfo() /* require use of factory methods */
        { }

        /// <summary>
        /// Builds an instance straight from a reader that is already positioned on a row, without
        /// the data portal; the caller owns the reader and must have called Read first.
        /// </summary>
        internal ReturnPartIssueInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// GetInfo calls this before fetching, so a check placed here would guard GetInfo, but
        /// neither the reader constructor nor GetReturnQty calls it.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The ID is passed as the fetch criteria, so the portal calls DataPortal_Fetch(int).
        /// CanGetObject returns true, so the SecurityException is not thrown as written.
        /// </summary>
        public static ReturnPartIssueInfo GetInfo(int returnPartIssueID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnPartIssueInfo"));

            return DataPortal.Fetch<ReturnPartIssueInfo>(returnPartIssueID);
        }

        public static decimal GetReturnQty(int partsIssueID, DateTime returnedDate)
        {
            // DataPortal.Execute returns the command object after it has run, and that object may
            // be a copy sent back from the server. ReturnQty is therefore read from the returned
            // instance, not from the one constructed here.
            return DataPortal.Execute<GetReturnQtyCommand>(new GetReturnQtyCommand(partsIssueID,returnedDate)).ReturnQty;
            
        }

        #endregion



        #region Data Access

        /// <summary>
        /// Serializable command that carries a parts-issue ID and a return date to the side that
        /// runs it, executes one scalar query, and keeps the result in _returnQty for the caller.
        /// </summary>
        [Serializable()]
        private class GetReturnQtyCommand : CommandBase<GetReturnQtyCommand>
        {
            /// <summary>
            /// This field is not readonly because DataPortal_Execute fills it after construction;
            /// until then it holds the default 0.
            /// </summary>
            private decimal _returnQty;

            public decimal ReturnQty
            {
                get { return _returnQty; }
            }

            private readonly int _partsIssueID;
            private readonly DateTime _returnedDate;
            /// <summary>
            /// Both inputs are readonly fields, so they are serialized with the command and are
            /// available to DataPortal_Execute wherever it runs.
            /// </summary>
            public GetReturnQtyCommand(int partsIssueID, DateTime returnedDate)
            {
                _partsIssueID = partsIssueID;
                _returnedDate = returnedDate;
            }
            /// <summary>
            /// The using blocks dispose the command and then the connection manager once the scalar
            /// has been read.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnToVendorQtyGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_PartsIssueID", _partsIssueID));
                        cmd.Parameters.Add(cm.CreateParameter("@p_ReturnedDate", _returnedDate));
                        // When the returned object is null, _returnQty keeps its default of 0, so
                        // GetReturnQty returns 0.
                        object returnObj = cmd.ExecuteScalar();
                        if (returnObj != null)
                        {
                            _returnQty = Convert.ToDecimal(returnObj);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first row is read. An empty result throws DataPortalException with the
        /// ReturnPartIssueInfoGet message, so GetInfo never hands back an object for an ID with no
        /// row.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnPartIssueGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReturnPartIssueID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.ReturnPartIssueInfoGet, this);
                    }
                }
            }
        }


        /// <summary>
        /// Maps one reader row onto every managed property and is shared by the reader constructor
        /// and DataPortal_Fetch(int). Several column names differ from their property names:
        /// RmaRgaNumber reads RmaNumber, ReturnedToInventoryQty reads ReturnedToInventory and
        /// ShippingCost reads Shipping, so a renamed column must be changed here.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ReturnPartIssueIDProperty, rdr.GetInt32("ReturnPartIssueID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(PartsIssueIDProperty, rdr.GetInt32("PartsIssueID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(VendorNameProperty, rdr.GetString("VendorName"));                        
            LoadProperty(ReturnQtyProperty, rdr.GetDecimal("ReturnQty"));
            LoadProperty(ReturnedToInventoryQtyProperty, rdr.GetDecimal("ReturnedToInventory"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(OtherChargesUnitPriceProperty, rdr.GetDecimal("OtherChargesUnitPrice"));
            LoadProperty(ReturnedDateProperty, rdr.GetNullableDateTime("ReturnedDate"));
            LoadProperty(ShippedDateProperty, rdr.GetNullableDateTime("ShippedDate"));
            LoadProperty(ReturnReasonIDProperty, rdr.GetInt32("ReturnReasonID"));
            LoadProperty(ReturnStatusIDProperty, rdr.GetInt32("ReturnStatusID"));
            LoadProperty(InvoiceIDProperty, rdr.GetNullableInt32("InvoiceID"));
            LoadProperty(VendorPartIDProperty, rdr.GetNullableInt32("VendorPartID"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // These four columns may be null and are read with GetNullableString; the GetString
            // reads elsewhere cover columns such as PartName, VendorName and Storeroom.
            LoadProperty(RmaRgaNumberProperty, rdr.GetNullableString("RmaNumber"));
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            LoadProperty(FasterPartNumberProperty, rdr.GetNullableString("FasterPartNumber"));
            LoadProperty(InvoiceNumberProperty, rdr.GetNullableString("InvoiceNumber"));
            // For example, VendorName "North" and VendorCode "N01" give "North [N01]".
            LoadProperty(VendorExProperty, string.Format("{0} [{1}]", rdr.GetString("VendorName"), rdr.GetString("VendorCode")));
            LoadProperty(ReturnReasonProperty, rdr.GetString("ReturnReason"));
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));            
            // These four go through the private property setters, which call LoadProperty, so the
            // result is the same as the direct LoadProperty calls above.
            this.ShippingCost = rdr.GetDecimal("Shipping");
            this.TaxCost = rdr.GetDecimal("TaxCost");
            this.OtherChargesTaxCost = rdr.GetDecimal("OtherChargesTaxCost");
            this.CreditID = rdr.GetNullableInt32("CreditID");
        
        }
        #endregion
    }
}
