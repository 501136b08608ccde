/*
 * Represents one line of a purchase order as an editable CSLA child object holding part, quantity,
 * price, shipping, tax, account and receiving fields. Fetch loads the fields from the
 * Inventory.OrderLineItemGet procedure, and the insert, update and delete paths write them back
 * through the matching procedures. Before a save, the line total (quantity times unit price plus
 * shipping and tax) is checked against the available amount and purchase limit of the purchase
 * order or credit card account. After the save, that account's Encumbered value is adjusted by the
 * full total or by the change from the total taken at fetch time, and the two child lists are
 * saved through UpdateChildren.
 */
namespace FASTER.Business.Part
{
	using System;
	using System.Data;
	using System.Security;
	using System.Linq;

	using Csla;
	using Csla.Core;
	using Csla.Security;

	using FASTER.Application.Common;
	
	using FASTER.Business;
	using FASTER.Business.Part;
	using FASTER.Business.Vendor;
	using FASTER.Business.Accounting;
	using FASTER.BusinessInfo;
	using FASTER.BusinessInfo.Vendor;
	using FASTER.BusinessInfo.Accounting;
	
	/// <summary>
	/// Order Line Item (editable child object).<br/>
	/// This is a generated <see cref="OrderLineItem"/> business object.
	/// </summary>
	[Serializable()]
	public partial class OrderLineItem : BusinessBase<OrderLineItem>
	{
		#region Business Properties
		
