/*
 * Order is a CSLA editable business object for one inventory part order and its line items. It
 * loads a row from the Inventory.OrderGet stored procedure and writes changes through OrderInsert,
 * OrderUpdate and OrderDelete, each inside a transaction scope. Fetch stamps a CRC32 checksum over
 * the loaded fields. Before an update or delete, CheckConcurrency reloads the stored order and
 * compares checksums, and after a write the checksum is taken again from the stored row. Line
 * items are saved as a child list after the order row on insert and before it on update. The
 * delivery status is recomputed from ordered and received quantities just before the update row is
 * written.
 */
using Csla;
using FASTER.Application.Common;
using System;
using System.Security;
using System.Collections.Generic;
using System.Linq;
using Csla.Rules;
using System.Data;
using System.Data.Common;
using Csla.Rules.CommonRules;
using FASTER.Business.Vendor;
using System.Text;

namespace FASTER.Business.Part
{
    /// <summary>
    /// Serializable so the CSLA data portal can copy the object between client and server.
    /// </summary>
    [Serializable()]
    public class Order : BusinessBase<Order>
    {
        #region Variable and Control Fields

        /// <summary>
        /// Each registration backs one managed field. GetProperty and SetProperty go through
        /// authorization and rules. ReadProperty and LoadProperty, used in the data access code,
        /// skip rules and do not mark the object dirty.
        /// </summary>
        private static PropertyInfo<int> OrderIDProperty = RegisterProperty<int>(typeof(Order), new PropertyInfo<int>("OrderID", "Order ID"));
        private static PropertyInfo<int> LastReferenceProperty = RegisterProperty<int>(typeof(Order), new PropertyInfo<int>("LastReference", "Name"));
        private static PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof(Order), new PropertyInfo<int?>("PurchaseOrderID", "Purchase Order ID"));
        private static PropertyInfo<int?> CreditCardIDProperty = RegisterProperty<int?>(typeof(Order), new PropertyInfo<int?>("CreditCardID", "Credit Card ID"));
        private static PropertyInfo<int> OrderReceiveStatusIDProperty = RegisterProperty<int>(typeof(Order), new PropertyInfo<int>("OrderReceiveStatusID", "Order Receive Status ID"));
        private static PropertyInfo<string> OrderReceiveStatusProperty = RegisterProperty<string>(typeof(Order), new PropertyInfo<string>("OrderReceiveStatus", "Order Receive Status"));
        private static PropertyInfo<int> OrderDeliveryStatusIDProperty = RegisterProperty<int>(typeof(Order), new PropertyInfo<int>("OrderDeliveryStatusID", "Order Delivery Status ID"));
        private static PropertyInfo<string> OrderDeliveryStatusProperty = RegisterProperty<string>(typeof(Order), new PropertyInfo<string>("OrderDeliveryStatus", "Order Delivery Status"));
        private static PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(Order), new PropertyInfo<int>("VendorID", "Vendor ID"));
        private static PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(Order), new PropertyInfo<string>("VendorName", "Vendor Name"));
        private static PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(Order), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        private static PropertyInfo<string> VendorAddressProperty = RegisterProperty<string>(typeof(Order), new PropertyInfo<string>("VendorAddress", "Vendor Address"));
        private static PropertyInfo<string> VendorPhoneProperty = RegisterProperty<string>(typeof(Order), new PropertyInfo<string>("VendorPhone", "Vendor Phone"));
        private static PropertyInfo<int?> TaxCodeIDProperty = RegisterProperty<int?>(typeof(Order), new PropertyInfo<int?>("TaxCodeID", "Tax Code ID"));
        private static PropertyInfo<string> TaxCodeProperty = RegisterProperty<string>(typeof(Order), new PropertyInfo<string>("TaxCode", "Tax Code"));
        private static PropertyInfo<string> TaxCodeDescProperty = RegisterProperty<string>(typeof(Order), new PropertyInfo<string>("TaxCodeDesc", "Tax Code Descripton"));
        private static PropertyInfo<int> ShippingLocationIDProperty = RegisterProperty<int>(typeof(Order), new PropertyInfo<int>("ShippingLocationID", "Shipping Location ID"));
        private static PropertyInfo<string> ShippingLocationNameProperty = RegisterProperty<string>(typeof(Order), new PropertyInfo<string>("ShippingLocationName", "Shipping Location Name"));
        private static PropertyInfo<DateTime> OrderDateProperty = RegisterProperty<DateTime>(typeof(Order), new PropertyInfo<DateTime>("OrderDate", "Order Date"));
        private static PropertyInfo<DateTime> DeliveryDateProperty = RegisterProperty<DateTime>(typeof(Order), new PropertyInfo<DateTime>("DeliveryDate", "Delivery Date"));
        private static PropertyInfo<int> OrderedByUserIDProperty = RegisterProperty<int>(typeof(Order), new PropertyInfo<int>("OrderedByUserID", "Ordered By User ID"));
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(Order), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(Order), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static PropertyInfo<int> CurrentOrderLineItemIDProperty = RegisterProperty<int>(typeof(Order), new PropertyInfo<int>("CurrentOrderLineItemID", "Current Order Line Item ID"));
        [NotUndoable]
        private static PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(Order), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        private static PropertyInfo<OrderLineItemList> OrderLineItemListProperty = RegisterProperty<OrderLineItemList>(typeof(Order), new PropertyInfo<OrderLineItemList>("OrderDetailList", "Order Detail List"));
        private static PropertyInfo<VendorPurchaseOrder> NewVendorPurchaseOrderProperty = RegisterProperty<VendorPurchaseOrder>(typeof(Order), new PropertyInfo<VendorPurchaseOrder>("NewVendorPurchaseOrder", "New Vendor Purchase Order"));
        private static PropertyInfo<int?> PurchaseOrderAccountIDProperty = RegisterProperty<int?>(typeof(Order), new PropertyInfo<int?>("PurchaseOrderAccountID", "Purchase Order Account ID"));
        private static PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(typeof(Order), new PropertyInfo<int?>("CreditCardAccountID", "Credit Card Account ID"));
        private static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        

        #endregion

        #region Properties

        public int OrderID
        {
            get { return GetProperty<int>(OrderIDProperty); }
        }

        /// <summary>
        /// New orders start at 0 in DataPortal_Create. Fetched orders take the stored value.
        /// </summary>
        public int LastReference
        {
            get { return GetProperty<int>(LastReferenceProperty); }
            set { SetProperty<int>(LastReferenceProperty, value); }
        }

        /// <summary>
        /// Purchase order and credit card payment are kept mutually exclusive. For example, setting
        /// PurchaseOrderID to 5 while CreditCardID is 3 leaves CreditCardID null. Setting
        /// PurchaseOrderID to null leaves CreditCardID untouched.
        /// </summary>
        public int? PurchaseOrderID
        {
            get { return GetProperty<int?>(PurchaseOrderIDProperty); }
            set 
            {
                SetProperty<int?>(PurchaseOrderIDProperty, value);
                if (value != null)
                {
                    SetProperty<int?>(CreditCardIDProperty, null);
                }
            }
        }

        /// <summary>
        /// Mirror of PurchaseOrderID. A non-null card clears the purchase order, and null clears
        /// nothing.
        /// </summary>
        public int? CreditCardID
        {
            get { return GetProperty<int?>(CreditCardIDProperty); }
            set 
            { 
                SetProperty<int?>(CreditCardIDProperty, value);
                if (value != null)
                {
                    SetProperty<int?>(PurchaseOrderIDProperty, null);
                }
            }

        }

        /// <summary>
        /// The matching status text is loaded only by Fetch, so after this ID changes the text
        /// keeps its old value until the order is reloaded.
        /// </summary>
        public int OrderReceiveStatusID
        {
            get { return GetProperty<int>(OrderReceiveStatusIDProperty); }
            set { SetProperty<int>(OrderReceiveStatusIDProperty, value); }
        }

        public string OrderReceiveStatus
        {
            get { return GetProperty<string>(OrderReceiveStatusProperty); }
        }

        /// <summary>
        /// Whatever is set here is overwritten by UpdateOrderDeliveryStatus during
        /// DataPortal_Update, before the row is written.
        /// </summary>
        public int OrderDeliveryStatusID
        {
            get { return GetProperty<int>(OrderDeliveryStatusIDProperty); }
            set { SetProperty<int>(OrderDeliveryStatusIDProperty, value); }
        }

        public string OrderDeliveryStatus
        {
            get { return GetProperty<string>(OrderDeliveryStatusProperty); }
        }

		public int VendorID
        {
            get { return GetProperty<int>(VendorIDProperty); }
            set { SetProperty<int>(VendorIDProperty, value); }
        }

        /// <summary>
        /// The vendor name, code, address and phone come only from the order row in Fetch. Changing
        /// VendorID does not refresh them until the order is fetched again.
        /// </summary>
        public string VendorName
        {
            get { return GetProperty<string>(VendorNameProperty); }
        }

        public string VendorCode
        {
            get { return GetProperty<string>(VendorCodeProperty); }
        }

        public string VendorAddress
        {
            get { return GetProperty<string>(VendorAddressProperty); }
        }

        public string VendorPhone
        {
            get { return GetProperty<string>(VendorPhoneProperty); }
        }

        /// <summary>
        /// Nullable. The MinValue rule in the WebApi rule set only limits a value that is present.
        /// </summary>
        public int? TaxCodeID
        {
            get { return GetProperty<int?>(TaxCodeIDProperty); }
            set { SetProperty<int?>(TaxCodeIDProperty,value); }
        }

        public string TaxCode
        {
            get { return GetProperty<string>(TaxCodeProperty); }
        }

        public string TaxCodeDesc
        {
            get { return GetProperty<string>(TaxCodeDescProperty); }
        }

        public int ShippingLocationID
        {
            get { return GetProperty<int>(ShippingLocationIDProperty); }
            set { SetProperty<int>(ShippingLocationIDProperty, value); }
        }

        public string ShippingLocationName
        {
            get { return GetProperty<string>(ShippingLocationNameProperty); }
        }

		/// <summary>
		/// Stored in UTC. The getter converts to local time and the setter converts back, so
		/// SetValues reads the field directly to send the UTC value.
		/// </summary>
		public DateTime OrderDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(OrderDateProperty)); }
            set { SetProperty<DateTime>(OrderDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Same UTC storage and local-time conversion as OrderDate.
        /// </summary>
        public DateTime DeliveryDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(DeliveryDateProperty)); }
            set { SetProperty<DateTime>(DeliveryDateProperty, Function.ToUtc(value)); }
        }

        public int OrderedByUserID
        {
            get { return GetProperty<int>(OrderedByUserIDProperty); }
            set { SetProperty<int>(OrderedByUserIDProperty, value); }
        }

        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
            set { SetProperty<int>(CreatedUserIDProperty, value); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
            set { SetProperty<int>(ModifiedUserIDProperty, value); }
        }

        public int CurrentOrderLineItemID
        {
            get { return GetProperty<int>(CurrentOrderLineItemIDProperty); }
            set { SetProperty<int>(CurrentOrderLineItemIDProperty, value); }
        }

        /// <summary>
        /// Read-only. It is loaded only by Fetch, after insert or update, and compared in
        /// CheckConcurrency.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty<UInt32>(Crc32Property); }
        }
        
        /// <summary>
        /// New orders hold an empty list from DataPortal_Create. Fetched orders hold the list read
        /// for their OrderID. Edits to it are saved with the order through UpdateChildren.
        /// </summary>
        public OrderLineItemList OrderLineItemList
        {
            get { return GetProperty<OrderLineItemList>(OrderLineItemListProperty); }
        }

        /// <summary>
        /// When this is set on a new order, DataPortal_Insert inserts it first and copies its
        /// purchase order ID and account onto the order and its lines.
        /// </summary>
        public VendorPurchaseOrder NewVendorPurchaseOrder
        {
            get { return GetProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty); }
            set { SetProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty, value); }
        }

        /// <summary>
        /// Same mutual exclusion as the payment IDs: a non-null purchase order account clears the
        /// credit card account.
        /// </summary>
        public int? PurchaseOrderAccountID
        {
            get { return GetProperty<int?>(PurchaseOrderAccountIDProperty); }
            set
            {
                SetProperty<int?>(PurchaseOrderAccountIDProperty, value);
                if (value != null)
                {
                    SetProperty<int?>(CreditCardAccountIDProperty, null);
                }
            }
        }

        /// <summary>
        /// A non-null credit card account clears the purchase order account, and null clears
        /// nothing.
        /// </summary>
        public int? CreditCardAccountID
        {
            get { return GetProperty<int?>(CreditCardAccountIDProperty); }
            set
            {
                SetProperty<int?>(CreditCardAccountIDProperty, value);
                if (value != null)
                {
                    SetProperty<int?>(PurchaseOrderAccountIDProperty, null);
                }
            }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
            set { SetProperty<DateTime>(ModifiedDateProperty, Function.ToUtc(value)); }
        }

        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
            set { SetProperty<DateTime>(CreatedDateProperty, Function.ToUtc(value)); }
        }

        #endregion

        #region Business Rules
        /// <summary>
        /// The rules are registered under the WebApi rule set and the rule set is then switched
        /// back to Default. They run only when an instance's RuleSet is WebApi, through
        /// CheckBusinessRules or Save(ruleSet).
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.RuleSet = "WebApi";
            // Under WebApi, PurchaseOrderID must be non-null and at least 1, otherwise the rule
            // gives the purchase-order-not-found message.
            BusinessRules.AddRule(new Required(PurchaseOrderIDProperty));
            BusinessRules.AddRule(new MinValue<int>(PurchaseOrderIDProperty, 1, StringResources.PurchaseOrderNumberNotExistForVendor));
            BusinessRules.AddRule(new Required(VendorIDProperty));
            BusinessRules.AddRule(new MinValue<int>(VendorIDProperty, 1, StringResources.VendorIsObsolete));
            BusinessRules.AddRule(new Required(ShippingLocationIDProperty));
            BusinessRules.AddRule(new MinValue<int>(ShippingLocationIDProperty, 1, StringResources.ShippingLocationNotExist));
            // TaxCodeID may be 0 or more. No Required rule applies to it.
            BusinessRules.AddRule(new MinValue<int>(TaxCodeIDProperty, 0, StringResources.TaxCodeNotExist));
            // Receives the shipping location, vendor and tax code properties plus the Order
            // taxable type as its inputs.
            BusinessRules.AddRule(new TaxCodeIDIsValid(ShippingLocationIDProperty, VendorIDProperty, TaxCodeIDProperty, (int)GlobalCommonLib.TaxableType.Order));
            BusinessRules.AddRule(new Required(OrderDateProperty));
            BusinessRules.AddRule(new Required(DeliveryDateProperty));
            BusinessRules.RuleSet = "Default";

        }

        /// <summary>
        /// Only switches the active rule set and runs no rules. Call CheckAllRules afterwards, or
        /// use Save(ruleSet), to evaluate them.
        /// </summary>
        public void CheckBusinessRules(string ruleSetValue)
        {
            BusinessRules.RuleSet = ruleSetValue;
        }

        /// <summary>
        /// Runs every rule registered for the currently active rule set.
        /// </summary>
        public void CheckAllRules()
        {
            BusinessRules.CheckRules();
        }

        #endregion

        #region Authorization Rules

        private static void AddObjectAuthorizationRules()
        {
            
        }

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Runs DataPortal_Create, which is marked RunLocal, and returns a new order holding an
        /// empty line item list.
        /// </summary>
        public static Order NewOrder()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Order"));

            return DataPortal.Create<Order>();
        }

        /// <summary>
        /// Runs the private DataPortal_Create(rdr), so the order comes back marked old and filled
        /// from the reader's current row.
        /// </summary>
        public static Order NewOrder(NullableDataReader rdr)
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Order"));

            return DataPortal.Create<Order>(new object[] { rdr });
        }

        /// <summary>
        /// With isLegacy true, the default, a missing row throws. With false it returns an order
        /// left at default values, with OrderID 0.
        /// </summary>
        public static Order GetOrder(int orderID, bool isLegacy = true)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Order"));

            return DataPortal.Fetch<Order>(new DoubleCriteria<int,bool>(orderID, isLegacy));
        }

        /// <summary>
        /// Deletes immediately through DataPortal_Delete(int). That instance has no line item list
        /// yet, so it fetches the order first and checks concurrency against a fresh checksum.
        /// </summary>
        public static void DeleteOrder(int orderID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Order"));

            DataPortal.Delete<Order>(orderID);
        }

        /// <summary>
        /// Private so instances come only from the factories, the data portal or the internal
        /// reader constructor.
        /// </summary>
        private Order() { }

        /// <summary>
        /// Builds an order from a reader already positioned on a row. MarkOld makes a later save an
        /// update, not an insert. GetStored uses this constructor to rebuild the stored copy.
        /// </summary>
        internal Order(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }


        /// <summary>
        /// The guards form an else-if chain. A save that passes the delete and add checks is still
        /// checked against CanEditObject, including saves of new or deleted objects.
        /// </summary>
        public Order Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Order"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Order"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Order"));

            return base.Save();
        }


        /// <summary>
        /// The chosen rule set stays active on the instance after the call, so later CheckAllRules
        /// calls use it too.
        /// </summary>
        public Order Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();

            return Save();
        }

        /// <summary>
        /// Runs the command through the data portal and returns only its found flag.
        /// </summary>
        public static bool OrderIsExists(int orderID)
        {
            return DataPortal.Execute<OrderIsExistsCommand>(new OrderIsExistsCommand(orderID)).IsExist;
        }


        [Serializable()]
        private class OrderIsExistsCommand : CommandBase<OrderIsExistsCommand>
        {
            private int _orderID;
            private bool _isExist = false;

            public bool IsExist
            {
                get { return _isExist; }
            }

            public OrderIsExistsCommand(int orderID)
            {
                _isExist = false;
                _orderID = orderID;
            }

            /// <summary>
            /// ExecuteScalar returns the first column of the first row, or null when the procedure
            /// returns no rows, which gives false.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager CCGconnection = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = CCGconnection.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
                    {
                        cmd.Parameters.Add(CCGconnection.CreateParameter("@p_OrderID", _orderID));
                        _isExist = !object.Equals(cmd.ExecuteScalar(), null) ? true : false;
                    }
                }
            }
        }

        /// <summary>
        /// Cancels an order only when nothing on it has been received yet.
        /// </summary>
        [Serializable()]
        private class CancelOrderCommand : CommandBase<CancelOrderCommand>
        {
            private readonly int orderNumber;

            public CancelOrderCommand(int orderNumber)
            {
                this.orderNumber = orderNumber;
            }

            protected override void DataPortal_Execute()
            {
                // Total received quantity across every receive line of every order line. For
                // example, lines with receipts of 0 and 2 give 2, and the cancel is refused.
                decimal sumReceiveQty = 0;
                // Uses the default isLegacy of true, so a missing order throws before anything is
                // summed.
                Order order = Order.GetOrder(orderNumber);

                foreach (OrderLineItem orderLineItem in order.OrderLineItemList)
                {
                    foreach (ReceiveLineItem receiveLineItem in orderLineItem.ReceiveLineItemList)
                    {
                        sumReceiveQty = sumReceiveQty + receiveLineItem.ReceiveQty;
                    }
                }
                if (sumReceiveQty == 0)
                {
                    // Delete only marks the object. Save then runs DataPortal_DeleteSelf,
                    // including its concurrency check, inside a transaction.
                    order.Delete();
                    order.Save();
                }
                else
                    throw new DataPortalException(ExceptionResources.PartOrderCancel, this);
            }
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client, with no server round trip.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty<int>(LastReferenceProperty, 0);
            LoadProperty<OrderLineItemList>(OrderLineItemListProperty, OrderLineItemList.NewOrderLineItemList());
            base.DataPortal_Create();
        }

        /// <summary>
        /// Child_Create initializes the new object. MarkOld then makes it behave as an existing row
        /// before Fetch loads the values.
        /// </summary>
        private void DataPortal_Create(NullableDataReader rdr)
        {
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Value1 is the order ID and Value2 is the isLegacy flag from GetOrder.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<int,bool> criteria)
        {
            using (ZennotiaConnectionManager CCGconnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = CCGconnection.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
                {
                    cmd.Parameters.Add(CCGconnection.CreateParameter("@p_OrderID", criteria.Value1));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. When there is no row and Value2 is false,
                        // the object stays at its default values.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                        {
                            if (criteria.Value2)
                                throw new DataPortalException(ExceptionResources.PartOrderGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            // Kept in a local so the line item list below is fetched for this same ID.
            int orderID = rdr.GetInt32("OrderID");
            LoadProperty<int>(OrderIDProperty, orderID);
            LoadProperty<int>(LastReferenceProperty, rdr.GetInt32("LastReference"));
            LoadProperty<int?>(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty<int?>(CreditCardIDProperty, rdr.GetNullableInt32("CreditCardID"));
            LoadProperty<int>(OrderReceiveStatusIDProperty, rdr.GetInt32("OrderReceiveStatusID"));
            LoadProperty<string>(OrderReceiveStatusProperty, rdr.GetString("OrderReceiveStatus"));
            LoadProperty<int>(OrderDeliveryStatusIDProperty, rdr.GetInt32("OrderDeliveryStatusID"));
            LoadProperty<string>(OrderDeliveryStatusProperty, rdr.GetString("OrderDeliveryStatus"));
            LoadProperty<int>(VendorIDProperty, rdr.GetInt32("VendorID"));
            LoadProperty<string>(VendorNameProperty, rdr.GetString("VendorName"));
            LoadProperty<string>(VendorCodeProperty, rdr.GetString("VendorCode"));
            LoadProperty<string>(VendorAddressProperty, rdr.GetNullableString("VendorAddress"));
            LoadProperty<string>(VendorPhoneProperty, rdr.GetNullableString("VendorPhone"));
            LoadProperty<int?>(TaxCodeIDProperty, rdr.GetNullableInt32("TaxCodeID"));
            LoadProperty<string>(TaxCodeProperty, rdr.GetNullableString("TaxCode"));
            LoadProperty<string>(TaxCodeDescProperty, rdr.GetNullableString("TaxCodeDesc"));
            LoadProperty<int>(ShippingLocationIDProperty, rdr.GetInt32("ShippingLocationID"));
            LoadProperty<string>(ShippingLocationNameProperty, rdr.GetString("ShippingLocationName"));
            LoadProperty<DateTime>(OrderDateProperty, rdr.GetDateTime("OrderDate"));
            LoadProperty<DateTime>(DeliveryDateProperty, rdr.GetDateTime("DeliveryDate"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<int>(OrderedByUserIDProperty, rdr.GetInt32("OrderedByUserID"));
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            // The line items are loaded before the checksum is taken, so the checksum sees the
            // full field set, including the child list.
            LoadProperty<OrderLineItemList>(OrderLineItemListProperty, OrderLineItemList.GetOrderLineItemList(orderID));
            // This checksum is the value CheckConcurrency later compares with a freshly rebuilt
            // stored copy.
            LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
            Logger.Bug("Fetch Crc32: {0}", ReadProperty(Crc32Property));
        }

        /// <summary>
        /// The transaction scope makes the vendor purchase order insert, the order row and the
        /// child line items commit or roll back together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Both user IDs are taken from the current user on insert. The values set on the
            // object are replaced.
            LoadProperty<int>(CreatedUserIDProperty, FASTER.Application.Common.Function.GetCurrentUserID());
            LoadProperty<int>(ModifiedUserIDProperty, FASTER.Application.Common.Function.GetCurrentUserID());
            using (ZennotiaConnectionManager CCGconnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = CCGconnection.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderInsert"))
                {
                    // A new vendor purchase order has to exist before the order row, because its
                    // generated ID is written into PurchaseOrderID.
                    if (ReadProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty) != null)
                    {
                        ReadProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty).Insert();
                        LoadProperty<int?>(PurchaseOrderIDProperty, NewVendorPurchaseOrder.PurchaseOrderID);
                        LoadProperty<int?>(PurchaseOrderAccountIDProperty, NewVendorPurchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID);
                        // Both card fields are cleared so the order is paid only through the new
                        // purchase order.
                        LoadProperty<int?>(CreditCardIDProperty, null);
                        LoadProperty<int?>(CreditCardAccountIDProperty, null);
                        // Each existing line takes the new purchase order account and a null
                        // credit card account, matching the order.
                        if (ReadProperty<OrderLineItemList>(OrderLineItemListProperty) != null)
                        {
                            foreach (OrderLineItem orderLine in ReadProperty<OrderLineItemList>(OrderLineItemListProperty))
                            {
                                orderLine.PurchaseOrderAccountID = ReadProperty<int?>(PurchaseOrderAccountIDProperty);
                                orderLine.CreditCardAccountID = ReadProperty<int?>(CreditCardAccountIDProperty);
                            }
                        }
                    }
                    // SetValues also adds the @p_ModifiedDate output parameter that is read back
                    // below.
                    SetValues(CCGconnection, cmd);

                    cmd.Parameters.Add(CCGconnection.CreateOutParameter("@p_OrderID", DbType.Int32));
                    cmd.Parameters.Add( CCGconnection.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                    cmd.Parameters.Add(CCGconnection.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartOrderNew, this);

                    // The generated ID is loaded before UpdateChildren, so the child line items
                    // are saved against the new order.
                    LoadProperty<int>(OrderIDProperty, (int)cmd.Parameters["@p_OrderID"].Value);
                    LoadProperty<DateTime>(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // Children are saved after the order row exists, with this order passed as
                    // their parent.
                    UpdateChildren();
                    // The checksum comes from the stored row, as in DataPortal_Update, so a later
                    // save of this instance passes CheckConcurrency.
                    LoadProperty<UInt32>(Crc32Property, GetStoredChecksum());
                    Logger.Bug("Update Crc32: {0}", ReadProperty(Crc32Property));

                }
            }
        }
         
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Property checks are bypassed for the whole update, so property getters used here
            // skip authorization.
            using (BypassPropertyChecks)
            {
                LoadProperty<int>(ModifiedUserIDProperty, FASTER.Application.Common.Function.GetCurrentUserID());
                using (ZennotiaConnectionManager CCGconnection = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Runs before any write. It throws if the order was deleted or its stored
                    // checksum differs from the one loaded into this instance.
                    CheckConcurrency(OrderID);
                    CheckUpdate();
                    // Children are saved first so UpdateOrderDeliveryStatus reads their current
                    // quantities. That status is then picked up by SetValues for the order row.
                    UpdateChildren();
                    UpdateOrderDeliveryStatus();

                    using (CommandWrapper cmd = CCGconnection.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderUpdate"))
                    {
                        SetValues(CCGconnection, cmd);
                        // The update procedure takes the same parameters as insert, plus the order
                        // ID.
                        cmd.Parameters.Add(CCGconnection.CreateParameter("@p_OrderID", OrderID));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartOrderUpdate, this);
                        LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        // The checksum is taken again after the save, from the stored order as the
                        // concurrency check reads it, so this instance can be saved again without
                        // failing its own concurrency check.
                        LoadProperty<UInt32>(Crc32Property, GetStoredChecksum());
                        Logger.Bug("Update Crc32: {0}", Crc32);
                    }
                }
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_LastReference", LastReference));
                // Nullable payment and tax IDs are passed as they are, so null is sent when unset.
                cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", PurchaseOrderID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", CreditCardID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_OrderReceiveStatusID", OrderReceiveStatusID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_OrderDeliveryStatusID", OrderDeliveryStatusID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", VendorID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCodeID", TaxCodeID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingLocationID", ShippingLocationID));
                // Both dates are read raw, bypassing the local-time getters, so the stored UTC
                // values are sent.
                cmd.Parameters.Add(ctx.CreateParameter("@p_OrderDate", ReadProperty<DateTime>(OrderDateProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_DeliveryDate", ReadProperty<DateTime>(DeliveryDateProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_OrderedByUserID", OrderedByUserID));
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            }
        }

        /// <summary>
        /// Called by Save on an object marked deleted. It delegates to the ID-based delete with the
        /// current OrderID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Bug("Order DataPortal_DeleteSelf()");
            DataPortal_Delete(GetProperty<int>(OrderIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager CCGconnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A null list means the object was never fetched, as with DeleteOrder. Fetching
                // with isLegacy true loads the checksum, and throws if the row is missing.
                if (ReadProperty<OrderLineItemList>(OrderLineItemListProperty) == null)
                    DataPortal_Fetch(new DoubleCriteria<int, bool>(criteria, true));
                // The concurrency check runs before the children are removed, so a changed or
                // missing order aborts the delete with nothing written.
                CheckConcurrency(criteria);
                // Line items are deleted before the order row, inside the same transaction.
                DeleteChildren();

                using (CommandWrapper cmd = CCGconnection.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderDelete"))
                {
                    cmd.Parameters.Add(CCGconnection.CreateParameter("@p_OrderID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.PartOrderDelete, this);
                }
            }
        }

        /// <summary>
        /// CSLA saves each new, changed or removed child in the list, passing this order as the
        /// parent.
        /// </summary>
        private void UpdateChildren()
        {
            DataPortal.UpdateChild(ReadProperty<OrderLineItemList>(OrderLineItemListProperty), this);
        }

        /// <summary>
        /// Clearing a CSLA list moves existing children to its deleted list. The following child
        /// update then deletes them from storage.
        /// </summary>
        private void DeleteChildren()
        {
            ReadProperty<OrderLineItemList>(OrderLineItemListProperty).Clear();
            UpdateChildren();
        }

        private void CheckUpdate()
        {
        }

        /// <summary>
        /// The checksum of the stored order and its line items, built as CheckConcurrency builds
        /// it, so names, dates and line item values filled in by the database are covered.
        /// </summary>
        private UInt32 GetStoredChecksum()
        {
            // If the row is gone, the current checksum is kept, so the instance is left unchanged.
            Order stored = GetStored(ReadProperty<int>(OrderIDProperty));
            return Object.Equals(stored, null) ? ReadProperty<UInt32>(Crc32Property) : stored.Crc32;
        }

        /// <summary>
        /// The stored order with its line items, or null when there is no row for the ID.
        /// </summary>
        private Order GetStored(int orderID)
        {
            // The rebuild uses the internal reader constructor, so the stored copy goes through
            // the same Fetch and checksum as this instance.
            using (ZennotiaConnectionManager CCGconnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = CCGconnection.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderGet"))
                {
                    cmd.Parameters.Add(CCGconnection.CreateParameter("@p_OrderID", orderID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            return new Order(rdr);
                    }
                }
            }
            return null;
        }
        
        private void CheckExists(Boolean exists, DbConnection conn, int orderID)
        {
            bool ResultExists = false;

            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "Inventory.OrderGet";
                cmd.Parameters.Add(Database.InputValue(cmd, "@p_OrderID", orderID));
                ResultExists = !Object.Equals(cmd.ExecuteScalar(), null) ? true : false;
            }

            if (ResultExists != exists)
                throw new DataPortalException(ResultExists ? StringResources.EntityExist : string.Format(StringResources.EntityNotExist, "Order"), this);
        }

        private void CheckPurchaseOrderExists(Boolean exists, DbConnection conn, int purchaseOrderID)
        {
            bool ResultExists = false;

            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "Vendor.VendorPurchaseOrderGet";
                cmd.Parameters.Add(Database.InputValue(cmd, "@p_PurchaseOrderID", purchaseOrderID));
                ResultExists = !Object.Equals(cmd.ExecuteScalar(), null) ? true : false;
            }

            if (ResultExists != exists)
                throw new DataPortalException(ResultExists ? StringResources.EntityExist : string.Format(StringResources.EntityNotExist, "Purchase Order"), this);
        }

        /// <summary>
        /// Both missing and mismatched orders throw, with different messages.
        /// </summary>
        private void CheckConcurrency(int orderID)
        {
            Order temp = GetStored(orderID);

            if (Object.Equals(temp, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "PartOrder"), this);

            Logger.Bug("temp: {0} {1} {2}",temp,temp.OrderID,temp.Crc32);
            Logger.Bug("this: {0} {1} {2}", this, OrderID, Crc32);
            // Any difference between the stored row and what this instance loaded, including
            // changes made elsewhere after the fetch, changes the stored checksum and stops the
            // save.
            if (!ReadProperty<UInt32>(Crc32Property).Equals(temp.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "PartOrder"), this);
        }


        #endregion

        #region Child Object Functionality

        /// <summary>
        /// Builds a new line item and appends it to the list. It is written only when the order is
        /// saved.
        /// </summary>
        public void AddOrderLineItem(int partID, int unitID, int vendorPartID, string comment, string storeroom, decimal orderQty, decimal unitPrice, decimal shipping, decimal effectiveTaxRate, decimal taxCost, DateTime deliveryDate, string vendorPartNumber)
        {
            OrderLineItem orderLineItem = OrderLineItem.NewOrderLineItem();
            orderLineItem.PartID = partID;
            orderLineItem.UnitID = unitID;
            orderLineItem.VendorPartID = vendorPartID;
            orderLineItem.VendorPartNumber = vendorPartNumber;
            orderLineItem.Storeroom = storeroom;
            orderLineItem.Comment = comment;
            orderLineItem.OrderQty = orderQty;
            orderLineItem.UnitPrice = unitPrice;
            orderLineItem.Shipping = shipping;
            orderLineItem.EffectiveTaxRate = effectiveTaxRate;
            orderLineItem.TaxCost = taxCost;
            orderLineItem.DeliveryDate = deliveryDate;
            ReadProperty<OrderLineItemList>(OrderLineItemListProperty).Add(orderLineItem);
        }

        /// <summary>
        /// Adds the payment accounts and other charges to what the shorter overload sets.
        /// </summary>
        public void AddOrderLineItem(int partID, int unitID, int vendorPartID, string comment, string storeroom, decimal orderQty, decimal unitPrice, decimal shipping, decimal effectiveTaxRate, decimal taxCost, DateTime deliveryDate, int? purchaseOrderAccountID, int? creditCardAccountID, decimal otherChargeTotal, string vendorPartNumber)
        {
            OrderLineItem orderLineItem = OrderLineItem.NewOrderLineItem();
            orderLineItem.PartID = partID;
            orderLineItem.UnitID = unitID;
            orderLineItem.VendorPartID = vendorPartID;
            orderLineItem.VendorPartNumber = vendorPartNumber;
            orderLineItem.Storeroom = storeroom;
            orderLineItem.Comment = comment;
            orderLineItem.OrderQty = orderQty;
            orderLineItem.UnitPrice = unitPrice;
            orderLineItem.Shipping = shipping;
            orderLineItem.EffectiveTaxRate = effectiveTaxRate;
            orderLineItem.TaxCost = taxCost;
            orderLineItem.DeliveryDate = deliveryDate;
            orderLineItem.PurchaseOrderAccountID=purchaseOrderAccountID;
            orderLineItem.CreditCardAccountID = creditCardAccountID;
            orderLineItem.OtherChargeTotal=otherChargeTotal;
            ReadProperty<OrderLineItemList>(OrderLineItemListProperty).Add(orderLineItem);
        }

        /// <summary>
        /// Also sets the asset, the email list and the work order. The work order is taken from
        /// documentID.
        /// </summary>
        public void AddOrderLineItem(int partID, int unitID, int vendorPartID, string comment, string storeroom, decimal orderQty, decimal unitPrice, decimal shipping, decimal effectiveTaxRate, decimal taxCost, DateTime deliveryDate, int? purchaseOrderAccountID, int? creditCardAccountID, decimal otherChargeTotal, string vendorPartNumber, int documentID, int assetID, string emailList)
        {
            OrderLineItem orderLineItem = OrderLineItem.NewOrderLineItem();
            orderLineItem.PartID = partID;
            orderLineItem.UnitID = unitID;
            orderLineItem.VendorPartID = vendorPartID;
            orderLineItem.VendorPartNumber = vendorPartNumber;
            orderLineItem.Storeroom = storeroom;
            orderLineItem.Comment = comment;
            orderLineItem.OrderQty = orderQty;
            orderLineItem.UnitPrice = unitPrice;
            orderLineItem.Shipping = shipping;
            orderLineItem.EffectiveTaxRate = effectiveTaxRate;
            orderLineItem.TaxCost = taxCost;
            orderLineItem.DeliveryDate = deliveryDate;
            orderLineItem.PurchaseOrderAccountID = purchaseOrderAccountID;
            orderLineItem.CreditCardAccountID = creditCardAccountID;
            orderLineItem.OtherChargeTotal = otherChargeTotal;
            orderLineItem.WorkOrderID = documentID;
            orderLineItem.AssetID = assetID;
            orderLineItem.EmailList=emailList;
            ReadProperty<OrderLineItemList>(OrderLineItemListProperty).Add(orderLineItem);
        }

        public void UpdateOrderLineItem(OrderLineItem item)
        {
        }

        /// <summary>
        /// Removes the first line with the given ID, or throws if none matches.
        /// </summary>
        public void RemoveOrderLineItem(int orderLineItemID)
        {
            bool found = false;
            foreach (OrderLineItem item in ReadProperty<OrderLineItemList>(OrderLineItemListProperty))
            {
                if (item.OrderLineItemID == orderLineItemID)
                {
                    ReadProperty<OrderLineItemList>(OrderLineItemListProperty).Remove(item);
                    found = true;
                    // Leaves the loop right after Remove, because continuing to enumerate a
                    // collection after it has changed throws.
                    break;
                }
            }
            if (found.Equals(false))
                throw new Exception(string.Format(StringResources.EntityNotExist, "Order LineItem Reference"));
        }

        /// <summary>
        /// Same as RemoveOrderLineItem but matches on Reference. Only the first match is removed.
        /// </summary>
        public void RemoveOrderLineItemByReference(int reference)
        {
            bool found = false;
            foreach (OrderLineItem item in ReadProperty<OrderLineItemList>(OrderLineItemListProperty))
            {
                if (item.Reference == reference)
                {
                    ReadProperty<OrderLineItemList>(OrderLineItemListProperty).Remove(item);
                    found = true;
                    break;
                }
            }
            if (found.Equals(false))
                throw new Exception(string.Format(StringResources.EntityNotExist, "Order LineItem Reference"));
        }

        /// <summary>
        /// Returns the first line whose Reference matches, or null when there is none.
        /// </summary>
        public OrderLineItem GetOrderLineItemByReference(int reference)
        {
            foreach (OrderLineItem item in ReadProperty<OrderLineItemList>(OrderLineItemListProperty))
            {
                if (item.Reference == reference)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Returns the first line with the given OrderLineItemID, or null when there is none.
        /// </summary>
        public OrderLineItem GetOrderLineItem(int orderLineItemID)
        {
            foreach (OrderLineItem item in ReadProperty<OrderLineItemList>(OrderLineItemListProperty))
            {
                if (item.OrderLineItemID == orderLineItemID)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Sums the ordered quantity over all lines and the received quantity over their receive
        /// lines, then picks a status from the two totals.
        /// </summary>
        private void UpdateOrderDeliveryStatus()
        {
            decimal orderTotalQty = 0;
            decimal receivedTotalQty = 0;

            foreach (OrderLineItem item in OrderLineItemList)
            {
                orderTotalQty += item.OrderQty;
                // Lines with a null or empty receive list add nothing to the received total.
                if(item.ReceiveLineItemList!=null && item.ReceiveLineItemList.Count>0)
                    receivedTotalQty += item.ReceiveLineItemList.Sum(receiveLineItem => receiveLineItem.ReceiveQty);
            }

            // For example, 10 ordered and 0 received gives On Order.
            if (orderTotalQty > 0 && receivedTotalQty == 0)
            {
                LoadProperty<int>(OrderDeliveryStatusIDProperty, (int)(FASTER.Application.Common.OrderDeliveryStatus.OnOrder));
                return;
            }

            // For example, 10 ordered and 4 received gives Partially Received.
            if (orderTotalQty > 0  && receivedTotalQty < orderTotalQty && receivedTotalQty > 0)
            {
                LoadProperty<int>(OrderDeliveryStatusIDProperty, (int)(FASTER.Application.Common.OrderDeliveryStatus.PartiallyReceived));
                return;
            }

            // For example, 10 ordered and 10 received gives Received.
            if (orderTotalQty == receivedTotalQty && orderTotalQty>0)
            {
                LoadProperty<int>(OrderDeliveryStatusIDProperty, (int)(FASTER.Application.Common.OrderDeliveryStatus.Received));
                return;
            }

            // No lines, or lines totalling 0, give No Items Ordered. Totals matching no case, such
            // as 12 received of 10 ordered, leave the status as it was.
            if (orderTotalQty == 0 && receivedTotalQty == 0)
            {
                LoadProperty<int>(OrderDeliveryStatusIDProperty, (int)(FASTER.Application.Common.OrderDeliveryStatus.NoItemsOrdered));
                return;
            }
        }

        /// <summary>
        /// Runs CancelOrderCommand through the data portal. It throws if any quantity has already
        /// been received.
        /// </summary>
        public static void CancelOrder(int orderNumber)
        {
            DataPortal.Execute(new CancelOrderCommand(orderNumber));
        }

        #endregion

    }
}
