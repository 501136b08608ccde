/*
 * Records the purchase and receipt of a non-stock part in one step. Callers get an instance from
 * NewNonStockPart, set its part, payment, tax and invoice values, then call Save. For a new
 * object, Save reaches DataPortal_Insert, which runs inside a transaction scope and saves the part
 * first so its PartID can feed every line item. With no OrderID, the insert builds and saves a new
 * order, creates or updates an invoice, then reloads the order to add a receive line. With both an
 * OrderID and an InvoiceID, it extends that existing order and invoice instead. The paired
 * purchase-order and credit-card setters clear each other, so at most one side of each pair is
 * non-null through the public API.
 */
using Csla;
using System;
using System.Transactions;
using FASTER.Application.Common;
using FASTER.BusinessInfo;
using System.Security;
using System.Data.SqlClient;
using FASTER.Business.Vendor;
using FASTER.Business.Part;
using System.Web.UI.WebControls;
using FASTER.Business;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Part;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Part
{
    /// <summary>
    /// Editable CSLA business object whose fields are all registered managed properties. Public
    /// setters go through SetProperty, which runs rules and marks the object dirty.
    /// DataPortal_Insert reads the raw values with ReadProperty.
    /// </summary>
    [Serializable]
    public class NonStockPart : Csla.BusinessBase<NonStockPart>
    {
        #region Business Properties
        /// <summary>
        /// PartID has no public setter. It stays at its default until DataPortal_Insert loads the
        /// ID of the part it has just saved.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(NonStockPart), new PropertyInfo<int>("PartID", "Part ID"));
        public int PartID
        {
            get { return GetProperty<int>(PartIDProperty); }
        }

        /// <summary>
        /// Copied onto the new Part and passed as the last argument of every order line item the
        /// insert adds.
        /// </summary>
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(NonStockPart), new PropertyInfo<string>("PartNumber", "Part Number"));
        public string PartNumber
        {
            get { return GetProperty<string>(PartNumberProperty); }
            set { SetProperty(PartNumberProperty, value); }
        }

        /// <summary>
        /// Used twice in the insert: to look up storeroom info that supplies the part's markup, and
        /// as the storeroom of the new part and of each line item.
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(NonStockPart), new PropertyInfo<string>("Storeroom", "Storeroom"));
        public string Storeroom
        {
            get { return GetProperty<string>(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }

        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty<string>(typeof(NonStockPart), new PropertyInfo<string>("PartStatus", "Part Status"));
        public string PartStatus
        {
            get { return GetProperty<string>(PartStatusProperty); }
            set { SetProperty(PartStatusProperty, value); }
        }
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(NonStockPart), new PropertyInfo<string>("PartName", "Part Name"));
        public string PartName
        {
            get { return GetProperty<string>(PartNameProperty); }
            set { SetProperty(PartNameProperty, value); }
        }

        /// <summary>
        /// Copied onto the new Part during insert.
        /// </summary>
        private static readonly PropertyInfo<int> PartTypeIDProperty = RegisterProperty<int>(typeof(NonStockPart), new PropertyInfo<int>("PartTypeID", "Part Type ID"));
        public int PartTypeID
        {
            get { return GetProperty<int>(PartTypeIDProperty); }
            set { SetProperty(PartTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PartStockTypeIDProperty = RegisterProperty<int>(typeof(NonStockPart), new PropertyInfo<int>("PartStockTypeID", "Part Stock Type ID"));
        public int PartStockTypeID
        {
            get { return GetProperty<int>(PartStockTypeIDProperty); }
            set { SetProperty(PartStockTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> UnitOfOrderProperty = RegisterProperty<int>(typeof(NonStockPart), new PropertyInfo<int>("UnitOfOrder", "Unit Of Order"));
        public int UnitOfOrder
        {
            get { return GetProperty<int>(UnitOfOrderProperty); }
            set { SetProperty(UnitOfOrderProperty, value); }
        }

        private static readonly PropertyInfo<int> UnitOfIssueProperty = RegisterProperty<int>(typeof(NonStockPart), new PropertyInfo<int>("UnitOfIssue", "Unit Of Issue"));
        public int UnitOfIssue
        {
            get { return GetProperty<int>(UnitOfIssueProperty); }
            set { SetProperty(UnitOfIssueProperty, value); }
        }

        private static readonly PropertyInfo<int> UnitMultiplierProperty = RegisterProperty<int>(typeof(NonStockPart), new PropertyInfo<int>("UnitMultiplier", "Unit Multiplier"));
        public int UnitMultiplier
        {
            get { return GetProperty<int>(UnitMultiplierProperty); }
            set { SetProperty(UnitMultiplierProperty, value); }
        }

        /// <summary>
        /// Copied onto the new Part during insert.
        /// </summary>
        private static readonly PropertyInfo<string> PartCategoryProperty = RegisterProperty<string>(typeof(NonStockPart), new PropertyInfo<string>("PartCategory", "Part Category"));
        public string PartCategory
        {
            get { return GetProperty<string>(PartCategoryProperty); }
            set { SetProperty(PartCategoryProperty, value); }
        }

        private static readonly PropertyInfo<string> RepairTypeProperty = RegisterProperty<string>(typeof(NonStockPart), new PropertyInfo<string>("RepairType", "Repair Type"));
        public string RepairType
        {
            get { return GetProperty<string>(RepairTypeProperty); }
            set { SetProperty(RepairTypeProperty, value); }
        }

        private static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(typeof(NonStockPart), new PropertyInfo<string>("PartDesc", "Part Description"));
        public string PartDesc
        {
            get { return GetProperty<string>(PartDescProperty); }
            set { SetProperty(PartDescProperty, value); }
        }

        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(typeof(NonStockPart), new PropertyInfo<string>("BinLocation", "Bin Location"));
        public string BinLocation
        {
            get { return GetProperty<string>(BinLocationProperty); }
            set { SetProperty(BinLocationProperty, value); }
        }

        private static readonly PropertyInfo<string> AlternateLocationProperty = RegisterProperty<string>(typeof(NonStockPart), new PropertyInfo<string>("AlternateLocation", "Alternate Location"));
        public string AlternateLocation
        {
            get { return GetProperty<string>(AlternateLocationProperty); }
            set { SetProperty(AlternateLocationProperty, value); }
        }

        private static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(typeof(NonStockPart), new PropertyInfo<decimal>("Markup", "Mark up"));
        public decimal Markup
        {
            get { return GetProperty<decimal>(MarkupProperty); }
            set { SetProperty(MarkupProperty, value); }
        }


        /// <summary>
        /// Chooses the insert path. A null value builds a brand-new order; a non-null value adds to
        /// that existing order, but only when InvoiceID is also set.
        /// </summary>
        private static readonly PropertyInfo<int?> OrderIDProperty = RegisterProperty<int?>(typeof(NonStockPart), new PropertyInfo<int?>("OrderID", "OrderID"));
        public int? OrderID
        {
            get { return GetProperty<int?>(OrderIDProperty); }
            set { SetProperty(OrderIDProperty, value); }
        }

        /// <summary>
        /// PurchaseOrderID and CreditCardID select how the order is paid. On the new-order path,
        /// each one whose matching account ID is also set causes a line item to be added.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof(NonStockPart), new PropertyInfo<int?>("PurchaseOrderID", "PurchaseOrderID"));
        public int? PurchaseOrderID
        {
            get { return GetProperty<int?>(PurchaseOrderIDProperty); }
            set {
                SetProperty(PurchaseOrderIDProperty, value);
                // Only a non-null purchase order ID clears CreditCardID; assigning null leaves
                // CreditCardID as it was. The clear calls SetProperty directly rather than the
                // CreditCardID setter, so the two setters never call each other.
                if (value != null)
                {
                    SetProperty(CreditCardIDProperty, null);
                }
            }
        }

        private static readonly PropertyInfo<int?> CreditCardIDProperty = RegisterProperty<int?>(typeof(NonStockPart), new PropertyInfo<int?>("CreditCardID", "CreditCardID"));
        public int? CreditCardID
        {
            get { return GetProperty<int?>(CreditCardIDProperty); }
            set {
                SetProperty(CreditCardIDProperty, value);
                // Mirror of the PurchaseOrderID setter. For example, setting PurchaseOrderID to 12
                // and then CreditCardID to 7 leaves PurchaseOrderID null and CreditCardID 7.
                if (value != null)
                {
                    SetProperty(PurchaseOrderIDProperty, null);
                }
            }
        }

        /// <summary>
        /// Copied onto the new part, the new order and the invoice.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(NonStockPart), new PropertyInfo<int>("VendorID", "VendorID"));
        public int VendorID
        {
            get { return GetProperty<int>(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        /// <summary>
        /// When true, the insert sets the new order's TaxCodeID to null whatever TaxCodeID holds.
        /// </summary>
        private static readonly PropertyInfo<bool> IsTaxExemptProperty = RegisterProperty<bool>(typeof(NonStockPart), new PropertyInfo<bool>("IsTaxExempt", "IsTaxExempt"));
        public bool IsTaxExempt
        {
            get { return GetProperty<bool>(IsTaxExemptProperty); }
            set { SetProperty(IsTaxExemptProperty, value); }
        }

        private static readonly PropertyInfo<int?> TaxCodeIDProperty = RegisterProperty<int?>(typeof(NonStockPart), new PropertyInfo<int?>("TaxCodeID", "TaxCodeID"));
        public int? TaxCodeID
        {
            get { return GetProperty<int?>(TaxCodeIDProperty); }
            set { SetProperty(TaxCodeIDProperty, value); }
        }

        /// <summary>
        /// Copied onto the new order on the new-order path.
        /// </summary>
        private static readonly PropertyInfo<int> ShippingLocationIDProperty = RegisterProperty<int>(typeof(NonStockPart), new PropertyInfo<int>("ShippingLocationID", "ShippingLocationID"));
        public int ShippingLocationID
        {
            get { return GetProperty<int>(ShippingLocationIDProperty); }
            set { SetProperty(ShippingLocationIDProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> OrderDateProperty = RegisterProperty<DateTime>(typeof(NonStockPart), new PropertyInfo<DateTime>("OrderDate", "OrderDate"));
        public DateTime OrderDate
        {
            get
            {
                // The getter returns Function.ToLocalTime of the stored value and the setter
                // stores Function.ToUtc of its input. The backing field therefore holds the
                // converted form, and that is what ReadProperty sees.
                return Function.ToLocalTime(GetProperty<DateTime>(OrderDateProperty));
            }
            set
            {
                SetProperty(OrderDateProperty, Function.ToUtc(value));
            }
        }
        private static readonly PropertyInfo<DateTime> DeliveryDateProperty = RegisterProperty<DateTime>(typeof(NonStockPart), new PropertyInfo<DateTime>("DeliveryDate", "DeliveryDate"));
        public DateTime DeliveryDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty<DateTime>(DeliveryDateProperty));
            }
            set
            {
                SetProperty(DeliveryDateProperty, Function.ToUtc(value));
            }
        }
        private static readonly PropertyInfo<int> OrderedByUserIDProperty = RegisterProperty<int>(typeof(NonStockPart), new PropertyInfo<int>("OrderedByUserID", "OrderedByUserID"));
        public int OrderedByUserID
        {
            get { return GetProperty<int>(OrderedByUserIDProperty); }
            set { SetProperty(OrderedByUserIDProperty, value); }
        }

        /// <summary>
        /// Purchase-order object handed to a brand-new order. When it is non-null, the insert also
        /// adds a line item that carries no account IDs.
        /// </summary>
        private static readonly PropertyInfo<VendorPurchaseOrder> NewVendorPurchaseOrderProperty = RegisterProperty<VendorPurchaseOrder>(typeof(NonStockPart), new PropertyInfo<VendorPurchaseOrder>("NewVendorPurchaseOrder", "New Vendor Purchase Order"));
        public VendorPurchaseOrder NewVendorPurchaseOrder
        {
            get { return GetProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty); }
            set { SetProperty(NewVendorPurchaseOrderProperty, value); }
        }




        /// <summary>
        /// Account counterpart of PurchaseOrderID. On the new-order path, a line item is added with
        /// this account only when PurchaseOrderID is also non-null.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderAccountIDProperty = RegisterProperty<int?>(typeof(NonStockPart), new PropertyInfo<int?>("PurchaseOrderAccountID", "Purchase Order Account ID"));
        public int? PurchaseOrderAccountID
        {
            get { return GetProperty<int?>(PurchaseOrderAccountIDProperty); }
            set {
                SetProperty(PurchaseOrderAccountIDProperty, value);
                // Same rule as the payment IDs: a non-null purchase-order account clears the
                // credit-card account, while null clears nothing.
                if (value != null)
                {
                    SetProperty(CreditCardAccountIDProperty, null);
                }
            }
        }

        private static readonly PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(typeof(NonStockPart), new PropertyInfo<int?>("CreditCardAccountID", "Credit Card Account ID"));
        public int? CreditCardAccountID
        {
            get { return GetProperty<int?>(CreditCardAccountIDProperty); }
            set {
                SetProperty(CreditCardAccountIDProperty, value);
                // A non-null credit-card account clears the purchase-order account. The clear uses
                // SetProperty, so the setters never call each other.
                if (value != null)
                {
                    SetProperty(PurchaseOrderAccountIDProperty, null);
                }
            }
        }

        /// <summary>
        /// Quantity used for every line item and receive line, for the other-charge total and for
        /// the received-cost total that is compared with InvoiceTotal.
        /// </summary>
        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(typeof(NonStockPart), new PropertyInfo<decimal>("Qty", "Quantity"));
        public decimal Qty
        {
            get { return GetProperty<decimal>(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(typeof(NonStockPart), new PropertyInfo<decimal>("UnitPrice", "UnitPrice"));
        public decimal UnitPrice
        {
            get { return GetProperty<decimal>(UnitPriceProperty); }
            set { SetProperty(UnitPriceProperty, value); }
        }

        private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(typeof(NonStockPart), new PropertyInfo<decimal>("Shipping", "Shipping"));
        public decimal Shipping
        {
            get { return GetProperty<decimal>(ShippingProperty); }
            set { SetProperty(ShippingProperty, value); }
        }

        /// <summary>
        /// Passed as the applied rate to each line item and receive line. The line items themselves
        /// are always given a tax cost of 0.
        /// </summary>
        private static readonly PropertyInfo<decimal> AppliedTaxRateProperty = RegisterProperty<decimal>(typeof(NonStockPart), new PropertyInfo<decimal>("AppliedTaxRate", "AppliedTaxRate"));
        public decimal AppliedTaxRate
        {
            get { return GetProperty<decimal>(AppliedTaxRateProperty); }
            set { SetProperty(AppliedTaxRateProperty, value); }
        }

        /// <summary>
        /// On the new-order path, null means a new invoice is created and a value means that
        /// invoice is loaded and overwritten. On the existing-order path, a value is required for
        /// any order or invoice work to happen.
        /// </summary>
        private static readonly PropertyInfo<int?> InvoiceIDProperty = RegisterProperty<int?>(typeof(NonStockPart), new PropertyInfo<int?>("InvoiceID", "InvoiceID"));
        public int? InvoiceID
        {
            get { return GetProperty<int?>(InvoiceIDProperty); }
            set { SetProperty(InvoiceIDProperty, value); }
        }

        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(typeof(NonStockPart), new PropertyInfo<string>("InvoiceNumber", "InvoiceNumber"));
        public string InvoiceNumber
        {
            get { return GetProperty<string>(InvoiceNumberProperty); }
            set { SetProperty(InvoiceNumberProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> InvoiceDateProperty = RegisterProperty<DateTime?>(typeof(NonStockPart), new PropertyInfo<DateTime?>("InvoiceDate", "InvoiceDate"));
        public DateTime? InvoiceDate
        {
            get
            {
                // Nullable form of the same local/UTC conversion used by OrderDate; the stored
                // value is whatever Function.ToUtc returns.
                return Function.ToLocalTime(GetProperty<DateTime?>(InvoiceDateProperty));
            }
            set
            {
                SetProperty(InvoiceDateProperty, Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Registered through a lambda, so the property name comes from the expression. Its value
        /// becomes the invoice's TotalAmount and is compared with the received cost to choose the
        /// receive status.
        /// </summary>
        private static readonly PropertyInfo<decimal?> InvoiceTotalProperty = RegisterProperty<decimal?>(c => c.InvoiceTotal);
        public decimal? InvoiceTotal
        {
            get
            {
                return GetProperty<decimal?>(InvoiceTotalProperty);
            }
            set
            {
                SetProperty(InvoiceTotalProperty, value);
            }
        }

        /// <summary>
        /// Added into the received-cost total and passed to each receive line, but not to the order
        /// line items.
        /// </summary>
        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(typeof(NonStockPart), new PropertyInfo<decimal>("TaxCost", "TaxCost"));
        public decimal TaxCost
        {
            get { return GetProperty<decimal>(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        /// <summary>
        /// Single extra charge for the entry. Its UnitPrice times Qty, plus its TaxCost, forms the
        /// other-charge total, and the object itself is attached to one order line item.
        /// </summary>
        private static readonly PropertyInfo<OrderOtherCharge> OrderOtherChargeProperty = RegisterProperty<OrderOtherCharge>(typeof(NonStockPart), new PropertyInfo<OrderOtherCharge>("OrderOtherCharge", "OrderOtherCharge"));
        public OrderOtherCharge OrderOtherCharge
        {
            get { return GetProperty<OrderOtherCharge>(OrderOtherChargeProperty); }
            set { SetProperty(OrderOtherChargeProperty, value); }
        }





        #endregion

        #region Factory Methods

        /// <summary>
        /// Private, so instances come only from NewNonStockPart through the data portal or from
        /// CSLA itself.
        /// </summary>
        private NonStockPart()
        { }
        /// <summary>
        /// These three permission checks return true unconditionally, so the guards in
        /// NewNonStockPart and Save never throw as the code stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        public static bool CanAddObject()
        {
            return true;
        }
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create, which is marked to run locally.
        /// </summary>
        public static NonStockPart NewNonStockPart()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "NonStock Part"));
            }
            return DataPortal.Create<NonStockPart>();
        }

        /// <summary>
        /// Declared with new rather than override, so these checks run only when Save is called
        /// through a NonStockPart reference. Both add and edit permission are required whether the
        /// object is new or not. base.Save returns the saved instance, which callers must keep in
        /// place of the original.
        /// </summary>
        public new NonStockPart Save()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "NonStock Part"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "NonStock Part"));
            }
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Runs on the calling side without a data call. It loads nothing and only checks rules, so
        /// broken-rule state reflects the default values.
        /// </summary>
        [Csla.RunLocalAttribute()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Every save below runs inside one TransactionScope. If any later step throws, the scope
        /// is not completed and work enlisted in it is rolled back, including the part already
        /// saved.
        /// </summary>
        [Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The connection manager is held for the whole insert and disposed when the block
            // exits.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Created before branching but used only on the new-order path.
                Order order = Order.NewOrder();
                Logger.Info("DataPortal_Insert NonStockPart");                

                Part part = Part.NewPart();
                // The storeroom info supplies DefaultMarkup for the new part.
                TLStoreroomInfo toInfo = TLStoreroomInfo.GetInfo(ReadProperty<string>(StoreroomProperty), true);
                // The unit looked up by the code "EACH" becomes both the order and issue unit,
                // with multiplier 1. Its ID is also passed to every line item and receive line.
                TLUnitInfo unitInfo = TLUnitInfo.GetInfo("EACH", true);

                part.Markup = toInfo.DefaultMarkup;

                part.PartNumber = ReadProperty<string>(PartNumberProperty);
                part.Storeroom = ReadProperty<string>(StoreroomProperty);
                // The new part's description is filled from PartName, the same value as its name.
                part.PartDesc = ReadProperty<string>(PartNameProperty);
                part.PartName = ReadProperty<string>(PartNameProperty);
                part.PartTypeID = ReadProperty<int>(PartTypeIDProperty);
                part.UnitOfOrder = unitInfo.UnitID;
                part.UnitOfIssue = unitInfo.UnitID;
                part.UnitMultiplier = 1;
                part.PartCategory = ReadProperty<string>(PartCategoryProperty);
                // The new part is created with status code "A" and the NonStock stock type,
                // whatever values this object holds for those properties.
                part.PartStatus = "A";
                part.PartStockTypeID = (int)PartStockType.NonStock;
                part.VendorID = ReadProperty<int>(VendorIDProperty);
                // The part is saved before any order work so that part.PartID exists when the line
                // items refer to it. The result is reassigned because Save returns a new instance.
                part = part.Save();

                // LoadProperty sets the ID without running rules or marking the object dirty.
                LoadProperty(PartIDProperty, part.PartID);
                // New-order path: builds, saves and receives a new order. The else branch extends
                // an existing order.
                if(ReadProperty<int?>(OrderIDProperty) == null)
                {
                    order.NewVendorPurchaseOrder = ReadProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty);                        

                    order.CreditCardID = ReadProperty<int?>(CreditCardIDProperty);
                    // Both dates are set to the current local date.
                    order.DeliveryDate = Function.GetCurrentLocalDate();
                    order.OrderDate = Function.GetCurrentLocalDate();
                    // The order starts as delivered and partially received. The receive line added
                    // after saving records the actual receipt.
                    order.OrderReceiveStatusID = ((int)OrderReceiveStatus.PartiallyReceived);
                    order.OrderDeliveryStatusID = ((int)OrderDeliveryStatus.Delivered);
                    order.PurchaseOrderID = ReadProperty<int?>(PurchaseOrderIDProperty);
                    order.ShippingLocationID = ReadProperty<int>(ShippingLocationIDProperty);
                    // Tax exemption wins over any TaxCodeID, so an exempt entry always produces an
                    // order with no tax code.
                    if (ReadProperty<bool>(IsTaxExemptProperty))
                    {
                        order.TaxCodeID = null;
                    }
                    else
                    {
                        order.TaxCodeID = ReadProperty<int?>(TaxCodeIDProperty);
                    }
                    // The current identity is cast to ZENNOTIAIdentity, so this only works when the
                    // application's own principal is in place.
                    ZENNOTIAIdentity ci = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
                    // When the identity is null, OrderedByUserID on the order is left unset.
                    if (ci != null)
                    {
                        order.OrderedByUserID = ci.UserId;
                    }
                    order.VendorID = ReadProperty<int>(VendorIDProperty);

                    
                    // Both account IDs are copied as they stand. The setters' mutual clearing
                    // means at most one of them is normally non-null.
                    order.PurchaseOrderAccountID = ReadProperty<int?>(PurchaseOrderAccountIDProperty);
                    order.CreditCardAccountID = ReadProperty<int?>(CreditCardAccountIDProperty);
                    order.PurchaseOrderID = ReadProperty<int?>(PurchaseOrderIDProperty);
                    // Each of the three following checks is tested on its own, and every one that
                    // holds adds a line item with the same part, unit, storeroom, quantity, price
                    // and shipping. Tax cost is passed as 0 in each; TaxCost reaches the receive
                    // line instead. This item carries no account IDs.
                    if (ReadProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty) != null)
                    {
                        order.AddOrderLineItem(
                            part.PartID,
                            unitInfo.UnitID,
                            0,
                            null,
                            ReadProperty<string>(StoreroomProperty),
                            ReadProperty<decimal>(QtyProperty),
                            ReadProperty<decimal>(UnitPriceProperty),
                            ReadProperty<decimal>(ShippingProperty),
                            0, //tax cost
                            ReadProperty<decimal>(AppliedTaxRateProperty),
                            Function.GetCurrentLocalDate(),
                            ReadProperty<string>(PartNumberProperty)
                        );
                    }

                    // Credit-card line item, added only when both the card and its account are
                    // set. The account goes in the credit-card account position and the
                    // purchase-order account position is null.
                    if (ReadProperty<int?>(CreditCardIDProperty) != null && ReadProperty<int?>(CreditCardAccountIDProperty) != null)
                    {
                        order.AddOrderLineItem(
                                part.PartID,
                                unitInfo.UnitID,
                                0,
                                null,
                                ReadProperty<string>(StoreroomProperty),
                                ReadProperty<decimal>(QtyProperty),
                                ReadProperty<decimal>(UnitPriceProperty),
                                ReadProperty<decimal>(ShippingProperty),
                                0, //tax cost
                                ReadProperty<decimal>(AppliedTaxRateProperty),
                                Function.GetCurrentLocalDate(),
                                null,
                                ReadProperty<int?>(CreditCardAccountIDProperty),
                                0,
                                ReadProperty<string>(PartNumberProperty));
                    }

                   // Remains 0 when there is no other charge or no line item was added. In that
                   // case the received-cost totals below get nothing extra.
                   decimal otherChargeTotal = 0;
                    // Purchase-order line item, added only when both the purchase order and its
                    // account are set. It is the reverse of the credit-card item: the
                    // purchase-order account is filled and the credit-card account is null.
                    if (ReadProperty<int?>(PurchaseOrderIDProperty) != null && ReadProperty<int?>(PurchaseOrderAccountIDProperty) != null)
                    {
                        order.AddOrderLineItem(
                                    part.PartID,
                                    unitInfo.UnitID,
                                    0,
                                    null,
                                    ReadProperty<string>(StoreroomProperty),
                                    ReadProperty<decimal>(QtyProperty),
                                    ReadProperty<decimal>(UnitPriceProperty),
                                    ReadProperty<decimal>(ShippingProperty),
                                    0, //tax cost
                                    ReadProperty<decimal>(AppliedTaxRateProperty),
                                    Function.GetCurrentLocalDate(),
                                    ReadProperty<int?>(PurchaseOrderAccountIDProperty),
                                    null,
                                    0,
                                    ReadProperty<string>(PartNumberProperty));

                       
                    }
                    // Example: Qty 3, charge UnitPrice 2.50 and TaxCost 0.40 give 3 × 2.50 + 0.40
                    // = 7.90, rounded to three decimals. The check on Count keeps the index below
                    // from failing when no line item was added.
                    if(ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty) != null && order.OrderLineItemList.Count > 0)
                    {
                        otherChargeTotal = Math.Round((ReadProperty<decimal>(QtyProperty) * (ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty).UnitPrice)) +( ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty).TaxCost),3);
                        // On the new-order path the charge is attached to the first line item.
                        order.OrderLineItemList[0].OrderOtherChargeList.Add(ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty));
                    }
                    

                    // The saved instance is kept because its PurchaseOrderID, OrderID and
                    // CurrentOrderLineItemID are read below.
                    order = order.Save();
                    Invoice i = null;
                    // The two branches cover a null and a non-null InvoiceID, so i is always
                    // assigned before the receive line is added.
                    if(ReadProperty<int?>(InvoiceIDProperty) == null)
                    {
                        i = Invoice.NewInvoice();
                        i.VendorID = ReadProperty<int>(VendorIDProperty);
                        i.CreditCardID = ReadProperty<int?>(CreditCardIDProperty);
                        // Taken from the order returned by Save rather than from this object's
                        // PurchaseOrderID.
                        i.PurchaseOrderID = order.PurchaseOrderID;
                        i.InvoiceNumber = ReadProperty<string>(InvoiceNumberProperty);
                        i.TotalAmount = ReadProperty<decimal?>(InvoiceTotalProperty);
                        i.ReceiveDate = Function.GetCurrentLocalDate();
                        i.InvoiceDate = ReadProperty<DateTime?>(InvoiceDateProperty);
                        i.PaymentTermID = null;
                        decimal receiveTotalCost = 0;
                        decimal invoiceTotal = 0;

                        // Received cost for this entry alone. Example: Qty 4 × UnitPrice 12.50 +
                        // Shipping 5 + TaxCost 3.25 = 58.25. An other charge of 7.90 then brings
                        // it to 66.15.
                        receiveTotalCost += Math.Round(ReadProperty<decimal>(QtyProperty) * ReadProperty<decimal>(UnitPriceProperty) + ReadProperty<decimal>(ShippingProperty) + ReadProperty<decimal>(TaxCostProperty), 2);
                        // The nullable total is turned into a string and parsed back. A null
                        // InvoiceTotal fails to parse, which leaves invoiceTotal at 0.
                        Decimal.TryParse(ReadProperty<decimal?>(InvoiceTotalProperty).ToString(), out invoiceTotal);
                        if (otherChargeTotal != 0)
                        {
                            receiveTotalCost += otherChargeTotal;
                        }

                        // Both sides are rounded to two decimals before comparing. Continuing the
                        // example, an invoice total of 66.15 marks the invoice Received, while
                        // 66.00 leaves it PartiallyReceived.
                        if (Math.Round(invoiceTotal, 2).Equals(Math.Round(receiveTotalCost, 2)))
                        {
                            i.OrderReceiveStatusID = ((int)OrderReceiveStatus.Received);
                        }
                        else
                        {
                            i.OrderReceiveStatusID = ((int)OrderReceiveStatus.PartiallyReceived);
                        }
                        // Invoices created or updated here are always marked Final.
                        i.InvoiceType = InvoiceType.Final.ToString();
                        i = i.Save();
                    }                    
                    else if(ReadProperty<int?>(InvoiceIDProperty) != null)
                    {
                        // The existing invoice is loaded and overwritten with the same fields a
                        // new one would get. Its receive status is decided from this entry's cost
                        // alone, not from other receipts already on it.
                        i = Invoice.GetInvoice((int)ReadProperty<int?>(InvoiceIDProperty),true);
                        i.VendorID = ReadProperty<int>(VendorIDProperty);
                        i.CreditCardID = ReadProperty<int?>(CreditCardIDProperty);
                        i.PurchaseOrderID = order.PurchaseOrderID;
                        i.InvoiceNumber = ReadProperty<string>(InvoiceNumberProperty);
                        i.TotalAmount = ReadProperty<decimal?>(InvoiceTotalProperty);
                        i.ReceiveDate = Function.GetCurrentLocalDate();
                        i.InvoiceDate = ReadProperty<DateTime?>(InvoiceDateProperty);
                        i.PaymentTermID = null;
                        decimal receiveTotalCost = 0;
                        decimal invoiceTotal = 0;

                        receiveTotalCost += Math.Round(ReadProperty<decimal>(QtyProperty) * ReadProperty<decimal>(UnitPriceProperty) + ReadProperty<decimal>(ShippingProperty) + ReadProperty<decimal>(TaxCostProperty), 2);
                        Decimal.TryParse(ReadProperty<decimal?>(InvoiceTotalProperty).ToString(), out invoiceTotal);
                        if (otherChargeTotal != 0)
                        {
                            receiveTotalCost += otherChargeTotal;
                        }

                        if (Math.Round(invoiceTotal, 2).Equals(Math.Round(receiveTotalCost, 2)))
                        {
                            i.OrderReceiveStatusID = ((int)OrderReceiveStatus.Received);
                        }
                        else
                        {
                            i.OrderReceiveStatusID = ((int)OrderReceiveStatus.PartiallyReceived);
                        }
                        i.InvoiceType = InvoiceType.Final.ToString();
                        i = i.Save();
                    }
                    // The order is reloaded by ID before the receive line is added. The receive
                    // line refers to the saved order's CurrentOrderLineItemID and to the invoice
                    // just saved.
                    Order o = Order.GetOrder(order.OrderID, true);
                    o.OrderLineItemList.AddReceiveLineItem(order.CurrentOrderLineItemID, i.InvoiceID, null,
                                              ReadProperty<decimal>(QtyProperty), ReadProperty<decimal>(UnitPriceProperty), ReadProperty<decimal>(ShippingProperty),0,
                                              ReadProperty<decimal>(AppliedTaxRateProperty), ReadProperty<decimal>(TaxCostProperty),
                                              Function.GetCurrentLocalDate(), false, 0, 0, ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty));
                    // The result of this save is not kept, since nothing after it reads the order.
                    o.Save();
                }
                else if (ReadProperty<int?>(OrderIDProperty) != null)
                {
                    // With an OrderID but no InvoiceID, nothing beyond the new part is saved.
                    if(ReadProperty<int?>(InvoiceIDProperty) != null)
                    {
                        Order o = Order.GetOrder((int)ReadProperty<int?>(OrderIDProperty), true);
                        // Which line items are added depends on the loaded order's payment side,
                        // not on this object's PurchaseOrderID or CreditCardID. If the order has
                        // neither, no line item is added.
                        if(o.PurchaseOrderID != null)
                        {
                            o.AddOrderLineItem(
                                        part.PartID,
                                        unitInfo.UnitID,
                                        0,
                                        null,
                                        ReadProperty<string>(StoreroomProperty),
                                        ReadProperty<decimal>(QtyProperty),
                                        ReadProperty<decimal>(UnitPriceProperty),
                                        ReadProperty<decimal>(ShippingProperty),
                                        0, //tax cost
                                        ReadProperty<decimal>(AppliedTaxRateProperty),
                                        Function.GetCurrentLocalDate(),
                                        ReadProperty<int?>(PurchaseOrderAccountIDProperty),
                                        null,
                                        0,
                                        ReadProperty<string>(PartNumberProperty));
                        }

                        // Adds the credit-card version of the line item using this object's
                        // CreditCardAccountID. It is tested independently of the purchase-order
                        // check above.
                        if(o.CreditCardID != null)
                        {
                            o.AddOrderLineItem(
                                        part.PartID,
                                        unitInfo.UnitID,
                                        0,
                                        null,
                                        ReadProperty<string>(StoreroomProperty),
                                        ReadProperty<decimal>(QtyProperty),
                                        ReadProperty<decimal>(UnitPriceProperty),
                                        ReadProperty<decimal>(ShippingProperty),
                                        0, //tax cost
                                        ReadProperty<decimal>(AppliedTaxRateProperty),
                                        Function.GetCurrentLocalDate(),
                                        null,
                                        ReadProperty<int?>(CreditCardAccountIDProperty),
                                        0,
                                        ReadProperty<string>(PartNumberProperty));
                        }
                        
                        // Scoped to the existing-order path and computed the same way as on the
                        // new-order path.
                        decimal otherChargeTotal = 0;
                        if (ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty) != null && o.OrderLineItemList.Count > 0)
                        {
                            otherChargeTotal = Math.Round((ReadProperty<decimal>(QtyProperty) * (ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty).UnitPrice)) + (ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty).TaxCost),3);
                            // The charge goes on the last item in the list, which is the one just
                            // added when either branch above ran.
                            o.OrderLineItemList[o.OrderLineItemList.Count - 1].OrderOtherChargeList.Add(ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty));
                        }

                        // Saved before the receive lines are added, so that CurrentOrderLineItemID
                        // on the returned instance can be used below.
                        o = o.Save();
                        // A fresh copy of the order is loaded for the receive lines. Its
                        // PurchaseOrderID and CreditCardID choose which receive line is added,
                        // mirroring the line-item checks.
                        Order reloadedOrder = Order.GetOrder((int)ReadProperty<int?>(OrderIDProperty), true);
                        if (reloadedOrder.PurchaseOrderID != null)
                        {
                            // The receive line carries the purchase-order account, the
                            // other-charge total and the charge object, and is tied to the given
                            // invoice.
                            reloadedOrder.OrderLineItemList.AddReceiveLineItem(o.CurrentOrderLineItemID, (int)ReadProperty<int?>(InvoiceIDProperty),
                                              null, ReadProperty<decimal>(QtyProperty), ReadProperty<decimal>(UnitPriceProperty),
                                              ReadProperty<decimal>(ShippingProperty),0, ReadProperty<decimal>(AppliedTaxRateProperty),
                                              ReadProperty<decimal>(TaxCostProperty), Function.GetCurrentLocalDate(), false, 0, ReadProperty<int?>(PurchaseOrderAccountIDProperty),
                                              null,otherChargeTotal, ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty));
                        }
                        
                        if (reloadedOrder.CreditCardID != null)
                        {
                            // Credit-card counterpart, which passes the credit-card account in the
                            // position the purchase-order branch leaves null.
                            reloadedOrder.OrderLineItemList.AddReceiveLineItem(o.CurrentOrderLineItemID, (int)ReadProperty<int?>(InvoiceIDProperty),
                                              null, ReadProperty<decimal>(QtyProperty), ReadProperty<decimal>(UnitPriceProperty),
                                              ReadProperty<decimal>(ShippingProperty), 0, ReadProperty<decimal>(AppliedTaxRateProperty),
                                              ReadProperty<decimal>(TaxCostProperty), Function.GetCurrentLocalDate(), false, 0,
                                              null,ReadProperty<int?>(CreditCardAccountIDProperty), otherChargeTotal, ReadProperty<OrderOtherCharge>(OrderOtherChargeProperty));
                        }

                        // Saving commits the receive lines, so the invoice's received-cost total
                        // below can include them.
                        reloadedOrder = reloadedOrder.Save();

                        //Invoice update
                        Invoice i = Invoice.GetInvoice((int)ReadProperty<int?>(InvoiceIDProperty),true);
                        // The received cost comes from ReceiveLineItemInfo for the whole invoice
                        // ID, rather than from this entry's quantity and price as on the new-order
                        // path.
                        decimal receiveTotalCost = FASTER.BusinessInfo.Part.ReceiveLineItemInfo.GetReceiveTotalCost((int)ReadProperty<int?>(InvoiceIDProperty));
                        decimal invoiceTotal = 0;

                        Decimal.TryParse(ReadProperty<decimal?>(InvoiceTotalProperty).ToString(), out invoiceTotal);

                        // Only an exact match at two decimals changes the status, to Received.
                        // Otherwise the status loaded with the invoice stays as it was.
                        if (Math.Round(invoiceTotal, 2).Equals(Math.Round(receiveTotalCost, 2)))
                        {
                            i.OrderReceiveStatusID = ((int)OrderReceiveStatus.Received);
                        }
                        // The invoice is saved whether or not its status changed.
                        i.Save();
                    }
                }

            }
        }

        #endregion
    }
}
