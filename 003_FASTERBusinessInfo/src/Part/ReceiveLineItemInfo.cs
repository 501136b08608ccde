/*
 * Reads received line items from the Inventory.ReceiveLineItemGet stored procedure, either as a
 * whole read-only CSLA object or as single values for quick lookups. GetInfo sends the key through
 * DataPortal.Fetch to DataPortal_Fetch, which reads the first row and passes it to Fetch. Fetch is
 * the one place that copies columns into the registered properties, and the internal reader
 * constructor reuses it. The lookups from GetEffectiveTaxRate onward each build a private
 * serializable command and run it through DataPortal.Execute. If the procedure returns no row,
 * each lookup gives back its field's starting value. GetReceiveTotalCost uses
 * Inventory.ReceiveTotalGet keyed by invoice, and GetLastTransaction queries by part and date
 * instead of by line item key.
 */
namespace FASTER.BusinessInfo.Part
{
    using System;
    using System.Data;
    using System.Security;
    using Csla;
    using FASTER.Application.Common;

    /// <summary>
    /// The data portal may serialize the object to move it between the place DataPortal_Fetch runs
    /// and the caller, so the type and every field type it holds must be serializable.
    /// </summary>
    [Serializable]
    public class ReceiveLineItemInfo : ReadOnlyBase<ReceiveLineItemInfo>
    {
        /// <summary>
        /// Each property is registered once per type with the field manager. Some are registered
        /// with an explicit type and a PropertyInfo built from name strings. Others use the lambda
        /// form, which takes the name from the property expression.
        /// </summary>
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(ReceiveLineItemInfo), new PropertyInfo<string>("PurchaseOrderNumber", "PurchaseOrderNumber"));
        /// <summary>
        /// Gets the Purchase Order Number.
        /// </summary>
        /// <value>The Purchase Order Number.</value>
        public string PurchaseOrderNumber
        {
            // Only Fetch sets this, and only when isWebApi is true. DataPortal_Fetch never passes
            // true, so an object from GetInfo keeps the unloaded default here.
            get { return GetProperty(PurchaseOrderNumberProperty); }
        }

        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(typeof(ReceiveLineItemInfo), new PropertyInfo<string>("InvoiceNumber", "InvoiceNumber"));
        /// <summary>
        /// Gets the Invoice Number.
        /// </summary>
        /// <value>The Invoice Number.</value>
        public string InvoiceNumber
        {
            // This follows the same isWebApi rule as PurchaseOrderNumber. It is read with
            // GetString rather than the nullable getter used for the order number.
            get { return GetProperty(InvoiceNumberProperty); }
        }

        private static readonly PropertyInfo<int> ReceiveLineItemIDProperty = RegisterProperty<int>(typeof(ReceiveLineItemInfo), new PropertyInfo<int>("ReceiveLineItemID", "ReceiveLineItemID"));
        /// <summary>
        /// Gets the Receive Line Item ID.
        /// </summary>
        /// <value>The Receive Line Item ID.</value>
        public int ReceiveLineItemID
        {
            get { return GetProperty(ReceiveLineItemIDProperty); }
        }