		/// <summary>
		/// Read-only to callers. It is set only through LoadProperty: to 0 for a new line in
		/// Child_Create, from the database row in Fetch, and from the procedure's output parameter
		/// after an insert.
		/// </summary>
		private static readonly PropertyInfo<int> OrderLineItemIDProperty = RegisterProperty<int>(typeof(OrderLineItem), new PropertyInfo<int>("OrderLineItemID", "Order Line Item ID"));
		/// <summary>
		/// Gets the Order Line Item ID.
		/// </summary>
		/// <value>The Order Line Item ID.</value>
		public int OrderLineItemID
		{
			get { return GetProperty(OrderLineItemIDProperty); }
		}
		/// <summary>
		/// Holds the parent order's key. Child_Insert overwrites it with the parent's OrderID,
		/// while DataPortal_Insert sends whatever value a caller assigned here.
		/// </summary>
		private static readonly PropertyInfo<int> OrderIDProperty = RegisterProperty<int>(typeof(OrderLineItem), new PropertyInfo<int>("DocumentID", "Document ID"));
		/// <summary>
		/// Gets the Order ID.
		/// </summary>
		/// <value>The Order ID.</value>
		public int OrderID
		{
			get { return GetProperty(OrderIDProperty); }
			set { SetProperty(OrderIDProperty, value); }
		}
		private static readonly PropertyInfo<int> ReferenceProperty = RegisterProperty<int>(typeof(OrderLineItem), new PropertyInfo<int>("Reference", "Name"));
		/// <summary>
		/// Gets or sets the Reference.
		/// </summary>
		/// <value>The Reference.</value>
		public int Reference
		{
			get { return GetProperty(ReferenceProperty); }
			set { SetProperty(ReferenceProperty, value); }
		}
		private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(OrderLineItem), new PropertyInfo<int>("PartID", "Part ID"));
		/// <summary>
		/// Gets or sets the Part ID.
		/// </summary>
		/// <value>The Part ID.</value>
		public int PartID
		{
			get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
		}
		private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(OrderLineItem), new PropertyInfo<string>("PartName", "Part Name"));
		/// <summary>
		/// Gets or sets the Part Name.
		/// </summary>
		/// <value>The Part Name.</value>
		public string PartName
		{
			get { return GetProperty(PartNameProperty); }
            set { SetProperty(PartNameProperty, value);}
		}
		private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(OrderLineItem), new PropertyInfo<string>("PartNumber", "Part Number"));
		/// <summary>
		/// Gets or sets the Part Number.
		/// </summary>
		/// <value>The Part Number.</value>
		public string PartNumber
		{
			get { return GetProperty(PartNumberProperty); }
            set { SetProperty(PartNumberProperty, value);}
		}
		private static readonly PropertyInfo<int> UnitIDProperty = RegisterProperty<int>(typeof(OrderLineItem), new PropertyInfo<int>("UnitID", "Units ID"));
		/// <summary>
		/// Gets or sets the Unit ID.
		/// </summary>
		/// <value>The Unit ID.</value>
		public int UnitID
		{
			get { return GetProperty(UnitIDProperty); }
            set { SetProperty(UnitIDProperty, value); }
		}
		/// <summary>
		/// Read-only and written only by Fetch, so a new line has no unit measure until it is
		/// reloaded.
		/// </summary>
		private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(OrderLineItem), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));
		/// <summary>
		/// Gets the Unit Measure.
		/// </summary>
		/// <value>The Unit Measure.</value>
		public string UnitMeasure
		{
			get { return GetProperty(UnitMeasureProperty); }
		}
		/// <summary>
		/// A value of 0 means no vendor part is linked yet. Child_Insert and the parent-aware
		/// Child_Update then create one through CreateVendorPart and store its ID here before
		/// calling the procedure.
		/// </summary>
		private static readonly PropertyInfo<int> VendorPartIDProperty = RegisterProperty<int>(typeof(OrderLineItem), new PropertyInfo<int>("VendorPartID", "Vendor Part ID"));
		/// <summary>
		/// Gets or sets the Vendor Part ID.
		/// </summary>
		/// <value>The Vendor Part ID.</value>
		public int VendorPartID
		{
			get { return GetProperty(VendorPartIDProperty); }
            set { SetProperty(VendorPartIDProperty, value); }
		}
		private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(typeof(OrderLineItem), new PropertyInfo<string>("VendorPartNumber", "VendorPartNumber"));
		/// <summary>
		/// Gets or sets the Vendor Partnumber.
		/// </summary>
		/// <value>The Vendorpartnumber.</value>
		public string VendorPartNumber
		{
			get { return GetProperty(VendorPartNumberProperty); }
            set { SetProperty(VendorPartNumberProperty, value); }
		}
		private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(OrderLineItem), new PropertyInfo<string>("Storeroom", "Storeroom"));
		/// <summary>
		/// Gets or sets the Storeroom.
		/// </summary>
		/// <value>The Storeroom.</value>
		public string Storeroom
		{
			get { return GetProperty(StoreroomProperty); }
			set { SetProperty(StoreroomProperty, value); }
		}
		private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(typeof(OrderLineItem), new PropertyInfo<string>("BinLocation", "Bin Location"));
		/// <summary>
		/// Gets or sets the Bin Location.
		/// </summary>
		/// <value>The Bin Location.</value>
		public string BinLocation
		{
			get { return GetProperty(BinLocationProperty); }
			set { SetProperty(BinLocationProperty, value); }
		}
	

		private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(OrderLineItem), new PropertyInfo<string>("Comment", "Comment"));
		/// <summary>
		/// Gets or sets the Comment.
		/// </summary>
		/// <value>The Comment.</value>
		public string Comment
		{
			get { return GetProperty(CommentProperty); }
			set { SetProperty(CommentProperty, value); }
		}
		/// <summary>
		/// Multiplied by UnitPrice in CalculateOrderLineItemTotal. The WebApi rule set rejects
		/// anything below 0.001.
		/// </summary>
		private static readonly PropertyInfo<decimal> OrderQtyProperty = RegisterProperty<decimal>(typeof(OrderLineItem), new PropertyInfo<decimal>("OrderQty", "Order Quantity"));
		/// <summary>
		/// Gets or sets the Order Qty.
		/// </summary>
		/// <value>The Order Qty.</value>
		public decimal OrderQty
		{
			get { return GetProperty(OrderQtyProperty); }
			set { SetProperty(OrderQtyProperty, value); }
		}
		private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(typeof(OrderLineItem), new PropertyInfo<decimal>("UnitPrice", "Unit Price"));
		/// <summary>
		/// Gets or sets the Unit Price.
		/// </summary>
		/// <value>The Unit Price.</value>
		public decimal UnitPrice
		{
			get { return GetProperty(UnitPriceProperty); }
			set { SetProperty(UnitPriceProperty, value); }
		}
		private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(typeof(OrderLineItem), new PropertyInfo<decimal>("Shipping", "Shipping"));
		/// <summary>
		/// Gets or sets the Shipping.
		/// </summary>
		/// <value>The Shipping.</value>
		public decimal Shipping
		{
			get { return GetProperty(ShippingProperty); }
			set { SetProperty(ShippingProperty, value); }
		}
		/// <summary>
		/// Passed to the database as given, but it does not enter CalculateOrderLineItemTotal; the
		/// line total uses TaxCost instead.
		/// </summary>
		private static readonly PropertyInfo<decimal> EffectiveTaxRateProperty = RegisterProperty<decimal>(typeof(OrderLineItem), new PropertyInfo<decimal>("EffectiveTaxRate", "Effective Tax Rate"));
		/// <summary>
		/// Gets the Effective Tax Rate.
		/// </summary>
		/// <value>The Effective Tax Rate.</value>
		public decimal EffectiveTaxRate
		{
			get { return GetProperty(EffectiveTaxRateProperty); }
			set { SetProperty(EffectiveTaxRateProperty, value); }
		}
		/// <summary>
		/// Registered through a lambda, so its name comes from the property itself. Its amount is
		/// added directly into the line total.
		/// </summary>
		private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
		/// <summary>
		/// Gets the Tax Cost.
		/// </summary>
		/// <value>The Tax Cost.</value>
		public decimal TaxCost
		{
			get { return GetProperty(TaxCostProperty); }
			set { SetProperty(TaxCostProperty, value); }
		}
		private static readonly PropertyInfo<System.DateTime> DeliveryDateProperty = RegisterProperty<System.DateTime>(typeof(OrderLineItem), new PropertyInfo<System.DateTime>("DeliveryDate", "Delivery Date"));
		/// <summary>
		/// Gets or sets the Delivery Date.
		/// </summary>
		/// <value>The Delivery Date.</value>
		public DateTime DeliveryDate
		{
			// The getter returns the stored value through Function.ToLocalTime and the setter
			// stores through Function.ToUtc. SetParameters reads the stored form with
			// ReadProperty, not the converted form callers see.
			get { return Function.ToLocalTime(GetProperty(DeliveryDateProperty)); }
			set { SetProperty(DeliveryDateProperty, Function.ToUtc(value)); }
		}
		
		/// <summary>
		/// Stamped with Function.GetCurrentUserID by both insert paths just before the insert
		/// procedure is called.
		/// </summary>
		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(OrderLineItem), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		/// <summary>
		/// Gets the Created By.
		/// </summary>
		/// <value>The Created By.</value>
		public int CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); }
			set { SetProperty(CreatedUserIDProperty, value); }
		}
		/// <summary>
		/// SetParameters overwrites this with the current user on every insert and update, so a
		/// caller-assigned value is not what gets sent.
		/// </summary>
		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(OrderLineItem), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		/// <summary>
		/// Gets the Modified By.
		/// </summary>
		/// <value>The Modified By.</value>
		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
			set { SetProperty(ModifiedUserIDProperty, value); }
		}
		private static readonly PropertyInfo<int> CurrentReceiveLineItemIDProperty = RegisterProperty<int>(typeof(OrderLineItem), new PropertyInfo<int>("CurrentReceiveLineItemID", "Current Receive Line Item ID"));
		/// <summary>
		/// Gets or sets the CurrentReceiveLineItemID.
		/// </summary>
		/// <value>The CurrentReceiveLineItemProperty.</value>
		public int CurrentReceiveLineItemID
		{
			get { return GetProperty(CurrentReceiveLineItemIDProperty); }
			set { SetProperty(CurrentReceiveLineItemIDProperty, value); }
		}
		/// <summary>
		/// Snapshot of the line total taken in Fetch. The update paths use it to work out how much
		/// the line's cost changed since it was read. It stays 0 for a line that was never fetched.
		/// </summary>
		private static readonly PropertyInfo<decimal> OldOrderLineItemTotalProperty = RegisterProperty<decimal>(typeof(OrderLineItem), new PropertyInfo<decimal>("OldOrderLineItemTotal", "OldOrder Line Item Total"));
		/// <summary>
		/// Gets the Old Order Line Item Total.
		/// </summary>
		/// <value>The Old Order Line Item Total.</value>
		public decimal OldOrderLineItemTotal
		{
			get { return GetProperty(OldOrderLineItemTotalProperty); }
		}
		/// <summary>
		/// List of extra charges on this line. Child_Create starts it empty, Fetch loads it by line
		/// item ID, and UpdateChildren saves it with this line as the parent.
		/// </summary>
		private static readonly PropertyInfo<OrderOtherChargeList> OrderOtherChargeListProperty = RegisterProperty<OrderOtherChargeList>(typeof(OrderLineItem), new PropertyInfo<OrderOtherChargeList>("OrderDetailChargeList", "Order Detail Charge List"));
		/// <summary>
		/// Gets the Order Detail Charge List.
		/// </summary>
		/// <value>The Child List.</value>
		public OrderOtherChargeList OrderOtherChargeList
		{
			get { return GetProperty(OrderOtherChargeListProperty); }
		}
		private static readonly PropertyInfo<decimal> OtherChargeTotalProperty = RegisterProperty<decimal>(typeof(OrderLineItem), new PropertyInfo<decimal>("OtherChargeTotal", "Other Charge Total"));
		/// <summary>
		/// Gets or sets the Other Charge Total.
		/// </summary>
		/// <value>The Other Charge Total.</value>
		public decimal OtherChargeTotal
		{
			get { return GetProperty(OtherChargeTotalProperty); }
			set { SetProperty(OtherChargeTotalProperty, value); }
		}
		/// <summary>
		/// List of receipts against this line. It is filled through the AddReceiveLineItem
		/// overloads and saved with the other-charge list in UpdateChildren.
		/// </summary>
		private static readonly PropertyInfo<ReceiveLineItemList> ReceiveLineItemListProperty = RegisterProperty<ReceiveLineItemList>(typeof(OrderLineItem), new PropertyInfo<ReceiveLineItemList>("ReceiveLineItemList", "Receive Line Item List"));
		/// <summary>
		/// Gets the Receive Line Item List.
		/// </summary>
		/// <value>The Child List.</value>
		public ReceiveLineItemList ReceiveLineItemList
		{
			get { return GetProperty(ReceiveLineItemListProperty); }
		}
		/// <summary>
		/// Null when the line is not charged to a purchase order account. When it is set, the save
		/// paths check this account and skip the credit card check.
		/// </summary>
		private static readonly PropertyInfo<int?> PurchaseOrderAccountIDProperty = RegisterProperty<int?>(typeof(OrderLineItem), new PropertyInfo<int?>("PurchaseOrderAccountID", "Purchase Order Account ID"));
		/// <summary>
		/// Gets or sets the Purchase Order Account ID.
		/// </summary>
		/// <value>The Purchase Order Account ID.</value>
		public int? PurchaseOrderAccountID
		{
			get { return GetProperty(PurchaseOrderAccountIDProperty); }
			set { SetProperty(PurchaseOrderAccountIDProperty, value); }
		}
		private static readonly PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(typeof(OrderLineItem), new PropertyInfo<int?>("CreditCardAccountID", "Credit Card Account ID"));
		/// <summary>
		/// Gets or sets the Credit Card Account ID.
		/// </summary>
		/// <value>The Credit Card Account ID.</value>
		public int? CreditCardAccountID
		{
			get { return GetProperty(CreditCardAccountIDProperty); }
			set { SetProperty(CreditCardAccountIDProperty, value); }
		}
		/// <summary>
		/// Copied from PurchaseOrderAccountID in Fetch so that a later change of account can be
		/// detected. On a new line it stays null, which makes the available-amount check treat the
		/// whole total as new spending.
		/// </summary>
		private static readonly PropertyInfo<int?> OldPurchaseOrderAccountIDProperty = RegisterProperty<int?>(typeof(OrderLineItem), new PropertyInfo<int?>("OldPurchaseOrderAccountID", "Old Purchase Order Account ID"));
		/// <summary>
		/// Gets or sets the Old Purchase Order Account ID.
		/// </summary>
		/// <value>The Old Purchase Order Account ID.</value>
		public int? OldPurchaseOrderAccountID
		{
			get { return GetProperty(OldPurchaseOrderAccountIDProperty); }
			set { SetProperty(OldPurchaseOrderAccountIDProperty, value); }
		}
		/// <summary>
		/// Same role as the old purchase order ID, for the credit card account.
		/// UpdateCreditCardAccount uses it to release the old total from the previous card.
		/// </summary>
		private static readonly PropertyInfo<int?> OldCreditCardAccountIDProperty = RegisterProperty<int?>(typeof(OrderLineItem), new PropertyInfo<int?>("OldCreditCardAccountID", "Old Credit Card Account ID"));
		/// <summary>
		/// Gets or sets the Old Credit Card Account ID.
		/// </summary>
		/// <value>The Old Credit Card Account ID.</value>
		public int? OldCreditCardAccountID
		{
			get { return GetProperty(OldCreditCardAccountIDProperty); }
			set { SetProperty(OldCreditCardAccountIDProperty, value); }
		}
		/// <summary>
		/// Registered through a lambda. It uses the same ToLocalTime and ToUtc conversion pair as
		/// DeliveryDate.
		/// </summary>
		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
		/// <summary>
		/// Gets the Last Changed Date.
		/// </summary>
		/// <value>The Last Changed Date.</value>
		public DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
			set { SetProperty(ModifiedDateProperty, Function.ToUtc(value)); }
		}
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
		/// <summary>
		/// Gets the Created Date.
		/// </summary>
		/// <value>The Created Date.</value>
		public DateTime CreatedDate
		{
			get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
			set { SetProperty(CreatedDateProperty, Function.ToUtc(value)); }
		}
		public static readonly PropertyInfo<int?> WorkOrderIDProperty = RegisterProperty<int?>(c => c.WorkOrderID);
		/// <summary>
		/// Gets or sets the Work Order ID.
		/// </summary>
		/// <value>The Work Order ID.</value>
		public int? WorkOrderID
		{
			get { return GetProperty(WorkOrderIDProperty); }
			set { SetProperty(WorkOrderIDProperty, value); }
		}
		public static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);
		public int? AssetID
		{
			get { return GetProperty(AssetIDProperty); }
			set { SetProperty(AssetIDProperty, value); }
		}

		/// <summary>
		/// The private setter uses LoadProperty, so an assignment runs no rules and does not mark
		/// the object dirty. Fetch is the only writer in this class.
		/// </summary>
		public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
		public string AssetNumber
		{
			get { return GetProperty(AssetNumberProperty); }
			private set { LoadProperty(AssetNumberProperty, value); }
		}

		/// <summary>
		/// Loaded only from the OrganizationEx column in Fetch. Its private setter bypasses rules
		/// and dirty tracking in the same way as AssetNumber.
		/// </summary>
		public static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
		public string OrganizationEx
		{
			get { return GetProperty(OrganizationExProperty); }
			private set { LoadProperty(OrganizationExProperty, value); }
		}

		public static readonly PropertyInfo<string> EmailListProperty = RegisterProperty<string>(c => c.EmailList);
		public string EmailList
		{
			get { return GetProperty(EmailListProperty); }
			set { SetProperty(EmailListProperty, value); }
		}

		#endregion

		#region Validation Rules

        /// <summary>
        /// Adds the business rules.
        /// </summary>
		protected override void AddBusinessRules()
		{
			// Rules added between the two RuleSet assignments belong to the WebApi rule set. The
			// default set keeps only what the base class registers.
			base.AddBusinessRules();
            this.BusinessRules.RuleSet = "WebApi";

            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(OrderIDProperty));
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PartNumberProperty));
            // Storeroom is both required and limited to three characters. An empty value fails
            // with the StoreroomDoesNotExists message, "ABCD" fails on length, and "A01" passes.
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(StoreroomProperty) , StringResources.StoreroomDoesNotExists);
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(StoreroomProperty, 3));
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(CommentProperty, 256));
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(OrderQtyProperty));
            // A minimum of 0.001 rejects zero and negative quantities: 0.0005 fails and 0.001
            // passes. The same bound applies to UnitPrice below.
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Decimal>(OrderQtyProperty, 0.001M, StringResources.OrderQtyRequired));
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(UnitPriceProperty));
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Decimal>(UnitPriceProperty, 0.001M, StringResources.InvalidUnitPrice));
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ShippingProperty));
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(TaxCostProperty));
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(DeliveryDateProperty));
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PurchaseOrderAccountIDProperty));
            // The account ID must be present and at least 1, so 0 fails with the
            // AccountNotExistsorNotActive message.
            this.BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(PurchaseOrderAccountIDProperty,1,StringResources.AccountNotExistsorNotActive));
            this.BusinessRules.AddRule(new PartIsValidRule(PartNumberProperty, StoreroomProperty, PartIDProperty, 1));
            this.BusinessRules.AddRule(new UnitIDIsValidRule(PartNumberProperty, StoreroomProperty, UnitIDProperty, 0));
            // Restores the default rule set after registration so that instances start out
            // evaluating the default rules rather than the WebApi ones.
            this.BusinessRules.RuleSet = "Default";
        }

        /// <summary>
        /// Checks the business rules.
        /// </summary>
        /// <param name="ruleSetValue">The rule set parameter.</param>
        public void CheckBusinessRules(string ruleSetValue)
        {
            // Only switches the active rule set. Rules run later, when CheckAllRules, Save(string)
            // or a property change triggers them.
            this.BusinessRules.RuleSet = ruleSetValue;
        }

        /// <summary>
        /// Checks all rules.
        /// </summary>
        public void CheckAllRules()
        {
            // Runs every rule in whichever rule set is currently active, so call
            // CheckBusinessRules first to evaluate the WebApi set.
            this.BusinessRules.CheckRules();
        }
		#endregion

		#region Authorization Rules

		/// <summary>
		/// Adds the object authorization rules.
		/// </summary>
		private static void AddObjectAuthorizationRules()
		{
		}

		/// <summary>
		/// Determines whether this instance can add the object.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can add object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanAddObject()
		{
            // Each of the four permission checks returns true without looking at the user, so the
            // CanAddObject test in NewOrderLineItemForWebAPI always passes.
            return true;
		}

		/// <summary>
		/// Determines whether this instance can get the object.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject()
		{
            return true;
		}

		/// <summary>
		/// Determines whether this instance can delete the object.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can delete object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanDeleteObject()
		{
            return true;
		}

		/// <summary>
		/// Determines whether this instance can edit the object.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can edit object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanEditObject()
		{
            return true;
		}

		#endregion

		#region Factory Methods

        // Marks this object as a child object.
        public void MarkAsChild()
        {
            // Exposes the framework's protected MarkAsChild so that a caller can turn an object
            // created as a root, such as one from NewOrderLineItemForWebAPI, into a child.
            base.MarkAsChild();
        }

        #region Child Methods
        
		/// <summary>
		/// Factory method. Creates a new <see cref="OrderLineItem"/> object.
		/// </summary>
		internal static OrderLineItem NewOrderLineItem()
		{
			 // Runs Child_Create, which returns a line with ID 0 and empty child lists, evaluated
			 // against the default rule set.
			 return DataPortal.CreateChild<OrderLineItem>();

		}
		
		/// <summary>
		/// Factory method. Loads a <see cref="OrderLineItem"/> object, based on given Criteria.
		/// </summary>
		/// <param name="orderLineItemID">The Order Line Item ID.</param>
		internal static OrderLineItem GetOrderLineItem(int orderLineItemID)
		{
            // Runs Child_Fetch with the ID, which throws if no row comes back. GetOtherChargeTotal
            // uses this to reread a saved line.
            return DataPortal.FetchChild<OrderLineItem>(orderLineItemID);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OrderLineItem"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
		private OrderLineItem()
		{ /* require use of factory method */ }

		/// <summary>
		/// Initializes a new instance of the <see cref="OrderLineItem"/> class from a data reader.
		/// </summary>
		/// <param name="rdr">The NullableDataReader object</param>
		internal OrderLineItem(NullableDataReader rdr)
		{
			// Marks the object as existing before loading, so a later save takes the update path
			// rather than the insert path. On this path the child lists come from Fetch alone.
			this.MarkOld();
			Fetch(rdr);
		}
		
		/// <summary>
		/// Factory method. Creates a new <see cref="OrderLineItem"/> object.
		/// </summary>
		internal static OrderLineItem NewOrderLineItem(NullableDataReader rdr)
		{
			 // Goes through Child_Create(NullableDataReader): it sets the defaults first, then
			 // calls MarkOld, then Fetch, so the loaded values replace the defaults.
			 return DataPortal.CreateChild<OrderLineItem>(rdr);
		}
		#endregion
		#endregion

        /// <summary>
        /// Returns an instance of the business object for passing to the Web Api Framework.
        /// </summary>
        /// <param name="ruleSet">The rule set</param>
        public static OrderLineItem NewOrderLineItemForWebAPI(string ruleSet)
        {
            // Only check for the ability to add an object.  The object is not saved to the DB.
            if (!CanAddObject())
            {
                // Raised only when CanAddObject returns false; the object name is formatted into
                // the resource message.
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "OrderLineItem"));
            }

            // Uses the root Create rather than CreateChild, so the object stays a root until
            // MarkAsChild is called. A null or empty ruleSet leaves the default set active.
            OrderLineItem obj = DataPortal.Create<OrderLineItem>();

            if (!string.IsNullOrEmpty(ruleSet))
            {
                obj.BusinessRules.RuleSet = ruleSet;
            }

            return obj;
        }

        /// <summary>
        /// Saves the object to the database after executing the given rule set
        /// </summary>
        /// <param name="ruleSet">The rule set</param>
        public OrderLineItem Save(string ruleSet)
        {
            // Switches to the given rule set and re-runs all of its rules before the framework
            // save. CSLA's Save refuses an object that is invalid, so a failing rule stops the
            // save here.
            this.BusinessRules.RuleSet = ruleSet;
            this.BusinessRules.CheckRules();
            return base.Save();
        }

		#region Data Access
        
		/// <summary>
		/// Sets up the new as a child. 
		/// </summary>
		protected override void Child_Create()
		{
            // ID 0 marks a line that is not yet in the database. GetOtherChargeTotal skips its
            // database read for this value.
            LoadProperty(OrderLineItemIDProperty, 0);
            // Both child lists start empty so that AddReceiveLineItem and AddOrderOtherCharge can
            // add to them without a null check.
            LoadProperty(ReceiveLineItemListProperty, ReceiveLineItemList.NewReceiveLineItemList());
            LoadProperty(OrderOtherChargeListProperty, OrderOtherChargeList.NewOrderOtherChargeList());
            // The base Child_Create runs the active rule set against these defaults.
            base.Child_Create();
		}

        // called to create a new object from the database
		private void Child_Create(NullableDataReader rdr)
		{
			// call Child_Create to set the defaults
			Child_Create();

			// Mark the object as old
			this.MarkOld();

			// Load the data from the database
			Fetch(rdr);
		}

        /// <summary>
        /// Invoked by FetchChild from GetOrderLineItem. Only the first row of the result is read,
        /// and an empty result throws a DataPortalException instead of leaving an unloaded object.
        /// </summary>
        private void Child_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.OrderLineItemGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                            return;
                        }
                        // Reached only when Read returns false, meaning no line item has the
                        // requested ID.
                        throw new DataPortalException(ExceptionResources.OrderLineItemGet, this);
                    }
                }
            }
        }

		/// <summary>
		/// Loads properties from a NullableDataReader <see cref="NullableDataReader"/> object
		/// </summary>
        /// <param name="rdr">The NullableDataReader object</param>
		private void Fetch(NullableDataReader rdr)
		{
			// The ID is kept in a local variable because both child list fetches below are keyed
			// on it.
			int orderLineItemID = rdr.GetInt32("OrderLineItemID");
			LoadProperty(OrderLineItemIDProperty, orderLineItemID);
			LoadProperty(OrderIDProperty, rdr.GetInt32("OrderID"));
			LoadProperty(ReferenceProperty, rdr.GetInt32("Reference"));
			LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
			LoadProperty(PartNameProperty, rdr.GetString("PartName"));
			LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            LoadProperty(VendorPartNumberProperty, rdr.GetNullableString("VendorPartNumber"));
			LoadProperty(UnitIDProperty, rdr.GetInt32("UnitID"));
			LoadProperty(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
			LoadProperty(VendorPartIDProperty, rdr.GetInt32("VendorPartID"));
			LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
			LoadProperty(BinLocationProperty, rdr.GetNullableString("BinLocation"));
			LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
			LoadProperty(OrderQtyProperty, rdr.GetDecimal("OrderQty"));
			LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
			LoadProperty(ShippingProperty, rdr.GetDecimal("Shipping"));
			LoadProperty(EffectiveTaxRateProperty, rdr.GetDecimal("EffectiveTaxRate"));
			LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
			LoadProperty(DeliveryDateProperty, rdr.GetDateTime("DeliveryDate"));
			LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            // This must come after the quantity, price, shipping and tax loads above, because
            // CalculateOrderLineItemTotal reads those values. For example, 10 × 2.50 + 5 + 1.25
            // gives a snapshot of 31.25.
            LoadProperty(OldOrderLineItemTotalProperty, this.CalculateOrderLineItemTotal());
            // Each child list is loaded by its own query keyed on this line's ID.
            LoadProperty(OrderOtherChargeListProperty, OrderOtherChargeList.GetOrderOtherChargeList(orderLineItemID));
            LoadProperty(ReceiveLineItemListProperty, ReceiveLineItemList.GetReceiveLineItemList(orderLineItemID));
            LoadProperty(CreditCardAccountIDProperty, rdr.GetNullableInt32("CreditCardAccountID"));
            LoadProperty(PurchaseOrderAccountIDProperty, rdr.GetNullableInt32("PurchaseOrderAccountID"));
            // The old account IDs are copied from the values just loaded. Right after a fetch they
            // match the current IDs, so any later change of account is visible to the budget
            // checks and the encumbrance updates.
            LoadProperty(OldCreditCardAccountIDProperty, ReadProperty(CreditCardAccountIDProperty));
            LoadProperty(OldPurchaseOrderAccountIDProperty, ReadProperty(PurchaseOrderAccountIDProperty));
			LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
			LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
			LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            // WorkOrderID reads the DocumentID column, the same name that SetParameters uses for
            // its optional @p_DocumentID parameter.
            LoadProperty(WorkOrderIDProperty, rdr.GetNullableInt32("DocumentID"));
            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetNullableString("AssetNumber"));
            LoadProperty(OrganizationExProperty, rdr.GetNullableString("OrganizationEx"));
            LoadProperty(EmailListProperty, rdr.GetNullableString("EmailList"));
        }

		/// <summary>
		/// Inserts a new <see cref="OrderLineItem"/> object in the database.
		/// </summary>
		private void Child_Insert(Order parent)
		{
            // Called when the parent order saves its line list. The parent's OrderID is copied in
            // first because the insert procedure receives it.
            LoadProperty(OrderIDProperty, parent.OrderID);
            // The pre-increment updates the parent's counter and uses the new value, so lines
            // inserted in one save get consecutive references such as 4, 5 and 6.
            LoadProperty(ReferenceProperty, ++parent.LastReference);
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// The budget check runs before any write, so an exception here inserts nothing.
				// Only one account is checked: the purchase order account when it is set,
				// otherwise the credit card account.
				if (ReadProperty(PurchaseOrderAccountIDProperty)!=null)
	            {
	                // decimal.Zero is passed as the old total. For a new line the old account ID
	                // is null, so the check compares the whole line total with the available
	                // amount.
	                this.CheckPurchaseOrderAccountAvailableAmount((int)ReadProperty(PurchaseOrderAccountIDProperty),decimal.Zero);
	            }
                else if (ReadProperty(CreditCardAccountIDProperty) != null)
                {
                    this.CheckCreditCardAccountAvailableAmount((int)ReadProperty(CreditCardAccountIDProperty), decimal.Zero);
                }
                // A vendor part ID of 0 means none is linked yet. One is created and saved first
                // so that the insert procedure receives a real ID.
                if (0.Equals(ReadProperty(VendorPartIDProperty)))
                {
                    this.CreateVendorPart(parent);
                }
                //call the stored procedure
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderLineItemInsert"))
                {
                    // Output parameter that returns the generated key. It is read back once the
                    // procedure has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_OrderLineItemID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", ReadProperty(OrderIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Reference", ReadProperty(ReferenceProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.OrderLineItemNew, this);
                    // The generated ID must be loaded before UpdateChildren, because the child
                    // lists are saved with this object as their parent.
                    LoadProperty(OrderLineItemIDProperty, (int)cmd.Parameters["@p_OrderLineItemID"].Value);
                    // Records the newly inserted ID on the parent order as its current line.
                    parent.CurrentOrderLineItemID = (int)cmd.Parameters["@p_OrderLineItemID"].Value;
                    UpdateChildren();
                    // The account updates run after the child save. IsNew is still true at this
                    // point, so each update adds the full rounded total to Encumbered.
                    this.UpdatePurchaseOrderAccount();
                    this.UpdateCreditCardAccount();
				}
			}
		}

        /// <summary>
        /// Root-level insert used when the line is saved on its own, for example through
        /// Save(string). Unlike Child_Insert, it takes OrderID and Reference as already set,
        /// creates no vendor part and records nothing on a parent.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Same order of steps as Child_Insert: check the account, write the row, load the
                // new ID, save the children, then adjust the account.
                if (ReadProperty(PurchaseOrderAccountIDProperty) != null)
                {
                    this.CheckPurchaseOrderAccountAvailableAmount((int)ReadProperty(PurchaseOrderAccountIDProperty), decimal.Zero);
                }
                else if (ReadProperty(CreditCardAccountIDProperty) != null)
                {
                    this.CheckCreditCardAccountAvailableAmount((int)ReadProperty(CreditCardAccountIDProperty), decimal.Zero);
                }
                //call the stored procedure
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderLineItemInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_OrderLineItemID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", ReadProperty(OrderIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Reference", ReadProperty(ReferenceProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.OrderLineItemNew, this);
                    LoadProperty(OrderLineItemIDProperty, (int)cmd.Parameters["@p_OrderLineItemID"].Value);
                    UpdateChildren();
                    this.UpdatePurchaseOrderAccount();
                    this.UpdateCreditCardAccount();
                }
            }
        }

		/// <summary>
		/// Updates in the database all changes made to the <see cref="OrderLineItem"/> object.
		/// </summary>
		private void Child_Update(Order parent)
		{
			// Update path for an existing line saved through its parent. The fetched total is
			// passed to the budget check so that only an increase is compared with the available
			// amount.
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				if (ReadProperty(PurchaseOrderAccountIDProperty) != null)
	            {
	                // Example: a line that was 100 and is now 130 on the same account compares 30
	                // with the available amount. If it dropped to 80, no check is made.
	                this.CheckPurchaseOrderAccountAvailableAmount((int)ReadProperty(PurchaseOrderAccountIDProperty), ReadProperty(OldOrderLineItemTotalProperty));
	            }
                else if (ReadProperty(CreditCardAccountIDProperty) != null)
                {
                    this.CheckCreditCardAccountAvailableAmount((int)ReadProperty(CreditCardAccountIDProperty), ReadProperty(OldOrderLineItemTotalProperty));
                }
                if (0.Equals(ReadProperty(VendorPartIDProperty)))
                {
                    // Creates the vendor part before the update, so the procedure receives the new
                    // vendor part ID rather than 0.
                    this.CreateVendorPart(parent);
                }
                //call the stored procedure
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderLineItemUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", ReadProperty(OrderLineItemIDProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.OrderLineItemUpdate, this);
                    // Reads @p_OrderLineItemID back after the call. It was added as an input
                    // parameter holding this line's ID, and the value is stored on the parent.
                    parent.CurrentOrderLineItemID = (int)cmd.Parameters["@p_OrderLineItemID"].Value;
                    // Children are saved before the accounts are adjusted. Because IsNew is false
                    // here, the account methods apply the difference from OldOrderLineItemTotal.
                    UpdateChildren();
                    this.UpdatePurchaseOrderAccount();
                    this.UpdateCreditCardAccount();
				}
			}
		}

        /// <summary>
        /// Overload used when the update is invoked without an Order argument. It writes the line's
        /// fields only, with no budget check, vendor part creation, child save or account
        /// adjustment.
        /// </summary>
        private void Child_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                //call the stored procedure
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderLineItemUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", ReadProperty(OrderLineItemIDProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.OrderLineItemUpdate, this);
                }
            }
        }

        /// <summary>
        /// Adds the parameters shared by insert and update. The modified user is stamped into the
        /// object first, so the value sent and the value held agree.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitID", ReadProperty(UnitIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorPartID", ReadProperty(VendorPartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OrderQty", ReadProperty(OrderQtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", ReadProperty(CommentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DeliveryDate", ReadProperty(DeliveryDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // Output parameter for the modification time, created by the procedure.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Shipping", ReadProperty(ShippingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveTaxRate", ReadProperty(EffectiveTaxRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty(TaxCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitPrice", ReadProperty(UnitPriceProperty)));
            // @p_ContextInfo carries the current CSLA user's identity name.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderAccountID", ReadProperty(PurchaseOrderAccountIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardAccountID", ReadProperty(CreditCardAccountIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", ReadProperty(StoreroomProperty)));
            // This is a lifted comparison: a null WorkOrderID compares false with 0. The parameter
            // is therefore left out for null as well as for zero or negative IDs.
            if (ReadProperty(WorkOrderIDProperty) > 0)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(WorkOrderIDProperty)));
            }

            if (ReadProperty(AssetIDProperty) > 0)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            }

            // Only a null list is left out; any other string, including an empty one, is passed
            // on.
            if (ReadProperty(EmailListProperty) != null)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_EmailList", ReadProperty(EmailListProperty)));
            }
        }

        /// <summary>
        /// Keeps the account's Encumbered amount in step with this line. A new line adds its total;
        /// an unchanged account adds the difference from the fetched total; a switched account adds
        /// the full total to the new account and removes the old total from the previous one.
        /// </summary>
        private void UpdatePurchaseOrderAccount()
        {
            if (ReadProperty(PurchaseOrderAccountIDProperty) != null)
            {
                PurchaseOrderAccount POAccount = PurchaseOrderAccount.Get(Convert.ToInt32(ReadProperty(PurchaseOrderAccountIDProperty)), true);
                // Rounded to three decimals with Math.Round's default round-half-to-even rule, so
                // 31.2546 becomes 31.255. OldOrderLineItemTotal is subtracted without rounding.
                decimal lineItemTotal = Math.Round(this.CalculateOrderLineItemTotal(), 3);
                if (IsNew)
                {
                    POAccount.Encumbered = POAccount.Encumbered + lineItemTotal;
                }
                else
                {
                    if (ReadProperty(PurchaseOrderAccountIDProperty).Equals(ReadProperty(OldPurchaseOrderAccountIDProperty)))
                    {
                        // Example: Encumbered 500, old total 100 and new total 130 give 530.
                        POAccount.Encumbered = POAccount.Encumbered + lineItemTotal - ReadProperty(OldOrderLineItemTotalProperty);
                    }
                    else
                    {
                        POAccount.Encumbered = POAccount.Encumbered + lineItemTotal;
                        // When the line had no previous purchase order account, for instance
                        // because it was on a credit card before, only the new account changes.
                        if (ReadProperty(OldPurchaseOrderAccountIDProperty) != null)
                        {
                            PurchaseOrderAccount oldPOAccount = PurchaseOrderAccount.Get(Convert.ToInt32(ReadProperty(OldPurchaseOrderAccountIDProperty)), true);
                            oldPOAccount.Encumbered = oldPOAccount.Encumbered - ReadProperty(OldOrderLineItemTotalProperty);
                            oldPOAccount.Save();
                        }
                    }
                }
                // Saves the current account in every branch; the old account, when present, was
                // saved separately above.
                POAccount.Save();
            }
        }

        /// <summary>
        /// Follows the same bookkeeping as the purchase order version, and also sets LineItemCost
        /// to the amount of this change. For example, a move from 100 to 130 on one card adds 30 to
        /// Encumbered and sets LineItemCost to 30.
        /// </summary>
        private void UpdateCreditCardAccount()
        {
            if (ReadProperty(CreditCardAccountIDProperty) != null)
            {
                CreditCardAccount CCAccount = CreditCardAccount.Get(Convert.ToInt32(ReadProperty(CreditCardAccountIDProperty)));
                decimal lineItemTotal = Math.Round(this.CalculateOrderLineItemTotal(), 3);
                if (IsNew)
                {
                    CCAccount.Encumbered = CCAccount.Encumbered + lineItemTotal;
                    CCAccount.LineItemCost = lineItemTotal;
                }
                else
                {
                    if (ReadProperty(CreditCardAccountIDProperty).Equals(ReadProperty(OldCreditCardAccountIDProperty)))
                    {
                        CCAccount.Encumbered = CCAccount.Encumbered + lineItemTotal - ReadProperty(OldOrderLineItemTotalProperty);
                        // LineItemCost holds only the change, so a lower new total produces a
                        // negative cost; 130 down to 80 gives -50.
                        CCAccount.LineItemCost = lineItemTotal - ReadProperty(OldOrderLineItemTotalProperty);
                    }
                    else
                    {
                        CCAccount.Encumbered = CCAccount.Encumbered + lineItemTotal;
                        CCAccount.LineItemCost = lineItemTotal;
                        if (ReadProperty(OldCreditCardAccountIDProperty) != null)
                        {
                            CreditCardAccount oldCCAccount = CreditCardAccount.Get(Convert.ToInt32(ReadProperty(OldCreditCardAccountIDProperty)));
                            oldCCAccount.Encumbered = oldCCAccount.Encumbered - ReadProperty(OldOrderLineItemTotalProperty);
                            // The previous card receives the negative of the old total, for
                            // example -100, as its LineItemCost, mirroring the release from its
                            // Encumbered.
                            oldCCAccount.LineItemCost = -1 * ReadProperty(OldOrderLineItemTotalProperty);
                            oldCCAccount.Save();
                        }
                    }
                }
                CCAccount.Save();
            }
        }
		/// <summary>
		/// Self deletes the <see cref="OrderLineItem"/> object from database.
		/// </summary>
		private void Child_DeleteSelf()
		{
            // Other charges are cleared and saved before the line's own row is deleted.
            this.DeleteOtherCharges();
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderLineItemDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", ReadProperty(OrderLineItemIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.OrderLineItemDelete, this);
                    // Recomputes the total inline with the same formula as
                    // CalculateOrderLineItemTotal, rounded to three places, and releases it from
                    // whichever accounts are set.
                    decimal lineItemTotal = Math.Round(ReadProperty(OrderQtyProperty) * ReadProperty(UnitPriceProperty) +
                    ReadProperty(ShippingProperty) + ReadProperty(TaxCostProperty),3) ;
                    if (ReadProperty(PurchaseOrderAccountIDProperty)!=null)
                    {
                        PurchaseOrderAccount POAccount = PurchaseOrderAccount.Get((int)ReadProperty(PurchaseOrderAccountIDProperty), true);
                        POAccount.Encumbered = POAccount.Encumbered - lineItemTotal;
                        POAccount.Save();
                    }
                    // Unlike the save paths, which pick one account, deletion adjusts both
                    // accounts when both IDs are set.
                    if (ReadProperty(CreditCardAccountIDProperty)!=null)
                    {
                        CreditCardAccount CCAccount = CreditCardAccount.Get(Convert.ToInt32(ReadProperty(CreditCardAccountIDProperty)));
                        CCAccount.Encumbered = CCAccount.Encumbered - lineItemTotal;
                        // Both Encumbered and LineItemCost are reduced by the deleted total, so a
                        // total of 31.25 lowers each by 31.25.
                        CCAccount.LineItemCost = CCAccount.LineItemCost - lineItemTotal;
                        CCAccount.Save();
                    }
                }
			}
		}

        private void UpdateChildren()
        {
            // Each list is saved with this line passed as the parent argument. On insert this has
            // to happen after the line ID is loaded.
            DataPortal.UpdateChild(ReadProperty(OrderOtherChargeListProperty), this);
            DataPortal.UpdateChild(ReadProperty(ReceiveLineItemListProperty), this);
        }

        private void DeleteOtherCharges()
        {
            // Clear on a CSLA list moves the existing items into its deleted list, so the
            // following UpdateChildren deletes them from the database.
            ReadProperty(OrderOtherChargeListProperty).Clear();
            this.UpdateChildren();
        }

        #region Business Logic

        /// <summary>
        /// Throws when the line adds spending that the card cannot cover. The change is the old
        /// total minus the new total, or minus the whole new total when the account ID differs from
        /// the one fetched. Only a negative change, meaning an increase, is checked.
        /// </summary>
        private void CheckCreditCardAccountAvailableAmount(int creditCardAccountID,decimal oldlineItemTotal)
        {
            CreditCardAccountInfo CCAccountInfo = CreditCardAccountInfo.GetInfo(creditCardAccountID);
            decimal lineItemTotal = this.CalculateOrderLineItemTotal();
            decimal changeInLineItemTotal=0;
            // Comparing int? values with != compares the values and treats two nulls as equal.
            if (ReadProperty(CreditCardAccountIDProperty) != ReadProperty(OldCreditCardAccountIDProperty))
            {
                changeInLineItemTotal = -1 * lineItemTotal;
            }
            else
            {
                changeInLineItemTotal = oldlineItemTotal - lineItemTotal;
            }
            if (changeInLineItemTotal < 0)
            {
            	changeInLineItemTotal = -1 * changeInLineItemTotal;
                // Example: with 50 available, an increase of 30 passes and an increase of 60
                // throws.
                if (changeInLineItemTotal > CCAccountInfo.AvailableAmount)
                {
                    throw new Exception(StringResources.CreditCardInsufficientUnencumberedBudget);
                }
                // The purchase limit is checked against the full line total plus the stored other
                // charges, for example 130 + 17.7 = 147.7, rather than against the increase.
                if (lineItemTotal + this.GetOtherChargeTotal() > CCAccountInfo.MaxPurchaseLimit)
                {
                    throw new Exception(StringResources.CreditCardAmountExceedsMaxPurchaseLimit);
                }
            }
        }

        /// <summary>
        /// Same logic as the credit card check, applied to the purchase order account's available
        /// amount and purchase limit.
        /// </summary>
        private void CheckPurchaseOrderAccountAvailableAmount(int purchaseOrderAccountID,decimal oldlineItemTotal)
        {
            PurchaseOrderAccountInfo POAccountInfo = PurchaseOrderAccountInfo.GetInfo(purchaseOrderAccountID);
            decimal lineItemTotal = this.CalculateOrderLineItemTotal();
            decimal changeInLineItemTotal = 0;
            // A new line has a null old ID, so any set account counts as changed and the whole
            // total is treated as the increase.
            if (ReadProperty(PurchaseOrderAccountIDProperty) != ReadProperty(OldPurchaseOrderAccountIDProperty))
            {
                changeInLineItemTotal = -1 * lineItemTotal;
            }
            else
            {
                changeInLineItemTotal = oldlineItemTotal - lineItemTotal;
            }
            if (changeInLineItemTotal < 0)
            {
            	changeInLineItemTotal = -1 * changeInLineItemTotal;
                if (changeInLineItemTotal > POAccountInfo.AvailableAmount)
                {
                    throw new Exception(StringResources.POInsufficientFunds);
                }
                if (lineItemTotal + this.GetOtherChargeTotal() > POAccountInfo.MaxPurchaseLimit)
                {
                    throw new Exception(StringResources.PurchaseOrderAmountExceedsMaxPurchaseLimit);
                }
            }
        }

        /// <summary>
        /// Line total without other charges and without rounding: 10 × 2.50 + 5 + 1.25 = 31.25.
        /// </summary>
        private decimal CalculateOrderLineItemTotal()
        {
            return ReadProperty(OrderQtyProperty) * ReadProperty(UnitPriceProperty) +
                    ReadProperty(ShippingProperty) + ReadProperty(TaxCostProperty);
        }

        /// <summary>
        /// Creates and saves a vendor part that links the parent order's vendor to this part, then
        /// keeps the ID from the object that Save returns, since CSLA's Save returns a new
        /// instance.
        /// </summary>
        private void CreateVendorPart(Order parent)
        {
            VendorPart vendorPart = VendorPart.NewVendorPart();
            vendorPart.VendorID = parent.VendorID;
            vendorPart.PartID = ReadProperty(PartIDProperty);
            vendorPart.VendorPartNumber = ReadProperty(VendorPartNumberProperty);
            vendorPart.Comment = null;
            vendorPart = vendorPart.Save();
            LoadProperty(VendorPartIDProperty, vendorPart.VendorPartID);
        }


        /// <summary>
        /// Adds an unsaved charge to the in-memory list. It reaches the database only when
        /// UpdateChildren runs during a later save.
        /// </summary>
        public void AddOrderOtherCharge(int otherChargeTypeID, decimal unitPrice, decimal effectiveTaxRate, decimal taxCost, decimal orderQty)
        {
            OrderOtherCharge orderOtherCharge = OrderOtherCharge.NewOrderOtherCharge();
            orderOtherCharge.OtherChargeTypeID = otherChargeTypeID;
            orderOtherCharge.UnitPrice = unitPrice;
            orderOtherCharge.EffectiveTaxRate = effectiveTaxRate;
            orderOtherCharge.TaxCost = taxCost;
            orderOtherCharge.OrderQty = orderQty;
            ReadProperty(OrderOtherChargeListProperty).Add(orderOtherCharge);
        }

        /// <summary>
        /// Removes the first charge with the given ID. The loop breaks right after removal because
        /// changing the list invalidates its enumerator. If nothing matches, it throws.
        /// </summary>
        internal void RemoveOrderOtherCharge(int orderOtherChargeID)
        {
            bool deleted = false;
            foreach (OrderOtherCharge orderOtherCharge in ReadProperty(OrderOtherChargeListProperty))
            {
                if (orderOtherCharge.OrderOtherChargeID.Equals(orderOtherChargeID))
                {
                    ReadProperty(OrderOtherChargeListProperty).Remove(orderOtherCharge);
                    deleted = true;
                    break;
                }
            }
            if (deleted.Equals(false))
            {
                throw new Exception(string.Format(StringResources.EntityNotExist, "Order Other Charge"));
            }
        }

        /// <summary>
        /// Builds a receive line item from the arguments and appends it to this line's receive
        /// list. An account ID of 0 is stored as null, and null stays null.
        /// </summary>
        internal void AddReceiveLineItem(int invoiceID, string comment, decimal receiveQty, decimal unitPrice,
            decimal shipping, decimal effectiveTaxRate, decimal appliedTaxCost, decimal taxCost, DateTime receiveDate,
            bool isPackingSlip, int packingSlipID, int? purchaseOrderAccountID, int? creditCardAccountID,
            decimal otherChargeTotal, OrderOtherCharge orderOtherCharge,bool isFromInvoice,string emailList,
            string assetNumber, string organization,
            bool? isFromReceiveAll = null,bool skipInventoryInTransaction = false)
        {
            ReceiveLineItem receiveLineItem = ReceiveLineItem.NewReceiveLineItem();
            receiveLineItem.AppliedTaxCost = appliedTaxCost;
            receiveLineItem.EffectiveTaxRate = effectiveTaxRate;
            receiveLineItem.InvoiceID = invoiceID;
            receiveLineItem.ReceiveDate = receiveDate;
            receiveLineItem.Shipping = shipping;
            receiveLineItem.UnitPrice = unitPrice;
            receiveLineItem.ReceiveQty = receiveQty;
            receiveLineItem.Comment = comment;
            receiveLineItem.IsPackingSlip = isPackingSlip;
            receiveLineItem.PackingSlipID = packingSlipID;
            receiveLineItem.TaxCost = taxCost;

            // Comparing a nullable with 0 is false for null, so null falls through to the else
            // branch and is assigned unchanged.
            if (purchaseOrderAccountID == 0)
            {
                receiveLineItem.PurchaseOrderAccountID = null;
            }
            else
            {
                receiveLineItem.PurchaseOrderAccountID = purchaseOrderAccountID;
            }

            if (creditCardAccountID == 0)
            {
                receiveLineItem.CreditCardAccountID = null;
            }
            else
            {
                receiveLineItem.CreditCardAccountID = creditCardAccountID;
            }
            receiveLineItem.AssetNumber = assetNumber;
            receiveLineItem.OrganizationEx = organization;
            receiveLineItem.EmailList = emailList;
            receiveLineItem.OtherChargeTotal = otherChargeTotal;
            ReadProperty(ReceiveLineItemListProperty).Add(receiveLineItem);
            // When an order charge is given, a matching receive charge is created that copies its
            // tax, rate, type, quantity and price.
            if (orderOtherCharge != null)
            {
                ReceiveOtherCharge receiveOtherCharge = ReceiveOtherCharge.NewReceiveOtherCharge();
                receiveOtherCharge.TaxCost = orderOtherCharge.TaxCost;
                receiveOtherCharge.EffectiveTaxRate = orderOtherCharge.EffectiveTaxRate;
                receiveOtherCharge.OtherChargeTypeID = orderOtherCharge.OtherChargeTypeID;
                receiveOtherCharge.ReceiveQty = orderOtherCharge.OrderQty;
                receiveOtherCharge.UnitPrice = orderOtherCharge.UnitPrice;
                receiveLineItem.ReceiveOtherChargeList.Add(receiveOtherCharge);
            }
            // Extended grows only when the receipt does not come from an invoice. It adds quantity
            // × price + shipping + tax, plus either the first receive charge's quantity × price +
            // tax or, without a charge, otherChargeTotal. Example: 4 × 10 + 2 + 3 + 5 = 50; with a
            // 1 × 6 + 0.5 charge, the 5 becomes 6.5, giving 51.5.
            if (isFromInvoice == false)
            {
                receiveLineItem.Extended += (receiveLineItem.ReceiveQty * receiveLineItem.UnitPrice +
                                            receiveLineItem.Shipping + receiveLineItem.TaxCost +
                                            ((receiveLineItem.ReceiveOtherChargeList.Count > 0)? 
                                            ((receiveLineItem.ReceiveOtherChargeList[0].ReceiveQty * receiveLineItem.ReceiveOtherChargeList[0].UnitPrice) 
                                            + receiveLineItem.ReceiveOtherChargeList[0].TaxCost) : receiveLineItem.OtherChargeTotal));
            }
            // Both flags are set last, after the item is already in the list.
            receiveLineItem.IsFromReceiveAll = isFromReceiveAll;
            receiveLineItem.SkipInventoryInTransaction = skipInventoryInTransaction;
        }

        /// <summary>
        /// Same as the overload above, minus the email list, asset number and organization, which
        /// keep the values a new receive item starts with.
        /// </summary>
        internal void AddReceiveLineItem(int invoiceID, string comment, decimal receiveQty, decimal unitPrice,
            decimal shipping, decimal effectiveTaxRate, decimal appliedTaxCost, decimal taxCost, DateTime receiveDate,
            bool isPackingSlip, int packingSlipID, int? purchaseOrderAccountID, int? creditCardAccountID,
            decimal otherChargeTotal, OrderOtherCharge orderOtherCharge, bool isFromInvoice,
            bool? isFromReceiveAll = null, bool skipInventoryInTransaction = false)
        {
            ReceiveLineItem receiveLineItem = ReceiveLineItem.NewReceiveLineItem();
            receiveLineItem.AppliedTaxCost = appliedTaxCost;
            receiveLineItem.EffectiveTaxRate = effectiveTaxRate;
            receiveLineItem.InvoiceID = invoiceID;
            receiveLineItem.ReceiveDate = receiveDate;
            receiveLineItem.Shipping = shipping;
            receiveLineItem.UnitPrice = unitPrice;
            receiveLineItem.ReceiveQty = receiveQty;
            receiveLineItem.Comment = comment;
            receiveLineItem.IsPackingSlip = isPackingSlip;
            receiveLineItem.PackingSlipID = packingSlipID;
            receiveLineItem.TaxCost = taxCost;
            if (purchaseOrderAccountID == 0)
            {
                receiveLineItem.PurchaseOrderAccountID = null;
            }
            else
            {
                receiveLineItem.PurchaseOrderAccountID = purchaseOrderAccountID;
            }

            if (creditCardAccountID == 0)
            {
                receiveLineItem.CreditCardAccountID = null;
            }
            else
            {
                receiveLineItem.CreditCardAccountID = creditCardAccountID;
            }
            receiveLineItem.OtherChargeTotal = otherChargeTotal;
            ReadProperty(ReceiveLineItemListProperty).Add(receiveLineItem);
            if (orderOtherCharge != null)
            {
                ReceiveOtherCharge receiveOtherCharge = ReceiveOtherCharge.NewReceiveOtherCharge();
                receiveOtherCharge.TaxCost = orderOtherCharge.TaxCost;
                receiveOtherCharge.EffectiveTaxRate = orderOtherCharge.EffectiveTaxRate;
                receiveOtherCharge.OtherChargeTypeID = orderOtherCharge.OtherChargeTypeID;
                receiveOtherCharge.ReceiveQty = orderOtherCharge.OrderQty;
                receiveOtherCharge.UnitPrice = orderOtherCharge.UnitPrice;
                receiveLineItem.ReceiveOtherChargeList.Add(receiveOtherCharge);
            }
            // Same Extended formula as the first overload, so invoice-sourced receipts leave
            // Extended unchanged.
            if (isFromInvoice == false)
            {
                receiveLineItem.Extended += (receiveLineItem.ReceiveQty * receiveLineItem.UnitPrice +
                                            receiveLineItem.Shipping + receiveLineItem.TaxCost +
                                            ((receiveLineItem.ReceiveOtherChargeList.Count > 0)?
                                            ((receiveLineItem.ReceiveOtherChargeList[0].ReceiveQty * receiveLineItem.ReceiveOtherChargeList[0].UnitPrice) 
                                            + receiveLineItem.ReceiveOtherChargeList[0].TaxCost) : receiveLineItem.OtherChargeTotal));
            }
            receiveLineItem.IsFromReceiveAll = isFromReceiveAll;
            receiveLineItem.SkipInventoryInTransaction = skipInventoryInTransaction;
        }

        /// <summary>
        /// This variant takes the account IDs from this order line rather than from arguments, and
        /// it always increases Extended.
        /// </summary>
        internal void AddReceiveLineItem(int invoiceID, string comment, decimal receiveQty, decimal unitPrice,
            decimal shipping, decimal effectiveTaxRate, decimal appliedTaxCost, decimal taxCost, DateTime receiveDate,
            bool isPackingSlip, int packingSlipID, decimal otherChargeTotal, OrderOtherCharge orderOtherCharge)
        {
            ReceiveLineItem receiveLineItem = ReceiveLineItem.NewReceiveLineItem();
            receiveLineItem.AppliedTaxCost = appliedTaxCost;
            receiveLineItem.EffectiveTaxRate = effectiveTaxRate;
            receiveLineItem.InvoiceID = invoiceID;
            receiveLineItem.ReceiveDate = receiveDate;
            receiveLineItem.Shipping = shipping;
            receiveLineItem.UnitPrice = unitPrice;
            receiveLineItem.ReceiveQty = receiveQty;
            receiveLineItem.Comment = comment;
            receiveLineItem.IsPackingSlip = isPackingSlip;
            receiveLineItem.PackingSlipID = packingSlipID;
            receiveLineItem.TaxCost = taxCost;
            receiveLineItem.PurchaseOrderAccountID = ReadProperty(PurchaseOrderAccountIDProperty);
            receiveLineItem.CreditCardAccountID = ReadProperty(CreditCardAccountIDProperty);
            receiveLineItem.OtherChargeTotal = otherChargeTotal;
            ReadProperty(ReceiveLineItemListProperty).Add(receiveLineItem);
            if (orderOtherCharge != null)
            {
                ReceiveOtherCharge receiveOtherCharge = ReceiveOtherCharge.NewReceiveOtherCharge();
                receiveOtherCharge.TaxCost = orderOtherCharge.TaxCost;
                receiveOtherCharge.EffectiveTaxRate = orderOtherCharge.EffectiveTaxRate;
                receiveOtherCharge.OtherChargeTypeID = orderOtherCharge.OtherChargeTypeID;
                receiveOtherCharge.ReceiveQty = orderOtherCharge.OrderQty;
                receiveOtherCharge.UnitPrice = orderOtherCharge.UnitPrice;
                receiveLineItem.ReceiveOtherChargeList.Add(receiveOtherCharge);
            }
            // Without a receive charge this adds 0 rather than otherChargeTotal, so 4 × 10 + 2 + 3
            // gives 45.
            receiveLineItem.Extended += receiveLineItem.ReceiveQty * receiveLineItem.UnitPrice +
                    receiveLineItem.Shipping + receiveLineItem.TaxCost +
                    ((receiveLineItem.ReceiveOtherChargeList.Count > 0)?
                    ((receiveLineItem.ReceiveOtherChargeList[0].ReceiveQty * receiveLineItem.ReceiveOtherChargeList[0].UnitPrice) + receiveLineItem.ReceiveOtherChargeList[0].TaxCost):0);
        }

        /// <summary>
        /// Removes the first receive item with the given ID and stops iterating immediately, since
        /// the list changed. If nothing matches, it throws.
        /// </summary>
        internal void RemoveReceiveLineItem(int receiveLineItemID)
        {
            bool deleted=false;
            foreach (ReceiveLineItem receiveLineItem in ReadProperty(ReceiveLineItemListProperty))
            {
                if (receiveLineItem.ReceiveLineItemID.Equals(receiveLineItemID))
                {
                    ReadProperty(ReceiveLineItemListProperty).Remove(receiveLineItem);
                    deleted = true;
                    break;
                }
            }
            if (deleted.Equals(false))
            {
                throw new Exception(string.Format(StringResources.EntityNotExist,"Receive LineItem"));
            }
        }

        /// <summary>
        /// Sums the other charges as stored in the database by rereading this line, so unsaved
        /// in-memory changes to charges are not counted. A new line with ID 0 contributes 0.
        /// </summary>
        private decimal GetOtherChargeTotal()
        {
            decimal otherChargeTotal = 0;
            if (this.OrderLineItemID != 0)
            {
                OrderLineItem orderLineItem = OrderLineItem.GetOrderLineItem(this.OrderLineItemID);
                using (BypassPropertyChecks)
                {
                    foreach (OrderOtherCharge orderOtherCharge in orderLineItem.OrderOtherChargeList)
                    {
                        // Each charge is rounded to three places before it is added; for example,
                        // (2 × 3.5 + 0.7) + (1 × 10 + 0) = 17.7.
                        otherChargeTotal += Math.Round((orderOtherCharge.OrderQty * orderOtherCharge.UnitPrice) + orderOtherCharge.TaxCost, 3);
                    }
                }
            }
            return otherChargeTotal;
        }

        #endregion

        #endregion
    }
}
