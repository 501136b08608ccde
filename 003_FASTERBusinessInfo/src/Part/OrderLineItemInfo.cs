/*
 * Read-only CSLA business object for one order line item. The static GetInfo factories build a
 * criteria object and hand it to DataPortal.Fetch, which picks the private DataPortal_Fetch whose
 * parameter type matches. That method runs a stored procedure and copies the first row into the
 * registered properties through one of two Fetch methods. The full Fetch also works out a rounded
 * line total, loads the other-charge and receive child lists by line item ID, and sums the
 * received quantity; the flat Fetch only copies columns. Small nested command classes, run through
 * DataPortal.Execute by static helpers at the end, each read a few fields or a single scalar
 * without building the whole object.
 */
using System;
using System.Linq;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Details of a particular line item in an order
    /// </summary>
    [Serializable()]
    public class OrderLineItemInfo : ReadOnlyBase<OrderLineItemInfo>
    {
        #region Business Methods

        /// <summary>
        /// Each property is registered once per type as a static PropertyInfo, and CSLA keeps its
        /// value in the object's field manager. The getters read it back with GetProperty. Values
        /// enter only through LoadProperty in the Fetch methods or through the private setters
        /// further down, so callers can read but never assign them.
        /// </summary>
        private static readonly PropertyInfo<int> OrderLineItemIDProperty = RegisterProperty<int>(typeof(OrderLineItemInfo), new PropertyInfo<int>("OrderLineItemID", "Order Line Item ID"));

        public int OrderLineItemID
        {
            get { return GetProperty(OrderLineItemIDProperty); }
        }

        private static readonly PropertyInfo<int> ReferenceProperty = RegisterProperty<int>(typeof(OrderLineItemInfo), new PropertyInfo<int>("Reference", "Reference"));

        public int Reference
        {
            get { return GetProperty(ReferenceProperty); }
        }

        private static readonly PropertyInfo<int> OrderIDProperty = RegisterProperty<int>(typeof(OrderLineItemInfo), new PropertyInfo<int>("OrderID", "Order ID"));

        public int OrderID
        {
            get { return GetProperty(OrderIDProperty); }
        }

        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(OrderLineItemInfo), new PropertyInfo<int>("PartID", "Part ID"));


        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(OrderLineItemInfo), new PropertyInfo<string>("PartName", "Part Name"));


        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(OrderLineItemInfo), new PropertyInfo<string>("PartNumber", "Part Number"));


        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }


        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(typeof(OrderLineItemInfo), new PropertyInfo<string>("VendorPartNumber", "Vendor Part Number"));


        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }

        private static readonly PropertyInfo<int> UnitIDProperty = RegisterProperty<int>(typeof(OrderLineItemInfo), new PropertyInfo<int>("UnitID", "Units ID"));

        public int UnitID
        {
            get { return GetProperty(UnitIDProperty); }
        }

        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(OrderLineItemInfo), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));


        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }

        private static readonly PropertyInfo<int> VendorPartIDProperty = RegisterProperty<int>(typeof(OrderLineItemInfo), new PropertyInfo<int>("VendorPartID", "Vendor Part ID"));

        public int VendorPartID
        {
            get { return GetProperty(VendorPartIDProperty); }
        }

        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(OrderLineItemInfo), new PropertyInfo<string>("Storeroom", "Storeroom"));

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(typeof(OrderLineItemInfo), new PropertyInfo<string>("BinLocation", "Bin Location"));


        public string BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
        }

        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(OrderLineItemInfo), new PropertyInfo<string>("Comment", "Comment"));


        public string Comment
        {
            get { return GetProperty(CommentProperty); }
        }

        private static readonly PropertyInfo<decimal> OrderQtyProperty = RegisterProperty<decimal>(typeof(OrderLineItemInfo), new PropertyInfo<decimal>("OrderQty", "Order Quantity"));

        public decimal OrderQty
        {
            get { return GetProperty(OrderQtyProperty); }
        }

        /// <summary>
        /// Registered by lambda rather than by name and display text. No column fills it:
        /// Fetch(rdr) sets it by summing ReceiveQty over the receive child list, and the flat Fetch
        /// leaves it at 0.
        /// </summary>
        private static readonly PropertyInfo<decimal> TotalReceivedQtyProperty = RegisterProperty<decimal>(c => c.TotalReceivedQty);
        
        public decimal TotalReceivedQty
        {
            get { return GetProperty(TotalReceivedQtyProperty); }
        }

        private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(typeof(OrderLineItemInfo), new PropertyInfo<decimal>("UnitPrice", "Unit Price"));

        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
        }

        private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(typeof(OrderLineItemInfo), new PropertyInfo<decimal>("Shipping", "Shipping"));

        public decimal Shipping
        {
            get { return GetProperty(ShippingProperty); }
        }

        /// <summary>
        /// EffectiveTaxRate is only copied from its column and read back; the line total in
        /// Fetch(rdr) multiplies by TaxCost, not by this value.
        /// </summary>
        private static readonly PropertyInfo<decimal> EffectiveTaxRateProperty = RegisterProperty<decimal>(typeof(OrderLineItemInfo), new PropertyInfo<decimal>("EffectiveTaxRate", "Effective Tax Rate"));
        public decimal EffectiveTaxRate
        {
            get { return GetProperty(EffectiveTaxRateProperty); }
        }

        /// <summary>
        /// Loaded from the TaxCost column in both Fetch methods. In Fetch(rdr) it also multiplies
        /// the extended price when the line total is worked out.
        /// </summary>
        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);

        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
        }

        private static readonly PropertyInfo<DateTime> DeliveryDateProperty = RegisterProperty<DateTime>(typeof(OrderLineItemInfo), new PropertyInfo<DateTime>("DeliveryDate", "Delivery Date"));

        public DateTime DeliveryDate
        {
            // The stored value is passed through Function.ToLocalTime on every read, so this
            // getter can differ from what Fetch loaded. Code inside the class that uses
            // ReadProperty sees the stored value.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(DeliveryDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> OrderDateProperty = RegisterProperty<DateTime>(c => c.OrderDate);

        public DateTime OrderDate
        {
            // Converted the same way as DeliveryDate on each read; the stored value is whatever
            // the OrderDate column held.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(OrderDateProperty)); }
        }

        private static readonly PropertyInfo<int?> PurchaseOrderAccountIDProperty = RegisterProperty<int?>(typeof(OrderLineItemInfo), new PropertyInfo<int?>("PurchaseOrderAccountID", "Purchase Order Account ID"));

        public int? PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
        }

        private static readonly PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(typeof(OrderLineItemInfo), new PropertyInfo<int?>("CreditCardAccountID", "Credit Card Account ID"));

        public int? CreditCardAccountID
        {
            get { return GetProperty(CreditCardAccountIDProperty); }
        }

        /// <summary>
        /// Filled only by Fetch(rdr, isChild) from the ReceiveQty column. The full Fetch leaves it
        /// at 0 and fills TotalReceivedQty from the receive list instead.
        /// </summary>
        private static readonly PropertyInfo<decimal> ReceiveQtyProperty = RegisterProperty<decimal>(c => c.ReceiveQty);

        public decimal ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
        }

        private static readonly PropertyInfo<int?> TaxCodeIDProperty = RegisterProperty<int?>(c => c.TaxCodeID);

        public int? TaxCodeID
        {
            get { return GetProperty(TaxCodeIDProperty); }
        }

        /// <summary>
        /// This subtotal and the other-charge taxes below are read from columns only in the flat
        /// Fetch. Fetch(rdr) does not set them; it loads the other-charge child list instead.
        /// </summary>
        private static readonly PropertyInfo<decimal> OrderLineItemOtherChargeSubtotalProperty = RegisterProperty<decimal>(c => c.OrderLineItemOtherChargeSubtotal);

        public decimal OrderLineItemOtherChargeSubtotal
        {
            get { return GetProperty(OrderLineItemOtherChargeSubtotalProperty); }
        }

        private static readonly PropertyInfo<decimal> OrderLineItemOtherChargeTaxesProperty = RegisterProperty<decimal>(c => c.OrderLineItemOtherChargeTaxes);

        public decimal OrderLineItemOtherChargeTaxes
        {
            get { return GetProperty(OrderLineItemOtherChargeTaxesProperty); }
        }

        /// <summary>
        /// Holds the child list that Fetch(rdr) loads with OrderOtherChargeInfoList.GetInfoList for
        /// this line item's ID. After the flat Fetch it is never loaded, and GetProperty returns
        /// the type's default.
        /// </summary>
        private static readonly PropertyInfo<OrderOtherChargeInfoList> OtherChargeInfoListProperty = RegisterProperty<OrderOtherChargeInfoList>(typeof(OrderLineItemInfo), new PropertyInfo<OrderOtherChargeInfoList>("OtherChargeInfoList", "Other Charge List"));

        public OrderOtherChargeInfoList OtherChargeInfoList
        {
            get
            {
                // Every read of this property writes a log entry, including reads made in loops or
                // by data binding.
                Logger.Comment("Child Object OtherChargeInfoList Called");
                return GetProperty(OtherChargeInfoListProperty);
            }
        }

        /// <summary>
        /// Loaded only by Fetch(rdr). The sum that sets TotalReceivedQty reads this list back
        /// through ReadProperty, so that sum has to run after this list is loaded.
        /// </summary>
        private static readonly PropertyInfo<ReceiveLineItemInfoList> ReceiveLineItemInfoListProperty = RegisterProperty<ReceiveLineItemInfoList>(typeof(OrderLineItemInfo), new PropertyInfo<ReceiveLineItemInfoList>("ReceiveLineItemList", "Receive Line Item List"));

        public ReceiveLineItemInfoList ReceiveItemsInfoList
        {
            get
            {
                Logger.Comment("Child Object ReceiveItemsInfoList Called");
                return GetProperty(ReceiveLineItemInfoListProperty);
            }
        }

        /// <summary>
        /// Only Fetch(rdr) loads this value, from the quantity, price, shipping and TaxCost
        /// formula. The flat Fetch leaves it at 0.
        /// </summary>
        private static readonly PropertyInfo<decimal> OrderLineItemTotalProperty = RegisterProperty<decimal>(c => c.OrderLineItemTotal);

        public decimal OrderLineItemTotal
        {
            get { return GetProperty(OrderLineItemTotalProperty); }
        }

        /// <summary>
        /// These five properties expose their PropertyInfo publicly and have private setters that
        /// call LoadProperty. Fetch(rdr) can therefore assign them like ordinary properties, while
        /// outside code still cannot set them.
        /// </summary>
        public static readonly PropertyInfo<int?> DocumentIDProperty = RegisterProperty<int?>(c => c.DocumentID);

        public int? DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            private set { LoadProperty(DocumentIDProperty, value); }
        }

        public static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);

        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            private set { LoadProperty(AssetIDProperty, value); }
        }
        
        public static readonly PropertyInfo<string> EmailListProperty = RegisterProperty<string>(c => c.EmailList);

        public string EmailList
        {
            get { return GetProperty(EmailListProperty); }
            private set { LoadProperty(EmailListProperty, value); }
        }
        
        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);

        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            private set { LoadProperty(AssetNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);

        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
            private set { LoadProperty(OrganizationExProperty, value); }
        }

        #endregion

        #region Authorization Rules

        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the SecurityException guards in both GetInfo
            // overloads always pass.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="OrderLineItemInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="orderLineItemID">The order line item ID.</param>
        /// <param name="OrderID">The order ID optional to provide error when orderLineItemID does not belongs to the OrderID.</param>
        /// <returns>A reference to the fetched <see cref="OrderLineItemInfo"/> object.</returns>
        public static OrderLineItemInfo GetInfo(int orderLineItemID, int? OrderID = null, bool isLegacy = true)
        {
            // A call with only an ID binds to this overload, because the other one requires
            // isChild. Passing CriteriaWithOrder routes DataPortal.Fetch to the DataPortal_Fetch
            // that calls Inventory.OrderLineItemGet and runs the full Fetch, child lists included.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderLineItemInfo"));
                
            return DataPortal.Fetch<OrderLineItemInfo>(new CriteriaWithOrder(orderLineItemID, OrderID, isLegacy));
        }

        public static OrderLineItemInfo GetInfo(int orderLineItemID, bool isChild, bool isLegacy = true)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "OrderLineItemInfo"));

            // The Criteria type sends DataPortal.Fetch to the overload that calls
            // Inventory.OrderLineItemInfoGet and runs the flat Fetch, which loads no child lists.
            // A bool second argument cannot convert to int?, so this overload is chosen whenever
            // isChild is given.
            return DataPortal.Fetch<OrderLineItemInfo>(new Criteria(orderLineItemID, isChild, isLegacy));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// DataPortal creates the instance through this parameterless constructor and then calls
        /// the matching DataPortal_Fetch on it.
        /// </summary>
        private OrderLineItemInfo()
        { /* Require use of factory method */
        }

        /// <summary>
        /// Builds an instance straight from a reader already positioned on a row. It runs the full
        /// Fetch, which issues two more data portal reads for the child lists of that row's line
        /// item.
        /// </summary>
        internal OrderLineItemInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        
        /// <summary>
        /// Same as above but through the flat Fetch: only columns from the current row are copied,
        /// and no further reads happen.
        /// </summary>
        internal OrderLineItemInfo(NullableDataReader rdr, bool isChild)
        {
            Fetch(rdr, isChild);
        }

        #endregion

        #region Data Access

        #region Criteria

        /// <summary>
        /// Criteria
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {
            /// <summary>
            /// The values are held as CSLA properties through ReadProperty and LoadProperty, so
            /// they travel with the serialized criteria to wherever the data portal runs
            /// DataPortal_Fetch.
            /// </summary>
            public static readonly PropertyInfo<int> OrderLineItemIDProperty = RegisterProperty<int>(c => c.OrderLineItemID);
            public int OrderLineItemID
            {
                get { return ReadProperty(OrderLineItemIDProperty); }
                set { LoadProperty(OrderLineItemIDProperty, value); }
            }

            public static readonly PropertyInfo<bool> IsChildProperty = RegisterProperty<bool>(c => c.IsChild);
            public bool IsChild
            {
                get { return ReadProperty(IsChildProperty); }
                set { LoadProperty(IsChildProperty, value); }
            }

            public static readonly PropertyInfo<bool> IsLegacyProperty = RegisterProperty<bool>(c => c.IsLegacy);
            public bool IsLegacy
            {
                get { return ReadProperty(IsLegacyProperty); }
                set { LoadProperty(IsLegacyProperty, value); }
            }

            /// <summary>
            /// Criteria Constructor.
            /// </summary>
            /// <param name="orderLineItemID">The ID of the object being loaded.</param>
            /// <param name="isChild">Indicates whether this is a child record or not.</param>
            public Criteria(int orderLineItemID, bool isChild, bool isLegacy)
            {
                OrderLineItemID = orderLineItemID;
                IsChild = isChild;
                IsLegacy = isLegacy;
            }
        }

        [Serializable]
        private class CriteriaWithOrder : CriteriaBase<CriteriaWithOrder>
        {
            /// <summary>
            /// Unlike Criteria, this type carries an optional order ID and no child flag; its type
            /// alone is what selects the DataPortal_Fetch that reads through
            /// Inventory.OrderLineItemGet.
            /// </summary>
            public static readonly PropertyInfo<int> OrderLineItemIDProperty = RegisterProperty<int>(c => c.OrderLineItemID);
            public int OrderLineItemID
            {
                get { return ReadProperty(OrderLineItemIDProperty); }
                set { LoadProperty(OrderLineItemIDProperty, value); }
            }
            
            public static readonly PropertyInfo<int?> OrderIDProperty = RegisterProperty<int?>(c => c.OrderID);
            public int? OrderID
            {
                get { return ReadProperty(OrderIDProperty); }
                set { LoadProperty(OrderIDProperty, value); }
            }
            
            public static readonly PropertyInfo<bool> IsLegacyProperty = RegisterProperty<bool>(c => c.IsLegacy);
            public bool IsLegacy
            {
                get { return ReadProperty(IsLegacyProperty); }
                set { LoadProperty(IsLegacyProperty, value); }
            }

            /// <summary>
            /// Criteria Constructor.
            /// </summary>
            /// <param name="orderLineItemID">The ID of the object being loaded.</param>
            public CriteriaWithOrder(int orderLineItemID, int? orderID, bool isLegacy)
            {
                OrderLineItemID = orderLineItemID;
                OrderID = orderID;
                IsLegacy = isLegacy;
            }
        }

        /// <summary>
        /// Called when Fetching the object using the Data Portal.
        /// Opens a data connection, creates the command object and calls the DataPortal_Fetch overload.
        /// </summary>
        /// <param name="criteria">A criteria object.</param>
        private void DataPortal_Fetch(CriteriaWithOrder criteria)
        {
            // The context, command and reader are each disposed by their using blocks. The
            // connection is therefore released even when the not-found DataPortalException is
            // thrown from inside them.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd =
                    ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderLineItemGet"))
                {
                    // The line item parameter is added only for IDs above zero. For example,
                    // GetInfo(0, 42) sends @p_OrderID alone, and the row returned depends on how
                    // the stored procedure handles that parameter by itself.
                    if (criteria.OrderLineItemID > 0)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", criteria.OrderLineItemID));
                    }

                    // OrderID is sent on every call, even when it is null.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", criteria.OrderID));

                    // Only the first row is read; any further rows the procedure returns are
                    // ignored.
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // With IsLegacy false and no row, the method returns normally and the
                            // caller gets an object with default values: zero IDs and amounts,
                            // null strings and nullable IDs, unloaded child lists, and
                            // DateTime.MinValue as the stored dates. GetInfo's isLegacy defaults
                            // to true, so the exception is the usual outcome.
                            if (criteria.IsLegacy)
                            {
                                // Legacy code would return nulls to the error page.  Legacy code requires
                                // that if an object isn't found then it throws an exception to direct the 
                                // user to the right place.
                                throw new DataPortalException(ExceptionResources.OrderLineItemGet, this);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Differs from the other overload in three ways: it always sends the line item ID, even
        /// when zero or negative; it never sends an order ID; and it calls
        /// Inventory.OrderLineItemInfoGet, passing IsChild through to the flat Fetch.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderLineItemInfoGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", criteria.OrderLineItemID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr, criteria.IsChild);
                        }
                        else
                        {
                            if (criteria.IsLegacy)
                            {
                                // Legacy code would return nulls to the error page.  Legacy code requires
                                // that if an object isn't found then it throws an exception to direct the 
                                // user to the right place.
                                throw new DataPortalException(ExceptionResources.OrderLineItemGet, this);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads properties from the database, using a NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Expects the reader on a row that has every column named below. The Nullable getters
            // are used for columns that may hold DBNull, and the plain ones for columns read as
            // required values.
            LoadProperty(OrderLineItemIDProperty, rdr.GetInt32("OrderLineItemID"));
            LoadProperty(OrderIDProperty, rdr.GetInt32("OrderID"));
            LoadProperty(ReferenceProperty, rdr.GetInt32("Reference"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(UnitIDProperty, rdr.GetInt32("UnitID"));
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));
            LoadProperty(VendorPartIDProperty, rdr.GetInt32("VendorPartID"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(BinLocationProperty, rdr.GetNullableString("BinLocation"));
            LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            LoadProperty(OrderQtyProperty, rdr.GetDecimal("OrderQty"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(ShippingProperty, rdr.GetDecimal("Shipping"));
            LoadProperty(EffectiveTaxRateProperty, rdr.GetDecimal("EffectiveTaxRate"));
            LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty(DeliveryDateProperty, rdr.GetDateTime("DeliveryDate"));
            LoadProperty(PurchaseOrderAccountIDProperty, rdr.GetNullableInt32("PurchaseOrderAccountID"));
            LoadProperty(CreditCardAccountIDProperty, rdr.GetNullableInt32("CreditCardAccountID"));
            LoadProperty(OrderDateProperty, rdr.GetDateTime("OrderDate"));
            LoadProperty(TaxCodeIDProperty, rdr.GetNullableInt32("TaxCodeID"));
            
            // These go through the private setters, which call LoadProperty, so the effect is the
            // same as the LoadProperty lines above.
            DocumentID = rdr.GetNullableInt32("DocumentID");
            AssetID = rdr.GetNullableInt32("AssetID");
            EmailList = rdr.GetNullableString("EmailList");
            AssetNumber = rdr.GetNullableString("AssetNumber");
            OrganizationEx = rdr.GetNullableString("OrganizationEx");
            
            // Extended price plus shipping plus extended price times TaxCost, rounded to 3 places
            // with Math.Round's default to-even rule at midpoints. For example, 4 × 2.50 = 10.00,
            // plus 1.00 shipping, plus 10.00 × 0.08 = 0.80, gives 11.800. A sum exactly at the
            // midpoint, such as 1.2345, rounds to 1.234.
            decimal orderLineItemTotal = System.Math.Round(ReadProperty(OrderQtyProperty) * ReadProperty(UnitPriceProperty)
                + ReadProperty(ShippingProperty)
                + ReadProperty(OrderQtyProperty) * ReadProperty(UnitPriceProperty) * ReadProperty(TaxCostProperty)
                , 3);

            // The total is derived only here, from values loaded earlier in this method, so the
            // quantity, price, shipping and TaxCost loads must come before it.
            LoadProperty(OrderLineItemTotalProperty, orderLineItemTotal);

            // Both child lists are fetched by the ID loaded at the top of this method, which must
            // already be set for ReadProperty to return it. Each list is its own data portal read,
            // so building many line items this way costs two more reads per item.
            LoadProperty(OtherChargeInfoListProperty,
                         OrderOtherChargeInfoList.GetInfoList(ReadProperty(OrderLineItemIDProperty)));

            LoadProperty(ReceiveLineItemInfoListProperty,
                         ReceiveLineItemInfoList.GetInfoList(ReadProperty(OrderLineItemIDProperty)));

            // Must run after the receive list is loaded. An empty list sums to 0. Receipts of 2,
            // 1.5 and 0.5 give a TotalReceivedQty of 4.
            LoadProperty(TotalReceivedQtyProperty,
                         ReadProperty(ReceiveLineItemInfoListProperty).Sum(
                             receiveLineItemInfo => receiveLineItemInfo.ReceiveQty));
        }

        /// <summary>
        /// Loads properties from the database, using a NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr, bool isChild)
        {
            // Copies a flat row from Inventory.OrderLineItemInfoGet. Unlike Fetch(rdr), it reads
            // ReceiveQty and the two other-charge amounts straight from columns, and it loads no
            // child lists, total or TotalReceivedQty. UnitID, VendorPartID, the account IDs and
            // TaxCodeID are not read in this path and keep their defaults.
            LoadProperty(OrderLineItemIDProperty, rdr.GetInt32("OrderLineItemID"));
            LoadProperty(OrderIDProperty, rdr.GetInt32("OrderID"));
            LoadProperty(ReferenceProperty, rdr.GetInt32("Reference"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            LoadProperty(BinLocationProperty, rdr.GetNullableString("BinLocation"));
            LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
            // DocumentID is the only one of the five privately settable properties loaded here.
            // AssetID, EmailList, AssetNumber and OrganizationEx stay null after this Fetch.
            LoadProperty(DocumentIDProperty, rdr.GetNullableInt32("DocumentID"));
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(OrderQtyProperty, rdr.GetDecimal("OrderQty"));
            LoadProperty(DeliveryDateProperty, rdr.GetDateTime("DeliveryDate"));
            LoadProperty(OrderDateProperty, rdr.GetDateTime("OrderDate"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(ShippingProperty, rdr.GetDecimal("Shipping"));
            LoadProperty(EffectiveTaxRateProperty, rdr.GetDecimal("EffectiveTaxRate"));
            LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            // This is the stored receive quantity column, not a sum over receive records as
            // TotalReceivedQty is in the full Fetch.
            LoadProperty(ReceiveQtyProperty, rdr.GetDecimal("ReceiveQty"));
            LoadProperty(OrderLineItemOtherChargeSubtotalProperty, rdr.GetDecimal("OrderLineItemOtherChargeSubtotal"));
            LoadProperty(OrderLineItemOtherChargeTaxesProperty, rdr.GetDecimal("OrderLineItemOtherChargeTaxes"));
        }
        #endregion

        #region Get Information Async

        /// <summary>
        /// Command that reads the part number, part name, unit measure and storeroom
        /// of an order line item.
        /// </summary>
        [Serializable]
        private class GetStoreroomCommand : CommandBase<GetStoreroomCommand>
        {
            /// <summary>
            /// The command object is serialized to the data portal and back, so the input ID and
            /// the result fields travel with it. The caller reads the results from the returned
            /// instance.
            /// </summary>
            private readonly int _orderLineItemID;

            private string _partNumber;
            public string PartNumber
            {
                get { return _partNumber; }
            }

            private string _partName;
            public string PartName
            {
                get { return _partName; }
            }

            private string _unitMeasure;
            public string UnitMeasure
            {
                get { return _unitMeasure; }
            }

            private string _storeroom;
            public string Storeroom
            {
                get { return _storeroom; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="GetStoreroomCommand"/> class.
            /// </summary>
            public GetStoreroomCommand(int orderLineItemID)
            {
                // Starting every result at String.Empty means that when no row matches,
                // GetStoreroom hands back four empty strings rather than nulls.
                _partNumber = String.Empty;
                _partName = String.Empty;
                _unitMeasure = string.Empty;
                _storeroom = String.Empty;

                _orderLineItemID = orderLineItemID;
            }

            /// <summary>
            /// Method in which we do our work.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                // The same stored procedure as the full fetch, but only four string columns of the
                // first row are kept, with no child list reads.
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderLineItemGet"))
                    {
                        // Only the line item ID is sent. With an ID of 0 or below, the procedure
                        // receives neither this parameter's usual value nor an order ID to narrow
                        // the row.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", _orderLineItemID));
                        using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                // GetString is used for all four columns, so each one is read as a
                                // required value.
                                _partNumber = rdr.GetString("PartNumber");
                                _partName = rdr.GetString("PartName");
                                _unitMeasure = rdr.GetString("UnitMeasure");
                                _storeroom = rdr.GetString("Storeroom");
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Get Information Async

        [Serializable]
        private class GetPOCardIDCommand : CommandBase<GetPOCardIDCommand>
        {
            private readonly int _orderLineItemID;

            /// <summary>
            /// Stays null when the stored procedure returns no row, so GetPOCardID can return null.
            /// </summary>
            private POCardInfo _poCardInfo;
            public POCardInfo POCardInfo
            {
                get { return _poCardInfo; }
            }

            public GetPOCardIDCommand(int orderLineItemID)
            {
                _orderLineItemID = orderLineItemID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderLineItemGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", _orderLineItemID));
                        using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                // Both account IDs are read as nullable and copied together into
                                // one immutable POCardInfo.
                                _poCardInfo = new POCardInfo(
                                    rdr.GetNullableInt32("PurchaseOrderAccountID"),
                                    rdr.GetNullableInt32("CreditCardAccountID"));
                            }
                        }
                    }
                }
            }
        }

        [Serializable]
        public class POCardInfo
        {
            /// <summary>
            /// Both fields are set once in the constructor and exposed read-only. Either, both or
            /// neither account ID may be null, exactly as the row held them.
            /// </summary>
            private readonly int? _purchaseOrderAccountID;
            public int? PurchaseOrderAccountID { get { return _purchaseOrderAccountID; } }

            private readonly int? _creditCardAccountID;
            public int? CreditCardAccountID { get { return _creditCardAccountID; } }
            public POCardInfo(int? purchaseOrderAccountID, int? creditCardAccountID)
            {
                _purchaseOrderAccountID = purchaseOrderAccountID;
                _creditCardAccountID = creditCardAccountID;
            }
        }
        #endregion
        #region Get Information Sync

        [Serializable]
        private class GetUnitIDCommand : CommandBase<GetUnitIDCommand>
        {
            private readonly int _orderLineItemID;

            private int _unitID;
            public int UnitID { get { return _unitID; } }


            public GetUnitIDCommand(int orderLineItemID)
            {
                _orderLineItemID = orderLineItemID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderLineItemUnitIDGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", _orderLineItemID));
                        // ExecuteScalar returns the first column of the first row, or null when
                        // there are no rows. In that case _unitID keeps its default of 0.
                        object result = cmd.ExecuteScalar();
                        if (result != null)
                        {
                            _unitID = Convert.ToInt32(result);
                        }
                    }
                }
            }
        }
        #endregion

        #region Get Last Received OrderLineItemID

        [Serializable]
        private class GetLastReceivedOrderLineItemIDCommand : CommandBase<GetLastReceivedOrderLineItemIDCommand>
        {
            private readonly int _partID;

            private int _orderLineItemID;
            public int OrderLineItemID { get { return _orderLineItemID; } }


            public GetLastReceivedOrderLineItemIDCommand(int partID)
            {
                _partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.LastReceivedOrderLineItemIDGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", _partID));
                        // As with the unit ID, no result leaves _orderLineItemID at 0. The part's
                        // "last received" line item is whatever
                        // Inventory.LastReceivedOrderLineItemIDGet returns first.
                        object result = cmd.ExecuteScalar();
                        if (result != null)
                        {
                            _orderLineItemID = Convert.ToInt32(result);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs GetStoreroomCommand once, returns the storeroom, and writes part number, part name
        /// and unit measure through the ref parameters. The incoming ref values are always
        /// overwritten, with empty strings when no row matched.
        /// </summary>
        public static string GetStoreroom(int orderLineItemID, ref string partNumber, ref string partName, ref string unitMeasure)
        {
            GetStoreroomCommand command = DataPortal.Execute(new GetStoreroomCommand(orderLineItemID));
            partNumber = command.PartNumber;
            partName = command.PartName;
            unitMeasure = command.UnitMeasure;
            return command.Storeroom;
        }
        #endregion

        #region POCardInfo
        public static POCardInfo GetPOCardID(int orderLineItemID)
        {
            // Returns the command's POCardInfo, which is null when no line item row is found.
            return DataPortal.Execute(new GetPOCardIDCommand(orderLineItemID)).POCardInfo;
        }
        #endregion

        #region GetUnitID
        public static int GetUnitID(int orderLineItemID)
        {
            // Returns 0 when the stored procedure yields no value, so a caller cannot tell a
            // missing line item from a stored unit ID of 0.
            return DataPortal.Execute(new GetUnitIDCommand(orderLineItemID)).UnitID;
        }
        #endregion

        #region GetLastReceivedOrderLineItemID
        public static int GetLastReceivedOrderLineItemID(int partID)
        {
            // Returns 0 when no last received line item is found for the part.
            return DataPortal.Execute(new GetLastReceivedOrderLineItemIDCommand(partID)).OrderLineItemID;
        }
        #endregion

        #endregion
    }
}