        private static readonly PropertyInfo<int> OrderLineItemIDProperty = RegisterProperty<int>(typeof(ReceiveLineItemInfo), new PropertyInfo<int>("OrderLineItemID", "OrderLineItemID"));
        /// <summary>
        /// Gets the Order Line Item ID.
        /// </summary>
        /// <value>The Order Line Item ID.</value>
        public int OrderLineItemID
        {
            get { return GetProperty(OrderLineItemIDProperty); }
        }

        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(ReceiveLineItemInfo), new PropertyInfo<string>("Comment", "Comment"));
        /// <summary>
        /// Gets the Comment.
        /// </summary>
        /// <value>The Comment.</value>
        public string Comment
        {
            get { return GetProperty(CommentProperty); }
        }

        private static readonly PropertyInfo<decimal> ReceiveQtyProperty = RegisterProperty<decimal>(typeof(ReceiveLineItemInfo), new PropertyInfo<decimal>("ReceiveQty", "ReceiveQty"));
        /// <summary>
        /// Gets the Receive Qty.
        /// </summary>
        /// <value>The Receive Qty.</value>
        public decimal ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
        }

        private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(typeof(ReceiveLineItemInfo), new PropertyInfo<decimal>("UnitPrice", "UnitPrice"));
        /// <summary>
        /// Gets the Unit Price.
        /// </summary>
        /// <value>The Unit Price.</value>
        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
        }

        /// <summary>
        /// The value is read directly from the Extended column. Nothing in this class computes it
        /// from ReceiveQty and UnitPrice, so it shows whatever the procedure returns.
        /// </summary>
        private static readonly PropertyInfo<decimal> ExtendedProperty = RegisterProperty<decimal>(p => p.Extended);
        /// <summary>
        /// Gets the Extended.
        /// </summary>
        /// <value>The Extended.</value>
        public decimal Extended
        {
            get { return GetProperty(ExtendedProperty); }
        }

        private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(typeof(ReceiveLineItemInfo), new PropertyInfo<decimal>("Shipping", "Shipping"));
        /// <summary>
        /// Gets the Shipping.
        /// </summary>
        /// <value>The Shipping.</value>
        public decimal Shipping
        {
            get { return GetProperty(ShippingProperty); }
        }

        private static readonly PropertyInfo<decimal> EffectiveTaxRateProperty = RegisterProperty<decimal>(typeof(ReceiveLineItemInfo), new PropertyInfo<decimal>("EffectiveTaxRate", "EffectiveTaxRate"));
        /// <summary>
        /// Gets the Effective Tax Rate.
        /// </summary>
        /// <value>The Effective Tax Rate.</value>
        public decimal EffectiveTaxRate
        {
            get { return GetProperty(EffectiveTaxRateProperty); }
        }

        private static readonly PropertyInfo<decimal> AppliedTaxRateProperty = RegisterProperty<decimal>(typeof(ReceiveLineItemInfo), new PropertyInfo<decimal>("AppliedTaxRate", "AppliedTaxRate"));
        /// <summary>
        /// Gets the Applied Tax Rate.
        /// </summary>
        /// <value>The Applied Tax Rate.</value>
        public decimal AppliedTaxRate
        {
            get { return GetProperty(AppliedTaxRateProperty); }
        }

        private static readonly PropertyInfo<DateTime> ReceiveDateProperty = RegisterProperty<DateTime>(typeof(ReceiveLineItemInfo), new PropertyInfo<DateTime>("ReceiveDate", "ReceiveDate"));
        /// <summary>
        /// Gets the Receive Date.
        /// </summary>
        /// <value>The Receive Date.</value>
        public DateTime ReceiveDate
        {
            // The stored field keeps the database value unchanged. Each read converts it with
            // Function.ToLocalTime, so callers see local time while GetProperty's raw value is
            // never modified.
            get { return Function.ToLocalTime(GetProperty(ReceiveDateProperty)); }
        }

        /// <summary>
        /// Fetch reads this with GetNullableInt32, so it can hold null, unlike VendorID, PartID and
        /// OrderID, which use GetInt32.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderID);
        /// <summary>
        /// Gets the Purchase Order ID.
        /// </summary>
        /// <value>The Purchase Order ID.</value>
        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
        }

        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        /// <summary>
        /// Gets the Vendor ID.
        /// </summary>
        /// <value>The Vendor ID.</value>
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(ReceiveLineItemInfo), new PropertyInfo<int>("CreatedUserID", "CreatedUserID"));
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> InvoiceIDProperty = RegisterProperty<int>(typeof(ReceiveLineItemInfo), new PropertyInfo<int>("InvoiceID", "InvoiceID"));
        /// <summary>
        /// Gets the Invoice ID.
        /// </summary>
        /// <value>The Invoice ID.</value>
        public int InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(ReceiveLineItemInfo), new PropertyInfo<int>("ModifiedUserID", "ModifiedUserID"));
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        /// <summary>
        /// Gets the Part ID.
        /// </summary>
        /// <value>The Part ID.</value>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        private static readonly PropertyInfo<int> OrderIDProperty = RegisterProperty<int>(c => c.OrderID);
        /// <summary>
        /// Gets the Order ID.
        /// </summary>
        /// <value>The Order ID.</value>
        public int OrderID
        {
            get { return GetProperty(OrderIDProperty); }
        }

        /// <summary>
        /// RelationshipTypes.LazyLoad tells CSLA that this child is not filled with the other
        /// fields. Fetch leaves it out, and the getter below loads it on first access.
        /// </summary>
        private static readonly PropertyInfo<ReceiveOtherChargeInfoList> ReceiveOtherChargeInfoListProperty = RegisterProperty<ReceiveOtherChargeInfoList>(c => c.ReceiveOtherChargeList, RelationshipTypes.LazyLoad);
        public ReceiveOtherChargeInfoList ReceiveOtherChargeList
        {
            get
            {
                // FieldExists stays false until the first successful LoadProperty, so the charge
                // list is fetched once and then reused. If GetReceiveOtherChargeInfoList throws,
                // nothing is stored and the next read tries again.
                if (!FieldManager.FieldExists(ReceiveOtherChargeInfoListProperty))
                {
                    Logger.Info("ReceiveOtherChargeInfoListProperty Child Loaded");

                    // ReadProperty returns the key without the read-authorization check that
                    // GetProperty makes. The key must already be loaded, which Fetch does at its
                    // very first step.
                    LoadProperty(ReceiveOtherChargeInfoListProperty, ReceiveOtherChargeInfoList.GetReceiveOtherChargeInfoList(ReadProperty(ReceiveLineItemIDProperty)));
                }

                return GetProperty(ReceiveOtherChargeInfoListProperty);
            }
        }

        /// <summary>
        /// Fetch loads both account IDs on every path, not just the isWebApi one. GetPOCardID can
        /// also read the same pair without building a full object.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderAccountIDProperty = RegisterProperty<int?>(receiveLineItemInfo => receiveLineItemInfo.PurchaseOrderAccountID);
        public int? PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
        }

        private static readonly PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(receiveLineItemInfo => receiveLineItemInfo.CreditCardAccountID);
        public int? CreditCardAccountID
        {
            get { return GetProperty(CreditCardAccountIDProperty); }
        }

        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);
        /// <summary>
        /// Gets the Unit Measure.
        /// </summary>
        /// <value>The Unit Measure.</value>
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }

        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);
        /// <summary>
        /// Gets the Part Name.
        /// </summary>
        /// <value>The Part Name.</value>
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        /// <summary>
        /// Gets the Part Number.
        /// </summary>
        /// <value>The Part Number.</value>
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(c => c.VendorPartNumber);
        /// <summary>
        /// Gets the Vendor Part Number.
        /// </summary>
        /// <value>The Vendor Part Number.</value>
        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }

        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        /// <summary>
        /// Gets the Storeroom.
        /// </summary>
        /// <value>The Storeroom.</value>
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        private static readonly PropertyInfo<int?> PackingSlipIDProperty = RegisterProperty<int?>(c => c.PackingSlipID);
        /// <summary>
        /// Gets the Packing Slip ID.
        /// </summary>
        /// <value>The Packing Slip ID.</value>
        public int? PackingSlipID
        {
            get { return GetProperty(PackingSlipIDProperty); }
        }

        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(c => c.BinLocation);
        /// <summary>
        /// Gets the Bin Location.
        /// </summary>
        /// <value>The Bin Location.</value>
        public string BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
        }

        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Determines if the current user can view this object
        /// </summary>
        public static bool CanGetObject()
        {
            // This returns true for every caller, so the SecurityException branch in GetInfo is
            // never reached.
            return true;
        }

        /// <summary>
        /// Retrieves the <see cref="ReceiveLineItemInfo"/> object for the specified receiveLineItemID
        /// </summary>
        /// <param name="receiveLineItemID">Key to retrieve the <see cref="ReceiveLineItemInfo"/> object.</param>
        /// <returns>The <see cref="ReceiveLineItemInfo"/> object or null if it does not exist.</returns>
        public static ReceiveLineItemInfo GetInfo(int receiveLineItemID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Receive LineItem Info"));

            // DataPortal.Fetch picks DataPortal_Fetch(int criteria) by the type of the criteria
            // value. That method throws when no row matches, so an unknown ID raises an exception
            // here instead of returning null.
            return DataPortal.Fetch<ReceiveLineItemInfo>(receiveLineItemID);
        }

        /// <summary>
        /// The constructor is private, so instances come from the data portal, which can create
        /// them by reflection, or from the internal reader constructor.
        /// </summary>
        private ReceiveLineItemInfo()
        {
            // Prevent direct creation
        }

        /// <summary>
        /// Builds an instance from a reader the caller has already advanced to a row; this
        /// constructor never calls Read. When isWebApi is true, it also asks the reader for the
        /// PurchaseOrderNumber and InvoiceNumber columns.
        /// </summary>
        internal ReceiveLineItemInfo(NullableDataReader rdr, bool isWebApi = false)
        {
            Fetch(rdr, isWebApi);
        }

        /// <summary>
        /// The data portal calls this for GetInfo, with criteria as the receive line item ID. The
        /// using blocks dispose the reader, command and connection even if a column read throws.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReceiveLineItemID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used, and any later rows in the result are
                        // ignored.
                        if (rdr.Read())
                        {
                            // Fetch is called without isWebApi, so the purchase order and invoice
                            // numbers are not loaded. The return then skips the throw below.
                            Fetch(rdr);
                            return;
                        }

                        // This line runs only when the procedure returns no row, so a missing or
                        // unknown ID reaches GetInfo's caller as an exception.
                        throw new DataPortalException(ExceptionResources.ReceiveLineItemInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the properties with LoadProperty, which sets values without
        /// the authorization check that GetProperty and SetProperty make. Comment,
        /// VendorPartNumber, BinLocation and PurchaseOrderNumber use GetNullableString.
        /// PurchaseOrderID, PackingSlipID and both account IDs use GetNullableInt32. All other
        /// columns use the non-nullable getters.
        /// </summary>
        private void Fetch(NullableDataReader rdr, bool isWebApi = false)
        {
            int receiveLineItemID = rdr.GetInt32("ReceiveLineItemID");
            // Loading the key first matters because the lazy ReceiveOtherChargeList getter reads
            // it back with ReadProperty.
            LoadProperty(ReceiveLineItemIDProperty, receiveLineItemID);
            LoadProperty(OrderLineItemIDProperty, rdr.GetInt32("OrderLineItemID"));
            LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
            LoadProperty(ReceiveQtyProperty, rdr.GetDecimal("ReceiveQty"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(ShippingProperty, rdr.GetDecimal("Shipping"));
            LoadProperty(ExtendedProperty, rdr.GetDecimal("Extended"));
            LoadProperty(InvoiceIDProperty, rdr.GetInt32("InvoiceID"));
            LoadProperty(EffectiveTaxRateProperty, rdr.GetDecimal("EffectiveTaxRate"));
            // AppliedTaxRate is filled from the TaxCost column, not from a column of its own name.
            LoadProperty(AppliedTaxRateProperty, rdr.GetDecimal("TaxCost"));
            // The date is stored as returned, and conversion to local time happens only in the
            // ReceiveDate getter.
            LoadProperty(ReceiveDateProperty, rdr.GetDateTime("ReceiveDate"));
            LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(OrderIDProperty, rdr.GetInt32("OrderID"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));
            LoadProperty(BinLocationProperty, rdr.GetNullableString("BinLocation"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(PackingSlipIDProperty, rdr.GetNullableInt32("PackingSlipID"));

            LoadProperty(CreditCardAccountIDProperty, rdr.GetNullableInt32("CreditCardAccountID"));
            LoadProperty(PurchaseOrderAccountIDProperty, rdr.GetNullableInt32("PurchaseOrderAccountID"));
            // Only this branch loads the two number fields. On the DataPortal_Fetch path they keep
            // their unloaded defaults.
            if (isWebApi)
            {
                LoadProperty(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
                LoadProperty(InvoiceNumberProperty, rdr.GetString("InvoiceNumber"));
            }
        }

        /// <summary>
        /// Runs the full ReceiveLineItemGet procedure but keeps only EffectiveTaxRate. An unknown
        /// ID returns 0, the same result as a line whose rate really is zero.
        /// </summary>
        public static decimal GetEffectiveTaxRate(int receiveLineItemID)
        {
            // DataPortal.Execute returns the command after DataPortal_Execute has run, possibly as
            // a serialized copy. That is why the result is read from the returned instance and not
            // from the one passed in.
            return DataPortal.Execute<GetEffectiveTaxRateCommand>(new GetEffectiveTaxRateCommand(receiveLineItemID)).EffectiveTaxRate;
        }

        /// <summary>
        /// The command is serializable so the data portal can carry it to where DataPortal_Execute
        /// runs and bring it back with the result field set.
        /// </summary>
        [Serializable]
        private class GetEffectiveTaxRateCommand : CommandBase<GetEffectiveTaxRateCommand>
        {
            private readonly int _receiveLineItemID;
            /// <summary>
            /// This is written only inside DataPortal_Execute and read by the caller after Execute
            /// returns.
            /// </summary>
            private decimal _effectiveTaxRate;
            public decimal EffectiveTaxRate
            {
                get { return _effectiveTaxRate; }
            }

            public GetEffectiveTaxRateCommand(int receiveLineItemID)
            {
                _effectiveTaxRate = default(decimal);
                _receiveLineItemID = receiveLineItemID;
            }
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ReceiveLineItemID", _receiveLineItemID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // With no row, the rate stays at the zero set in the constructor.
                            if (rdr.Read())
                            {
                                _effectiveTaxRate = rdr.GetDecimal("EffectiveTaxRate");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the procedure's scalar result for this ID is anything other than a
        /// null reference.
        /// </summary>
        public static bool IsExist(int receiveLineItemID)
        {
            return DataPortal.Execute<IsExistCommand>(new IsExistCommand(receiveLineItemID)).IsExist;
        }

        [Serializable]
        private class IsExistCommand : CommandBase<IsExistCommand>
        {
            private readonly int _receiveLineItemID;
            private bool _isExist;
            public bool IsExist
            {
                get { return _isExist; }
            }

            public IsExistCommand(int receiveLineItemID)
            {
                _receiveLineItemID = receiveLineItemID;
                _isExist = false;
            }
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ReceiveLineItemID", _receiveLineItemID));

                        // ExecuteScalar gives the first column of the first row. Equals(x, null)
                        // is true only for a null reference, so any returned object, DBNull.Value
                        // included, sets the flag to true.
                        _isExist = !Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Reads only ReceiveQty from the full line item row. An unknown ID returns 0, which looks
        /// the same as a line received with zero quantity.
        /// </summary>
        public static decimal GetReceiveQty(int receiveLineItemID)
        {
            return DataPortal.Execute<GetReceiveQtyCommand>(new GetReceiveQtyCommand(receiveLineItemID)).ReceiveQty;
        }

        [Serializable]
        private class GetReceiveQtyCommand : CommandBase<GetReceiveQtyCommand>
        {
            private readonly int _receiveLineItemID;
            private decimal _receiveQty;
            public decimal ReceiveQty
            {
                get { return _receiveQty; }
            }

            public GetReceiveQtyCommand(int receiveLineItemID)
            {
                _receiveQty = default(decimal);
                _receiveLineItemID = receiveLineItemID;
            }
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ReceiveLineItemID", _receiveLineItemID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                // With no row, the quantity stays at the zero set in the
                                // constructor.
                                _receiveQty = rdr.GetDecimal("ReceiveQty");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This lookup is keyed by invoice, not by line item. It is the only one here that calls
        /// Inventory.ReceiveTotalGet, and it returns 0 when that procedure yields no row.
        /// </summary>
        public static decimal GetReceiveTotalCost(int invoiceID)
        {
            return DataPortal.Execute<GetReceiveTotalCostCommand>(new GetReceiveTotalCostCommand(invoiceID)).ReceiveTotalCost;
        }

        [Serializable]
        private class GetReceiveTotalCostCommand : CommandBase<GetReceiveTotalCostCommand>
        {
            private readonly int _invoiceID;
            private decimal _receiveTotalCost;
            public decimal ReceiveTotalCost
            {
                get { return _receiveTotalCost; }
            }

            public GetReceiveTotalCostCommand(int invoiceID)
            {
                _receiveTotalCost = default(decimal);
                _invoiceID = invoiceID;
            }
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveTotalGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_InvoiceID", _invoiceID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                // Only the first row's ReceiveTotalCost is used. Adding up across
                                // line items is left to the procedure.
                                _receiveTotalCost = rdr.GetDecimal("ReceiveTotalCost");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps a receive line item to its order line item, and returns 0 when no row matches.
        /// </summary>
        public static int GetOrderLineItemID(int receiveLineItemID)
        {
            return DataPortal.Execute<GetOrderLineItemIDCommand>(new GetOrderLineItemIDCommand(receiveLineItemID)).OrderLineItemID;
        }

        [Serializable]
        private class GetOrderLineItemIDCommand : CommandBase<GetOrderLineItemIDCommand>
        {
            private readonly int _receiveLineItemID;
            private int _orderLineItemID;
            public int OrderLineItemID
            {
                get { return _orderLineItemID; }
            }

            public GetOrderLineItemIDCommand(int receiveLineItemID)
            {
                _orderLineItemID = 0;
                _receiveLineItemID = receiveLineItemID;
            }
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ReceiveLineItemID", _receiveLineItemID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                _orderLineItemID = rdr.GetInt32("OrderLineItemID");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// receiveDate is both an input and an output. Its incoming value goes to the procedure
        /// with partID, and then all four ref arguments are overwritten from the command whether or
        /// not a row was found. The incoming invoiceID, receiveLineItemID and qty are ignored. For
        /// example, with no matching row the method returns false, receiveDate comes back
        /// unchanged, and invoiceID, receiveLineItemID and qty all become 0.
        /// </summary>
        public static bool GetLastTransaction(int partID, ref int invoiceID, ref int receiveLineItemID, ref DateTime receiveDate, ref decimal qty)
        {
            GetLastTransactionCommand cmd = DataPortal.Execute<GetLastTransactionCommand>(new GetLastTransactionCommand(partID, receiveDate));
            receiveDate = cmd.ReceiveDate;
            invoiceID = cmd.InvoiceID;
            receiveLineItemID = cmd.ReceiveLineItemID;
            qty = cmd.Qty;
            return cmd.Result;
        }

        [Serializable]
        private class GetLastTransactionCommand : CommandBase<GetLastTransactionCommand>
        {
            private readonly int _partID;
            private bool _result;
            private DateTime _receiveDate;
            private int _invoiceID;
            private int _receiveLineItemID;
            private decimal _qty;

            public bool Result
            {
                get { return _result; }
            }

            public DateTime ReceiveDate
            {
                get { return _receiveDate; }
            }

            public int InvoiceID
            {
                get { return _invoiceID; }
            }

            public int ReceiveLineItemID
            {
                get { return _receiveLineItemID; }
            }

            public decimal Qty
            {
                get { return _qty; }
            }

            /// <summary>
            /// Seeding _receiveDate with the caller's date is what returns that same date when no
            /// row is found. The other result fields start at their defaults: false, 0 and 0.
            /// </summary>
            public GetLastTransactionCommand(int partID, DateTime receiveDate)
            {
                _partID = partID;
                _receiveDate = receiveDate;
            }
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
                    {
                        // This query passes part and date parameters instead of
                        // @p_ReceiveLineItemID. The first returned row supplies every result
                        // field.
                        cmd.Parameters.Add(cm.CreateParameter("@p_PartID", _partID));

                        cmd.Parameters.Add(cm.CreateParameter("@p_ReceiveDate", _receiveDate));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                // The returned date is converted to local time here. The incoming
                                // date was sent to the procedure without conversion.
                                _receiveDate = Function.ToLocalTime(rdr.GetDateTime("ReceiveDate"));
                                _invoiceID = rdr.GetInt32("InvoiceID");
                                _receiveLineItemID = rdr.GetInt32("ReceiveLineItemID");
                                _qty = rdr.GetDecimal("ReceiveQty");
                                // _result becomes true only after a row has been read. Otherwise
                                // it stays false, and the caller sees the defaults described
                                // above.
                                _result = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a text label from a line item's order ID and either its invoice number or its
        /// packing slip number. Returns an empty string when no row matches.
        /// </summary>
        public static string GetAccountingAdjustmentReason(int receiveLineItemID)
        {
            return DataPortal.Execute<GetAccountingAdjustmentReasonCommand>(new GetAccountingAdjustmentReasonCommand(receiveLineItemID)).AdjustmentReason;
        }

        [Serializable]
        private class GetAccountingAdjustmentReasonCommand : CommandBase<GetAccountingAdjustmentReasonCommand>
        {
            private readonly int _receiveLineItemID;
            private string _adjustmentReason;
            public string AdjustmentReason
            {
                get { return _adjustmentReason; }
            }

            public GetAccountingAdjustmentReasonCommand(int receiveLineItemID)
            {
                _adjustmentReason = string.Empty;
                _receiveLineItemID = receiveLineItemID;
            }
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ReceiveLineItemID", _receiveLineItemID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                string invoiceNumber = rdr.GetNullableString("InvoiceNumber");
                                // Both null and empty invoice numbers take the packing-slip
                                // branch. For example, OrderID 42 with no invoice number and
                                // packing slip PS-7 gives "Order: 42 | Packing Slip: PS-7", and
                                // with invoice INV-9 it gives "Order: 42 | Invoice: INV-9".
                                if (string.IsNullOrEmpty(invoiceNumber))
                                {
                                    // string.Format writes a null argument as empty text, so a
                                    // missing packing slip number gives "Order: 42 | Packing Slip:
                                    // " with nothing after the label.
                                    _adjustmentReason = string.Format("Order: {0} | Packing Slip: {1}", rdr.GetInt32("OrderID"), rdr.GetNullableString("PackingSlipNumber"));
                                }
                                else
                                {
                                    _adjustmentReason = string.Format("Order: {0} | Invoice: {1}", rdr.GetInt32("OrderID"), invoiceNumber);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no row matches, because _poCardInfo is assigned only after a
        /// successful Read.
        /// </summary>
        public static POCardInfo GetPOCardID(int receiveLineItemID)
        {
            return DataPortal.Execute<GetPOCardIDCommand>(new GetPOCardIDCommand(receiveLineItemID)).POCardInfo;
        }

        [Serializable]
        private class GetPOCardIDCommand : CommandBase<GetPOCardIDCommand>
        {
            private readonly int _receiveLineItemID;
            private POCardInfo _poCardInfo;
            public GetPOCardIDCommand(int receiveLineItemID)
            {
                _receiveLineItemID = receiveLineItemID;
            }

            public POCardInfo POCardInfo
            {
                get { return _poCardInfo; }
            }
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ReceiveLineItemID", _receiveLineItemID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                // Both account IDs come from the same row, so the pair always
                                // describes one line item, and either ID may be null.
                                _poCardInfo = new POCardInfo(rdr.GetNullableInt32("PurchaseOrderAccountID"), rdr.GetNullableInt32("CreditCardAccountID"));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An immutable pair of nullable account IDs returned by GetPOCardID. It is public and
        /// serializable so it can travel back through the data portal inside the command.
        /// </summary>
        [Serializable]
        public class POCardInfo
        {
            private readonly int? _purchaseOrderAccountID;
            private readonly int? _creditCardAccountID;
            public int? PurchaseOrderAccountID
            {
                get { return _purchaseOrderAccountID; }
            }

            public int? CreditCardAccountID
            {
                get { return _creditCardAccountID; }
            }

            /// <summary>
            /// The values are fixed at construction and exposed only through getters, so a returned
            /// instance cannot be changed by its receiver.
            /// </summary>
            public POCardInfo(int? purchaseOrderAccountID, int? creditCardAccountID)
            {
                _purchaseOrderAccountID = purchaseOrderAccountID;
                _creditCardAccountID = creditCardAccountID;
            }
        }
    }
}
