using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Security;
using Csla.Data;
using FASTER.Business;
using FASTER.Application.Common;
using FASTER.Business.Vendor;
using FASTER.Business.Inventory;
using FASTER.Business.Accounting;

namespace FASTER.Business.Part
{
    [Serializable()]
    public class ReceiveLineItem : BusinessBase<ReceiveLineItem>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> ReceiveLineItemIDProperty = RegisterProperty<int>(c => c.ReceiveLineItemID);
        public int ReceiveLineItemID
        {
            get { return GetProperty(ReceiveLineItemIDProperty); }
        }

        /// <summary>
        /// Child_Insert overwrites this with the parent's OrderLineItemID. GetOrderLineItemInfo and
        /// UpdateOrderDeliveryStatus look up the order line and order through this value.
        /// </summary>
        private static readonly PropertyInfo<int> OrderLineItemIDProperty = RegisterProperty<int>(c => c.OrderLineItemID);
        public int OrderLineItemID
        {
            get { return GetProperty(OrderLineItemIDProperty); }
            set { SetProperty(OrderLineItemIDProperty, value); }
        }

        /// <summary>
        /// Loaded only by Fetch, and no setter exists, so a new child keeps 0 here. The update and
        /// delete inventory calls pass this value as the part.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(c => c.Comment);
        public string Comment
        {
            get { return GetProperty(CommentProperty); }
            set { SetProperty(CommentProperty, value); }
        }

        private static readonly PropertyInfo<decimal> ReceiveQtyProperty = RegisterProperty<decimal>(c => c.ReceiveQty);
        public decimal ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
            set { SetProperty(ReceiveQtyProperty, value); }
        }

        /// <summary>
        /// Snapshot of ReceiveQty taken in Fetch, 0 for new items. Update and the account methods
        /// read "OriginalReceiveQty - ReceiveQty" as the quantity given back. For example, 10
        /// loaded and 6 saved returns 4 units of encumbrance.
        /// </summary>
        private static readonly PropertyInfo<decimal> OriginalReceiveQtyProperty = RegisterProperty<decimal>(c => c.OriginalReceiveQty);
        public decimal OriginalReceiveQty
        {
            get { return GetProperty(OriginalReceiveQtyProperty); }
            set { SetProperty(OriginalReceiveQtyProperty, value); }
        }

        /// <summary>
        /// Snapshot of UnitPrice taken in Fetch. EditReceiveLineItemPerpetualLayer compares it with
        /// UnitPrice to decide whether the inventory transaction cost must be rewritten.
        /// </summary>
        private static readonly PropertyInfo<decimal> OriginalUnitPriceProperty = RegisterProperty<decimal>(c => c.OriginalUnitPrice);
        public decimal OriginalUnitPrice
        {
            get { return GetProperty(OriginalUnitPriceProperty); }
        }

        private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(c => c.UnitPrice);
        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
            set { SetProperty(UnitPriceProperty, value); }
        }

        private static readonly PropertyInfo<decimal> OriginalShippingProperty = RegisterProperty<decimal>(c => c.OriginalShipping);
        public decimal OriginalShipping
        {
            get { return GetProperty(OriginalShippingProperty); }
        }

        private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(c => c.Shipping);
        public decimal Shipping
        {
            get { return GetProperty(ShippingProperty); }
            set { SetProperty(ShippingProperty, value); }
        }

        private static readonly PropertyInfo<decimal> EffectiveTaxRateProperty = RegisterProperty<decimal>(c => c.EffectiveTaxRate);
        public decimal EffectiveTaxRate
        {
            get { return GetProperty(EffectiveTaxRateProperty); }
            set { SetProperty(EffectiveTaxRateProperty, value); }
        }

        private static readonly PropertyInfo<decimal> AppliedTaxCostProperty = RegisterProperty<decimal>(c => c.AppliedTaxCost);
        public decimal AppliedTaxCost
        {
            get { return GetProperty(AppliedTaxCostProperty); }
            set { SetProperty(AppliedTaxCostProperty, value); }
        }

        /// <summary>
        /// Snapshot of TaxCost from Fetch. It is compared with TaxCost, not with AppliedTaxCost,
        /// when deciding whether to update the transaction cost.
        /// </summary>
        private static readonly PropertyInfo<decimal> OriginalTaxCostProperty = RegisterProperty<decimal>(c => c.OriginalTaxCost);
        public decimal OriginalTaxCost
        {
            get { return GetProperty(OriginalTaxCostProperty); }
        }

        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        /// <summary>
        /// Fetch loads this straight from the ReceiveDate column into the backing field, with no
        /// conversion. DataPortal_Update compares it with ReceiveDate to decide whether the
        /// inventory transaction date must move.
        /// </summary>
        private static readonly PropertyInfo<DateTime> OriginalReceiveDateProperty = RegisterProperty<DateTime>(c => c.OriginalReceiveDate);
        public DateTime OriginalReceiveDate
        {
            get { return Function.ToLocalTime(GetProperty(OriginalReceiveDateProperty)); }
            set { SetProperty(OriginalReceiveDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<DateTime> ReceiveDateProperty = RegisterProperty<DateTime>(c => c.ReceiveDate);
        /// <summary>
        /// The backing field holds the value after Function.ToUtc, and the getter returns it
        /// through Function.ToLocalTime. The save code reads it with ReadProperty, so it works with
        /// the stored form and not the converted getter value.
        /// </summary>
        public DateTime ReceiveDate
        {
            get { return Function.ToLocalTime(GetProperty(ReceiveDateProperty)); }
            set { SetProperty(ReceiveDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// The receipt total as loaded, computed by CalculateReceiveLineItemTotal at the end of
        /// Fetch. For new items it is 0. The budget checks, the account updates and the variance
        /// formulas all measure change as the current total minus this value.
        /// </summary>
        private static readonly PropertyInfo<decimal> OldReceiveLineItemTotalProperty = RegisterProperty<decimal>(c => c.OldReceiveLineItemTotal);
        public decimal OldReceiveLineItemTotal
        {
            get { return GetProperty(OldReceiveLineItemTotalProperty); }
            set { SetProperty(OldReceiveLineItemTotalProperty, value); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> InvoiceIDProperty = RegisterProperty<int>(c => c.InvoiceID);
        public int InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
            set { SetProperty(InvoiceIDProperty, value); }
        }

        /// <summary>
        /// Sent as-is by SetParameters. UpdateExtendedCostCommand recomputes it from quantity,
        /// price, tax, shipping and the other charges.
        /// </summary>
        private static readonly PropertyInfo<decimal> ExtendedProperty = RegisterProperty<decimal>(c => c.Extended);
        public decimal Extended
        {
            get { return GetProperty(ExtendedProperty); }
            set { SetProperty(ExtendedProperty, value); }
        }

        /// <summary>
        /// When true, inserts also save a PackingSlipReceiveLineItem that links PackingSlipID to
        /// the new ReceiveLineItemID. Deletes remove that link first.
        /// </summary>
        private static readonly PropertyInfo<bool> IsPackingSlipProperty = RegisterProperty<bool>(c => c.IsPackingSlip);
        public bool IsPackingSlip
        {
            get { return GetProperty(IsPackingSlipProperty); }
            set { SetProperty(IsPackingSlipProperty, value); }
        }

        private static readonly PropertyInfo<int> PackingSlipIDProperty = RegisterProperty<int>(c => c.PackingSlipID);
        public int PackingSlipID
        {
            get { return GetProperty(PackingSlipIDProperty); }
            set { SetProperty(PackingSlipIDProperty, value); }
        }

        /// <summary>
        /// PurchaseOrderAccountID takes precedence over CreditCardAccountID in the insert and
        /// update budget checks. When both are set, only the purchase-order check runs.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderID);
        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
            set { SetProperty(PurchaseOrderIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> PurchaseOrderAccountIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderAccountID);
        public int? PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
            set { SetProperty(PurchaseOrderAccountIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(c => c.CreditCardAccountID);
        public int? CreditCardAccountID
        {
            get { return GetProperty(CreditCardAccountIDProperty); }
            set { SetProperty(CreditCardAccountIDProperty, value); }
        }

        /// <summary>
        /// Snapshot from Fetch. UpdatePurchaseOrderAccount skips all balance changes when this
        /// equals PurchaseOrderAccountID and the total has not changed.
        /// </summary>
        private static readonly PropertyInfo<int?> OldPurchaseOrderAccountIDProperty = RegisterProperty<int?>(c => c.OldPurchaseOrderAccountID);
        public int? OldPurchaseOrderAccountID
        {
            get { return GetProperty(OldPurchaseOrderAccountIDProperty); }
        }

        private static readonly PropertyInfo<int?> OldCreditCardAccountIDProperty = RegisterProperty<int?>(c => c.OldCreditCardAccountID);
        public int? OldCreditCardAccountID
        {
            get { return GetProperty(OldCreditCardAccountIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Fetch sets this to the sum of the loaded charges' OldReceiveOtherChargeTotal. It stays 0
        /// for new items. The budget checks subtract it so that already-charged amounts are not
        /// counted twice.
        /// </summary>
        private static readonly PropertyInfo<decimal> OtherChargeTotalProperty = RegisterProperty<decimal>(c => c.OtherChargeTotal);
        public decimal OtherChargeTotal
        {
            get { return GetProperty(OtherChargeTotalProperty); }
            set { SetProperty(OtherChargeTotalProperty, value); }
        }

        /// <summary>
        /// Always replaced with a fresh list by DataPortal_Create and Child_Create, or with the
        /// stored charges by Fetch. UpdateChildren saves it with this object as the parent.
        /// </summary>
        private static readonly PropertyInfo<ReceiveOtherChargeList> ReceiveOtherChargeListProperty = RegisterProperty<ReceiveOtherChargeList>(c => c.ReceiveOtherChargeList);
        public ReceiveOtherChargeList ReceiveOtherChargeList
        {
            get { return GetProperty(ReceiveOtherChargeListProperty); }
        }

        /// <summary>
        /// Filled from the credit-card account just before a save by
        /// CheckCreditCardAccountAvailableAmount, or in the credit-card delete path. The account
        /// methods copy it to the account's OldEncumbered before saving.
        /// </summary>
        private static readonly PropertyInfo<decimal> OldCreditCardEncumberedProperty = RegisterProperty<decimal>(c => c.OldCreditCardEncumbered);
        public decimal OldCreditCardEncumbered
        {
            get { return GetProperty(OldCreditCardEncumberedProperty); }
            set { SetProperty(OldCreditCardEncumberedProperty, value); }
        }

        private static readonly PropertyInfo<decimal> OldCreditCardExpendedProperty = RegisterProperty<decimal>(c => c.OldCreditCardExpended);
        public decimal OldCreditCardExpended
        {
            get { return GetProperty(OldCreditCardExpendedProperty); }
            set { SetProperty(OldCreditCardExpendedProperty, value); }
        }

        /// <summary>
        /// TransactionID, PreviousTransactionID and the New*, AdditionalComments and
        /// PriceAdjustmentReasonID values are never loaded by Fetch. Callers set them before a
        /// delete, where they are passed to the Transaction costing updates.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(c => c.TransactionID);
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
            set { SetProperty(TransactionIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> NewUnitPriceProperty = RegisterProperty<decimal>(c => c.NewUnitPrice);
        public decimal NewUnitPrice
        {
            get { return GetProperty(NewUnitPriceProperty); }
            set { SetProperty(NewUnitPriceProperty, value); }
        }

        private static readonly PropertyInfo<decimal> NewShippingProperty = RegisterProperty<decimal>(c => c.NewShipping);
        public decimal NewShipping
        {
            get { return GetProperty(NewShippingProperty); }
            set { SetProperty(NewShippingProperty, value); }
        }

        private static readonly PropertyInfo<decimal> NewTaxCostProperty = RegisterProperty<decimal>(c => c.NewTaxCost);
        public decimal NewTaxCost
        {
            get { return GetProperty(NewTaxCostProperty); }
            set { SetProperty(NewTaxCostProperty, value); }
        }

        private static readonly PropertyInfo<string> AdditionalCommentsProperty = RegisterProperty<string>(c => c.AdditionalComments);
        public string AdditionalComments
        {
            get { return GetProperty(AdditionalCommentsProperty); }
            set { SetProperty(AdditionalCommentsProperty, value); }
        }

        private static readonly PropertyInfo<int?> PreviousTransactionIDProperty = RegisterProperty<int?>(c => c.PreviousTransactionID);
        public int? PreviousTransactionID
        {
            get { return GetProperty(PreviousTransactionIDProperty); }
            set { SetProperty(PreviousTransactionIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PriceAdjustmentReasonIDProperty = RegisterProperty<int>(c => c.PriceAdjustmentReasonID);
        public int PriceAdjustmentReasonID
        {
            get { return GetProperty(PriceAdjustmentReasonIDProperty); }
            set { SetProperty(PriceAdjustmentReasonIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> AdjustmentTransactionIDProperty = RegisterProperty<int?>(c => c.AdjustmentTransactionID);
        public int? AdjustmentTransactionID
        {
            get { return GetProperty(AdjustmentTransactionIDProperty); }
            set { SetProperty(AdjustmentTransactionIDProperty, value); }
        }

        /// <summary>
        /// Passed to Invoice.SaveReOpenInvoice only by Child_Insert. The other save paths use the
        /// overload without it.
        /// </summary>
        private static readonly PropertyInfo<bool?> IsFromReceiveAllProperty = RegisterProperty<bool?>(c => c.IsFromReceiveAll);
        public bool? IsFromReceiveAll
        {
            get { return GetProperty(IsFromReceiveAllProperty); }
            set { SetProperty(IsFromReceiveAllProperty, value); }
        }

        /// <summary>
        /// Read only in Child_Insert. When true, AddPerpetualLayer writes no stock-receive
        /// inventory transaction.
        /// </summary>
        private static readonly PropertyInfo<bool> SkipInventoryInTransactionProperty = RegisterProperty<bool>(c => c.SkipInventoryInTransaction);
        public bool SkipInventoryInTransaction
        {
            get { return GetProperty(SkipInventoryInTransactionProperty); }
            set { SetProperty(SkipInventoryInTransactionProperty, value); }
        }

        #region From MobileService Inventory Services

        /// <summary>
        /// The setter uses LoadProperty, so assigning it runs no rules and does not mark the object
        /// dirty. AssetNumber, OrganizationEx and EmailList feed only SendMail.
        /// </summary>
        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { LoadProperty(AssetNumberProperty, value); }
        }

        public static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
            set { LoadProperty(OrganizationExProperty, value); }
        }

        public static readonly PropertyInfo<string> EmailListProperty = RegisterProperty<string>(c => c.EmailList);
        public string EmailList
        {
            get { return GetProperty(EmailListProperty); }
            set { LoadProperty(EmailListProperty, value); }
        }

        #endregion

        #endregion

        #region Authorization Rules

        /// <summary>
        /// No object authorization rules are registered.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// All four Can* methods return true, so the security checks in GetReceiveLineItem and Save
        /// never throw.
        /// </summary>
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
        /// Creates a child through the data portal, which runs Child_Create and leaves the item new
        /// with an empty other-charge list.
        /// </summary>
        internal static ReceiveLineItem NewReceiveLineItem()
        {
            return DataPortal.CreateChild<ReceiveLineItem>();
        }

        /// <summary>
        /// Root fetch by primary key. It runs DataPortal_Fetch, which throws DataPortalException
        /// when no row comes back.
        /// </summary>
        public static ReceiveLineItem GetReceiveLineItem( int receiveLineItemID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReceiveLineItem"));

            return DataPortal.Fetch<ReceiveLineItem>(receiveLineItemID);
        }

        private ReceiveLineItem()
        { /* Require use of factory methods */ }

        /// <summary>
        /// MarkOld is called before Fetch so that the loaded object is treated as existing, and a
        /// later save runs an update rather than an insert.
        /// </summary>
        internal ReceiveLineItem(NullableDataReader dr)
        {
            this.MarkOld();
            Fetch(dr);
        }

        /// <summary>
        /// Creates a child from a reader positioned on a row. It goes through
        /// Child_Create(NullableDataReader), so the result is marked old.
        /// </summary>
        internal static ReceiveLineItem NewReceiveLineItem(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<ReceiveLineItem>(rdr);
        }

        /// <summary>
        /// Deletion is checked only when IsDeleted is true. The edit check is made in every case
        /// before CSLA's Save decides between insert, update and delete.
        /// </summary>
        public ReceiveLineItem Save()
        {
            if (this.IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "ReceiveLineItem"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ReceiveLineItem"));

            return base.Save();
        }

        /// <summary>
        /// Runs on the client side of the data portal and only attaches an empty other-charge list.
        /// All other fields keep their defaults.
        /// </summary>
        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {

            LoadProperty(ReceiveOtherChargeListProperty, ReceiveOtherChargeList.NewReceiveOtherChargeList());
        }

        /// <summary>
        /// Sets the ID to 0 and attaches a new empty charge list before the base class marks the
        /// item new.
        /// </summary>
        protected override void Child_Create()
        {
            LoadProperty(ReceiveLineItemIDProperty, 0);
            LoadProperty(ReceiveOtherChargeListProperty, ReceiveOtherChargeList.NewReceiveOtherChargeList());
            base.Child_Create();
        }

        /// <summary>
        /// Child_Create runs first to set up defaults. MarkOld then makes the item existing, and
        /// Fetch overwrites the values and the charge list with the reader's data.
        /// </summary>
        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Loads one row through Inventory.ReceiveLineItemGet. Only the first row is read, and
        /// Fetch then loads the other charges with a separate query.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveLineItemID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.ReceiveLineItemGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            int _receiveLineItemID = rdr.GetInt32("ReceiveLineItemID");
            LoadProperty(ReceiveLineItemIDProperty, _receiveLineItemID);
            LoadProperty(OrderLineItemIDProperty, rdr.GetInt32("OrderLineItemID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
            LoadProperty(ReceiveQtyProperty, rdr.GetDecimal("ReceiveQty"));
            // Copying after loading gives OriginalReceiveQty the same value as ReceiveQty. Later
            // edits to ReceiveQty then show up as a difference.
            LoadProperty(OriginalReceiveQtyProperty, ReadProperty(ReceiveQtyProperty));
            LoadProperty(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty(ExtendedProperty, rdr.GetDecimal("Extended"));
            LoadProperty(ShippingProperty, rdr.GetDecimal("Shipping"));
            LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty(EffectiveTaxRateProperty, rdr.GetDecimal("EffectiveTaxRate"));
            // The single TaxCost column feeds both tax properties. This loads AppliedTaxCost and
            // then copies it into TaxCost.
            LoadProperty(AppliedTaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty(TaxCostProperty, ReadProperty(AppliedTaxCostProperty));
            LoadProperty(ReceiveDateProperty, rdr.GetDateTime("ReceiveDate"));
            LoadProperty(OriginalReceiveDateProperty, rdr.GetDateTime("ReceiveDate"));
            LoadProperty(InvoiceIDProperty, rdr.GetInt32("InvoiceID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(PurchaseOrderAccountIDProperty, rdr.GetNullableInt32("PurchaseOrderAccountID"));
            LoadProperty(CreditCardAccountIDProperty, rdr.GetNullableInt32("CreditCardAccountID"));
            LoadProperty(OriginalUnitPriceProperty, ReadProperty(UnitPriceProperty));
            LoadProperty(OriginalShippingProperty, ReadProperty(ShippingProperty));
            LoadProperty(OriginalTaxCostProperty, ReadProperty(TaxCostProperty));
            // With ReceiveQty 10, UnitPrice 2.5, Shipping 4 and AppliedTaxCost 1.2345, this stores
            // Math.Round(30.2345, 3) = 30.234 under default to-even rounding.
            LoadProperty(OldReceiveLineItemTotalProperty, this.CalculateReceiveLineItemTotal());
            LoadProperty(OldPurchaseOrderAccountIDProperty, ReadProperty(PurchaseOrderAccountIDProperty));
            LoadProperty(OldCreditCardAccountIDProperty, ReadProperty(CreditCardAccountIDProperty));
            // Uses the local ID because ReceiveLineItemID is read here from the reader's value
            // loaded above. The charges are loaded by a query per receipt.
            LoadProperty(ReceiveOtherChargeListProperty, ReceiveOtherChargeList.GetReceiveOtherChargeList(_receiveLineItemID));
            // Sums the loaded charges' OldReceiveOtherChargeTotal. An empty list gives 0.
            LoadProperty(OtherChargeTotalProperty, ReadProperty(ReceiveOtherChargeListProperty).Sum(item => item.OldReceiveOtherChargeTotal));
        }

        /// <summary>
        /// Insert path used when the parent OrderLineItem saves this child. Beyond the root insert,
        /// it writes the inventory layer and sends the receipt email, and it reports the new ID
        /// back to the parent.
        /// </summary>
        private void Child_Insert(OrderLineItem parent)
        {
            LoadProperty(OrderLineItemIDProperty, parent.OrderLineItemID);
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The budget check runs before any write, so insufficient funds or an exceeded
                // limit throws before the row is inserted.
                if (ReadProperty(PurchaseOrderAccountIDProperty).HasValue)
                {
                    this.CheckPurchaseOrderAccountAvailableAmount();
                }
                else if (ReadProperty(CreditCardAccountIDProperty).HasValue)
                {
                    this.CheckCreditCardAccountAvailableAmount();
                }

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemInsert"))
                {
                    // The procedure returns the new key and created date through output
                    // parameters. Only the key is read back.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReceiveLineItemID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", ReadProperty(InvoiceIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", ReadProperty(OrderLineItemIDProperty)));
                    this.SetParameters(ctx, cmd);

                    // Function.CheckRowsAffected receives the affected-row count and the
                    // ReceiveLineItemNew message before any dependent writes run.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReceiveLineItemNew, this);

                    // The new key is stored before the packing-slip link, the children and the
                    // inventory layer are written, because all of them refer to ReceiveLineItemID.
                    LoadProperty(ReceiveLineItemIDProperty, (int)cmd.Parameters["@p_ReceiveLineItemID"].Value);

                    // Also gives the parent order line the new receipt's ID.
                    parent.CurrentReceiveLineItemID = (int)cmd.Parameters["@p_ReceiveLineItemID"].Value;


                    // The packing-slip link is saved only when IsPackingSlip is set, using
                    // PackingSlipID together with the newly assigned ID.
                    if (ReadProperty(IsPackingSlipProperty))
                    {
                        PackingSlipReceiveLineItem _packingSlipReceiveLineItem = PackingSlipReceiveLineItem.NewPackingSlipReceiveLineItem();
                        if (_packingSlipReceiveLineItem != null)
                        {
                            _packingSlipReceiveLineItem.PackingSlipID = ReadProperty(PackingSlipIDProperty);
                            _packingSlipReceiveLineItem.ReceiveLineItemID = ReadProperty(ReceiveLineItemIDProperty);
                            _packingSlipReceiveLineItem = _packingSlipReceiveLineItem.Save();
                        }
                    }

                    // Other charges are saved after the parent ID exists, because
                    // DataPortal.UpdateChild passes this object as their parent.
                    UpdateChildren();

                    // Uses the parent's PartID and UnitID, since this object's PartID is not set
                    // on new items.
                    this.AddPerpetualLayer(parent.PartID, parent.UnitID, ReadProperty(SkipInventoryInTransactionProperty));
                    // Both account methods run, and each returns without changes when its own
                    // account ID is null.
                    this.UpdatePurchaseOrderAccount();
                    this.UpdateCreditCardAccount();
                    // Send receive email
                    this.SendMail();

                    //Reopen Invoice
                    Invoice invoice = Invoice.GetInvoice(ReadProperty(InvoiceIDProperty), true);
                    // The invoice is fetched again by InvoiceID and reopened last, after the
                    // receipt and the balances are written.
                    invoice.SaveReOpenInvoice(ReadProperty(IsFromReceiveAllProperty));
                   
                }
            }
        }

        /// <summary>
        /// Root insert path. It runs the same budget check, row insert, packing-slip link, child
        /// save, account updates and invoice reopen as Child_Insert. It writes no inventory layer,
        /// sends no email and sets no parent ID.
        /// </summary>
        protected override void DataPortal_Insert()
        {
                LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
                LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    if (ReadProperty(PurchaseOrderAccountIDProperty).HasValue)
                    {
                        this.CheckPurchaseOrderAccountAvailableAmount();
                    }
                    else if (ReadProperty(CreditCardAccountIDProperty).HasValue)
                    {
                        this.CheckCreditCardAccountAvailableAmount();
                    }

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemInsert"))
                    {
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReceiveLineItemID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", ReadProperty(InvoiceIDProperty)));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", ReadProperty(OrderLineItemIDProperty)));
                        this.SetParameters(ctx, cmd);

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReceiveLineItemNew, this);

                        LoadProperty(ReceiveLineItemIDProperty, (int)cmd.Parameters["@p_ReceiveLineItemID"].Value);

                        if (ReadProperty(IsPackingSlipProperty))
                        {
                            PackingSlipReceiveLineItem _packingSlipReceiveLineItem = PackingSlipReceiveLineItem.NewPackingSlipReceiveLineItem();
                            if (_packingSlipReceiveLineItem != null)
                            {
                                _packingSlipReceiveLineItem.PackingSlipID = ReadProperty(PackingSlipIDProperty);
                                _packingSlipReceiveLineItem.ReceiveLineItemID = ReadProperty(ReceiveLineItemIDProperty);
                                _packingSlipReceiveLineItem = _packingSlipReceiveLineItem.Save();
                            }
                        }

                        UpdateChildren();

                        this.UpdatePurchaseOrderAccount();
                        this.UpdateCreditCardAccount();

                        //Reopen Invoice
                        Invoice invoice = Invoice.GetInvoice(ReadProperty(InvoiceIDProperty), true);
                        invoice.SaveReOpenInvoice();
                    }
                }
        }

        /// <summary>
        /// Update path shared by root and child saves. The budget check runs first, then the row
        /// update and children, then the inventory corrections computed from the loaded snapshots,
        /// then account balances, transaction date, delivery status and invoice.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
                LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
                // Holds the ReceiveQty value as it was loaded, before the update is saved.
                decimal oldReceiveQty = ReadProperty(OriginalReceiveQtyProperty);

                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    if (ReadProperty(PurchaseOrderAccountIDProperty).HasValue)
                    {
                        this.CheckPurchaseOrderAccountAvailableAmount();
                    }
                    else if (ReadProperty(CreditCardAccountIDProperty).HasValue)
                    {
                        this.CheckCreditCardAccountAvailableAmount();
                    }

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemUpdate"))
                    {
                        // weighted average cost
                        Dictionary<int, decimal> fuelTransactionIDs = new Dictionary<int, decimal>();
                        // Fuel transactions are fetched before the row is updated, so the
                        // dictionary reflects the stored receipt.
                        // EditReceiveLineItemPerpetualLayer later passes it to UpdateFuelUnitCost.
                        fuelTransactionIDs = TransactionHelper.FetchFuelTransactions(ReadProperty(ReceiveLineItemIDProperty), ReadProperty(PartIDProperty));

                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveLineItemID", ReadProperty(ReceiveLineItemIDProperty)));

                        this.SetParameters(ctx, cmd);

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReceiveLineItemUpdate, this);

                        // Must run before UpdateChildren. It compares the in-memory charges with
                        // those still stored, and after the children are saved the two would
                        // match.
                        var _isChangeReceiveOtherChargeList = this.IsChangeReceiveOtherChargeList();

                        this.UpdateChildren();

                        // The third argument is the old per-unit cost. For example, 30.234 over an
                        // original quantity of 10 gives 3.0234. OriginalReceiveQty must be nonzero
                        // here, or decimal division throws DivideByZeroException.
                        this.EditReceiveLineItemPerpetualLayer(ReadProperty(PartIDProperty), _isChangeReceiveOtherChargeList, ReadProperty(OldReceiveLineItemTotalProperty) / this.OriginalReceiveQty, oldReceiveQty, fuelTransactionIDs);

                        this.UpdatePurchaseOrderAccount();
                        this.UpdateCreditCardAccount();

                        // update the transaction date if the receive date has changed
                        if (ReadProperty(OriginalReceiveDateProperty) != ReadProperty(ReceiveDateProperty))
                        {
                            // Passes the stored form of the new ReceiveDate. It is keyed by part,
                            // the StockReceive type and this receipt's ID.
                            TransactionHelper.UpdateTransactionDate(ReadProperty(PartIDProperty), InventoryTransactionType.StockReceive,
                                ReadProperty(ReceiveLineItemIDProperty), ReadProperty(ReceiveDateProperty));
                        }



                        // Any change in quantity from the loaded value calls
                        // UpdateOrderDeliveryStatus, whether the quantity rose or fell.
                        if (ReadProperty(OriginalReceiveQtyProperty) != ReadProperty(ReceiveQtyProperty))
                        {
                            UpdateOrderDeliveryStatus();
                        }

                        //Reopen Invoice
                        Invoice invoice = Invoice.GetInvoice(ReadProperty(InvoiceIDProperty), true);
                        // Reopens the invoice without the IsFromReceiveAll flag.
                        invoice.SaveReOpenInvoice();
                    }
                }
        }

        /// <summary>
        /// Child saves reuse the root update logic directly.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Update()
        {
            DataPortal_Update();
        }

        #region Delivery Status Mtd
        /// <summary>
        /// Looks up the order through the order line and sets its status to PartiallyReceived
        /// whenever called, whatever quantities remain. Called after quantity edits and after
        /// deletes.
        /// </summary>
        private void UpdateOrderDeliveryStatus()
        {
            Order order = Order.GetOrder(FASTER.BusinessInfo.Part.OrderLineItemInfo.GetInfo(ReadProperty(OrderLineItemIDProperty), false, true).OrderID, true);
            order.OrderDeliveryStatusID = (int)Application.Common.OrderDeliveryStatus.PartiallyReceived;
            order.Save();
        }
        #endregion

        #region Mail Control
        /// <summary>
        /// Sends the item receive email notification
        /// </summary>
        private void SendMail()
        {
            // Everything, including the order-line lookup, is inside the try. Any failure is
            // logged through the catch and does not stop Child_Insert.
            try
            {
                var orderLineItemInfo = GetOrderLineItemInfo();

                // A null, empty or whitespace EmailList sends nothing.
                if (!string.IsNullOrWhiteSpace(EmailList))
                {
                    var vendorPart = FASTER.BusinessInfo.Part.VendorPartInfo.GetInfo(orderLineItemInfo.VendorPartID);
                    var autoEmailSetting = FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(Application.Common.ApplicationSetting.NoReplyEmail);
                    // Uses the text "NA" in the body when the order line has no DocumentID.
                    string documentID = orderLineItemInfo.DocumentID.HasValue ? orderLineItemInfo.DocumentID.Value.ToString() : "NA";

                    // The format arguments follow the order of the placeholders in
                    // StringResources.ItemReceivedEmailBody. Reordering them changes which value
                    // appears where.
                    string MailContent = string.Format(StringResources.ItemReceivedEmailBody, orderLineItemInfo.PartNumber, orderLineItemInfo.Storeroom,
                                                       ReceiveQty, vendorPart.VendorName, vendorPart.VendorCode, AssetNumber, OrganizationEx, documentID);

                    var autoEmail = new Application.AutoEmail.AutoEmailSend(EmailList, string.Empty, autoEmailSetting.Value, MailContent, StringResources.ItemReceivedEmailSubject);
                    autoEmail.SendAutoEmail();
                }
            }

            catch (Exception ex)
            {
                // The exception is handed to ExceptionHandler with the EmailDeliveryFailed message
                // and is not rethrown.
                new Application.Common.ExceptionHandler().HandleException(ex, string.Format(ExceptionResources.EmailDeliveryFailed, ex.Message));
            }
        }
        #endregion
        
        /// <summary>
        /// Moves budget between encumbered and expended on purchase-order accounts after a receipt
        /// is inserted or edited. The amounts come from the change between OldReceiveLineItemTotal
        /// and the current total, and from the change in quantity. When the receipt's account
        /// differs from the order line's account, the order's account is credited or debited.
        /// </summary>
        private void UpdatePurchaseOrderAccount()
        {
            using (BypassPropertyChecks)
            {
                var orderLineItemInfo = GetOrderLineItemInfo();
                // Landed unit cost from the order line. UnitPrice 5, Shipping 20, TaxCost 10 and
                // OrderQty 10 give 5 + 2 + 1 = 8. OrderQty must be nonzero, and this is computed
                // even when no account is set.
                var orgUnitPrice = orderLineItemInfo.UnitPrice + (orderLineItemInfo.Shipping / orderLineItemInfo.OrderQty) + (orderLineItemInfo.TaxCost / orderLineItemInfo.OrderQty);

                // With no purchase-order account on the receipt, nothing changes.
                if (PurchaseOrderAccountID != null)
                {

                    var currentReceivingTotal = this.CalculateReceiveLineItemTotal();

                    // Skips the account reads and saves when neither the account nor the rounded
                    // total has changed. A new receipt always continues, because
                    // OldPurchaseOrderAccountID is null for it.
                    if (OldPurchaseOrderAccountID == PurchaseOrderAccountID && OldReceiveLineItemTotal == currentReceivingTotal)
                    {
                        return;
                    }

                    var polAcctInfo = PurchaseOrderAccount.Get((int)PurchaseOrderAccountID, true);
                    // A new receipt has an OldReceiveLineItemTotal of 0, so its whole current
                    // total is counted as new expenditure.
                    decimal OrgExpended = OldReceiveLineItemTotal;
                    decimal currentExpended = currentReceivingTotal - OrgExpended;

                    // use the pol account when the account has been defined and is the same account being decremented
                    if (orderLineItemInfo.PurchaseOrderAccountID.Equals(PurchaseOrderAccountID)) //same account
                    {
                        // New receipt: it releases the landed cost of the received units. For
                        // example, 4 units at 8 reduce Encumbered by 32.
                        if (OriginalReceiveQty == 0) //From new
                        {
                            polAcctInfo.Encumbered -= Math.Round(orgUnitPrice * (ReceiveQty), 3);
                        }

                        else if ((OriginalReceiveQty - ReceiveQty) != 0)
                        {
                            // Quantity edit: the per-unit order other charges are rebuilt before
                            // releasing or re-encumbering the quantity difference.
                            decimal orgOtherCost = 0;
                            foreach (var o in orderLineItemInfo.OtherChargeInfoList)
                            {
                                // Each charge contributes UnitPrice plus AppliedTaxRate spread
                                // over OrderQty. A charge of 3 with 2 over 10 units adds 3.2 per
                                // unit.
                                orgOtherCost += o.UnitPrice + (o.AppliedTaxRate / orderLineItemInfo.OrderQty);
                            }

                            // A positive difference, such as 10 received cut to 6, adds back 4 ×
                            // orgOtherCost, and the next line adds 4 × orgUnitPrice. A negative
                            // difference removes encumbrance.
                            polAcctInfo.Encumbered += Math.Round((OriginalReceiveQty - ReceiveQty) * orgOtherCost, 3);

                            polAcctInfo.Encumbered += Math.Round((OriginalReceiveQty - ReceiveQty) * orgUnitPrice, 3);
                        }

                        // Encumbered is clamped at 0, so amounts released beyond what remained are
                        // dropped.
                        if (polAcctInfo.Encumbered < 0)
                        {
                            polAcctInfo.Encumbered = 0;
                        }

                        // Expended moves by the change in total. For example, 30 now against 40
                        // before subtracts 10.
                        polAcctInfo.Expended += (currentReceivingTotal - OrgExpended);

                    }
                    else
                    {
                        // The receipt's account differs from the order line's. When the order line
                        // has no account, only the Save below runs, with no amounts changed.
                        if (orderLineItemInfo.PurchaseOrderAccountID != null)
                        {
                            // Same quantity on an existing receipt: only this account's
                            // expenditure moves, and the order's account is left alone.
                            if ((ReceiveQty - OriginalReceiveQty) == 0 && !IsNew)
                            {
                                polAcctInfo.Expended += currentReceivingTotal - OrgExpended;
                            }
                            else
                            {
                                // The order line's account holds the encumbrance and is adjusted
                                // by the change in total, then saved separately from polAcctInfo.
                                var infoPol = PurchaseOrderAccount.Get((int)orderLineItemInfo.PurchaseOrderAccountID, true);

                                // Total fell, for example 40 to 30: 10 goes back to the order
                                // account's encumbrance and this account's Expended drops by 10.
                                if (OldReceiveLineItemTotal > currentReceivingTotal)
                                {
                                    infoPol.Encumbered += OldReceiveLineItemTotal - currentReceivingTotal;
                                    polAcctInfo.Expended += currentReceivingTotal - OrgExpended;
                                }
                                else
                                {
                                    infoPol.Encumbered -= currentReceivingTotal - OldReceiveLineItemTotal;

                                    if (infoPol.Encumbered < 0)
                                    {
                                        infoPol.Encumbered = 0;
                                    }
                                    polAcctInfo.Expended += currentReceivingTotal - OrgExpended;
                                }

                                infoPol.Save();
                            }
                        }
                    }

                    // Saved even when the order line has no account, in which case no property on
                    // it was changed.
                    polAcctInfo.Save();
                }
            }
        }
        
        /// <summary>
        /// Credit-card counterpart of UpdatePurchaseOrderAccount with three differences. The
        /// encumbrance amounts are not rounded. LineItemCost is set from the variance helpers or
        /// from the total. The OldEncumbered/OldExpended values captured by the budget check are
        /// copied to the account before it is saved.
        /// </summary>
        private void UpdateCreditCardAccount()
        {
            using (BypassPropertyChecks)
            {
                var orderLineItemInfo = GetOrderLineItemInfo();
                var orgUnitPrice = orderLineItemInfo.UnitPrice + (orderLineItemInfo.Shipping / orderLineItemInfo.OrderQty) + (orderLineItemInfo.TaxCost / orderLineItemInfo.OrderQty);

                if (CreditCardAccountID != null)
                {
                    var currentReceivingTotal = this.CalculateReceiveLineItemTotal();

                    if (OldCreditCardAccountID == CreditCardAccountID && OldReceiveLineItemTotal == currentReceivingTotal)
                    {
                        return;
                    }

                    var ccAcctInfo = CreditCardAccount.Get((int)CreditCardAccountID);
                    decimal OrgExpended = OldReceiveLineItemTotal;
                    decimal currentExpended = currentReceivingTotal - OrgExpended;

                    // Compares the order line's card account with the receipt's value. The
                    // variance helpers turn the landed-cost difference into LineItemCost.
                    if (orderLineItemInfo.CreditCardAccountID.Equals(CreditCardAccountID.Value))
                    {
                        var roLineItems = FASTER.BusinessInfo.Part.ReceiveOtherChargeInfoList.GetReceiveOtherChargeInfoList(ReceiveLineItemID);

                        // CalculateTotalVariance is negated and the other-charge variance added.
                        // LineItemCost is assigned only when the result is nonzero, so a zero
                        // result keeps the account's existing value.
                        var lineItemCost = (-1 * CalculateTotalVariance(orderLineItemInfo)) + CalculateOrderOtherChargeVariance(orderLineItemInfo, roLineItems);

                        if (lineItemCost != 0)
                        {
                            ccAcctInfo.LineItemCost = lineItemCost;
                        }

                        // New receipt: it releases the landed cost of the received units,
                        // unrounded. For example, 8 × 4 = 32.
                        if (OriginalReceiveQty == 0) //From new
                        {
                            ccAcctInfo.Encumbered -= (orgUnitPrice * ReceiveQty);
                        }
                        else if ((OriginalReceiveQty - ReceiveQty) != 0)
                        {
                            decimal orgOtherCost = 0;
                            
                            // Quantity edit: the unit cost and the order other charges for the
                            // returned quantity go back to the encumbrance, or are taken out of it
                            // if the quantity rose.
                            ccAcctInfo.Encumbered += (OriginalReceiveQty - ReceiveQty) * orgUnitPrice;

                            foreach (var o in orderLineItemInfo.OtherChargeInfoList)
                            {
                                orgOtherCost += o.UnitPrice + (o.AppliedTaxRate / orderLineItemInfo.OrderQty);
                            }

                            ccAcctInfo.Encumbered += (OriginalReceiveQty - ReceiveQty) * orgOtherCost;
                        }

                        if (ccAcctInfo.Encumbered < 0)
                        {
                            ccAcctInfo.Encumbered = 0;
                        }

                        // Subtracting old minus current is the same as adding current minus old.
                        // For example, 40 before and 30 now subtracts 10.
                        ccAcctInfo.Expended -= (OldReceiveLineItemTotal - currentReceivingTotal);
                    }
                    else
                    {
                        if (orderLineItemInfo.CreditCardAccountID.HasValue)
                        {
                            // An existing receipt with the same quantity only moves expenditure on
                            // the receipt's card.
                            if ((ReceiveQty - OriginalReceiveQty) == 0 && !IsNew)
                            {
                                ccAcctInfo.Expended += currentReceivingTotal - OrgExpended;
                            }
                            else
                            {
                                var infoCC = CreditCardAccount.Get((int)orderLineItemInfo.CreditCardAccountID);

                                if (OldReceiveLineItemTotal > currentReceivingTotal)
                                {
                                    infoCC.Encumbered += OldReceiveLineItemTotal - currentReceivingTotal;
                                    ccAcctInfo.Expended += currentReceivingTotal - OrgExpended;
                                }
                                else
                                {
                                    infoCC.Encumbered -= currentReceivingTotal - OldReceiveLineItemTotal;

                                    if (infoCC.Encumbered < 0)
                                    {
                                        infoCC.Encumbered = 0;
                                    }
                                    ccAcctInfo.Expended += currentReceivingTotal - OrgExpended;
                                }

                                // Only for new receipts charged to a card other than the order's:
                                // the order's card records the negative total and the receipt's
                                // card the positive total.
                                if (IsNew)
                                {
                                    infoCC.LineItemCost = -currentReceivingTotal;
                                    ccAcctInfo.LineItemCost = currentReceivingTotal;
                                }

                                infoCC.Save();
                            }
                        }
                    }

                    // Passes the balances read during the budget check. When the purchase-order
                    // check ran instead, these are whatever values the properties already held.
                    ccAcctInfo.OldEncumbered = OldCreditCardEncumbered;
                    ccAcctInfo.OldExpended = OldCreditCardExpended;

                    ccAcctInfo.Save();
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveQty", ReceiveQty));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", Comment));
                // Sends the stored form of ReceiveDate rather than the getter's converted value.
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveDate", ReadProperty(ReceiveDateProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Shipping", Shipping));
                cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveTaxRate", EffectiveTaxRate));
                // The database tax column receives AppliedTaxCost, and Fetch loads both tax
                // properties from it.
                cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", AppliedTaxCost));
                cmd.Parameters.Add(ctx.CreateParameter("@p_UnitPrice", UnitPrice));
                // The current CSLA user's identity name is passed to the procedure as context
                // information.
                cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardAccountID", CreditCardAccountID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderAccountID", PurchaseOrderAccountID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Extended", this.Extended));
            }
        }

        /// <summary>
        /// Deletes by this object's own ID. The criteria value is otherwise unused, because
        /// DataPortal_Delete works from the loaded properties.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(ReceiveLineItemIDProperty));
        }

        /// <summary>
        /// The order is fixed. Charge and fuel data are read while the children still exist. The
        /// costing records are adjusted and the inventory layer removed. The children are deleted,
        /// then the packing-slip link, then the row. Account amounts are restored, and the order
        /// status and costing references are updated last.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (BypassPropertyChecks)
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Read before HandleChildren clears the charges, so the credit-card variance
                    // still sees which charge types this receipt carried.
                    var roLineItems = FASTER.BusinessInfo.Part.ReceiveOtherChargeInfoList.GetReceiveOtherChargeInfoList(ReceiveLineItemID);

                    // weighted average cost
                    Dictionary<int, decimal> fuelTransactionIDs = new Dictionary<int, decimal>();
                    // Fetched before the inventory layer is deleted. The dictionary is handed to
                    // DeletePerpetualLayer.
                    fuelTransactionIDs = TransactionHelper.FetchFuelTransactions(ReadProperty(ReceiveLineItemIDProperty), ReadProperty(PartIDProperty));

                    // The costing method comes from an application setting converted to an int. A
                    // non-numeric value throws FormatException before any change is made.
                    var costMethod = (CostingMethodType)Convert.ToInt32(FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(Application.Common.ApplicationSetting.CostingMethod).Value);

                    // Average costing updates the transaction reference and LIFO updates the item
                    // transaction cost. Other methods skip both and go straight to the layer
                    // deletion.
                    if (costMethod == CostingMethodType.Average)
                        this.UpdateTransactionReference(this.PartID);
                    else if (costMethod == CostingMethodType.LIFO)
                        this.UpdateItemTransactionCost(this.PartID);

                    // The layer deletion is given OldReceiveLineItemTotal and
                    // AdjustmentTransactionID along with the costing method.
                    this.DeletePerpetualLayer(this.PartID, costMethod, fuelTransactionIDs);
                    // Clearing and saving the list deletes the stored other charges before the
                    // receipt row that they belong to.
                    this.HandleChildren();
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemDelete"))
                    {
                        // first delete packing slip item receiving detail if item coming from packing slip
                        if (this.IsPackingSlip)
                        {
                            // The link is looked up by packing slip and receipt ID, and only a
                            // non-null result is deleted.
                            PackingSlipReceiveLineItem _packingSlipReceiveLineItem = PackingSlipReceiveLineItem.GetPackingSlipReceiveLineItem(PackingSlipID, this.ReceiveLineItemID);
                            if (_packingSlipReceiveLineItem != null)
                            {
                                // Delete is called on the clone and the clone is saved. The
                                // returned object replaces the local reference.
                                var _psReceiveLineItemClone = _packingSlipReceiveLineItem.Clone();
                                _psReceiveLineItemClone.Delete();
                                _packingSlipReceiveLineItem = _psReceiveLineItemClone.Save();
                            }
                        }

                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveLineItemID", this.ReceiveLineItemID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReceiveLineItemDelete, this);

                        // Read after the row delete. The order line and its charges are separate
                        // records and are still available.
                        var orderLineItemInfo = GetOrderLineItemInfo();
                        var orgUnitPrice = orderLineItemInfo.UnitPrice + (orderLineItemInfo.Shipping / orderLineItemInfo.OrderQty) + (orderLineItemInfo.TaxCost / orderLineItemInfo.OrderQty);

                        // Purchase-order restoration runs only when both the order line and the
                        // receipt have an account. Otherwise the credit-card branch is tried.
                        if (orderLineItemInfo.PurchaseOrderAccountID != null && PurchaseOrderAccountID != null)
                        {
                            var infoPolA = PurchaseOrderAccount.Get((int)PurchaseOrderAccountID, true);

                            // Same account: expenditure drops by the old total, and the landed
                            // cost plus other charges of the received units return to the
                            // encumbrance.
                            if (orderLineItemInfo.PurchaseOrderAccountID.Value == (int)PurchaseOrderAccountID)
                            {
                                decimal orgOtherCost = 0;

                                infoPolA.Expended -= (OldReceiveLineItemTotal);

                                // For 4 units at a landed cost of 8, 32 is re-encumbered, rounded
                                // to three places.
                                infoPolA.Encumbered += Math.Round(orgUnitPrice * (ReceiveQty), 3);

                                foreach (var o in orderLineItemInfo.OtherChargeInfoList)
                                {
                                    orgOtherCost += o.UnitPrice + (o.AppliedTaxRate / orderLineItemInfo.OrderQty);
                                }

                                infoPolA.Encumbered += Math.Round(ReceiveQty * orgOtherCost, 3);

                                infoPolA = infoPolA.Save();
                            }
                            else
                            {
                                // Different accounts: the receipt's account loses the expenditure,
                                // and the order's account regains the encumbrance for ReceiveQty.
                                infoPolA.Expended -= (OldReceiveLineItemTotal);

                                var infoPol = PurchaseOrderAccount.Get(orderLineItemInfo.PurchaseOrderAccountID.Value, true);

                                decimal orgOtherCost = 0;
                                foreach (var o in orderLineItemInfo.OtherChargeInfoList)
                                {
                                    orgOtherCost += o.UnitPrice + (o.AppliedTaxRate / orderLineItemInfo.OrderQty);
                                }
                                // Unit cost and other charges are added before multiplying, in a
                                // single rounding. For example, (8 + 3.2) × 4 = 44.8.
                                infoPol.Encumbered += Math.Round((orgUnitPrice + orgOtherCost) * (ReceiveQty), 3);

                                infoPolA = infoPolA.Save();

                                infoPol = infoPol.Save();
                                
                            }
                        }
                        else if (CreditCardAccountID != null)
                        {
                            // Card restoration runs only when the order line also has a card
                            // account.
                            if (orderLineItemInfo.CreditCardAccountID != null)
                            {
                                var infoCcA = CreditCardAccount.Get((int)CreditCardAccountID);

                                // The card balances are read before any change, so the Old values
                                // passed with the save reflect the account as it stood before the
                                // delete.
                                var pccInfo = FASTER.BusinessInfo.Accounting.CreditCardAccountInfo.GetInfo((int)this.CreditCardAccountID);

                                // Without the negation used on update. The delete runs with
                                // IsDeleted true, so the other-charge variance is multiplied by
                                // ReceiveQty rather than by a quantity difference.
                                var lineItemCost = CalculateTotalVariance(orderLineItemInfo) + CalculateOrderOtherChargeVariance(orderLineItemInfo, roLineItems);

                                if (lineItemCost != 0)
                                {
                                    infoCcA.LineItemCost = lineItemCost;
                                }

                                // Same card: expenditure drops by the old total, and the unit cost
                                // and other charges of the received units return to the
                                // encumbrance.
                                if (orderLineItemInfo.CreditCardAccountID.Value == (int)CreditCardAccountID)
                                {
                                    decimal orgOtherCost = 0;
                                    
                                    infoCcA.Expended -= (OldReceiveLineItemTotal);

                                    infoCcA.Encumbered += orgUnitPrice * ReceiveQty;
                                    foreach (var o in orderLineItemInfo.OtherChargeInfoList)
                                    {
                                        orgOtherCost += o.UnitPrice + (o.AppliedTaxRate / orderLineItemInfo.OrderQty);
                                    }

                                    infoCcA.Encumbered += ReceiveQty * orgOtherCost;

                                    // OldCreditCardExpended adds back the other-charge cost of the
                                    // received units to the balance that was read earlier.
                                    this.OldCreditCardEncumbered = pccInfo.Encumbered;
                                    this.OldCreditCardExpended = pccInfo.Expended + (ReceiveQty * (orgOtherCost));

                                    infoCcA.OldEncumbered = this.OldCreditCardEncumbered;
                                    infoCcA.OldExpended = this.OldCreditCardExpended;

                                    infoCcA = infoCcA.Save();
                                }
                                else
                                {
                                    // Different cards: the receipt's card loses the expenditure,
                                    // and the order's card regains the encumbrance. LineItemCost
                                    // moves the unit cost from one card to the other.
                                    infoCcA.Expended -= (OldReceiveLineItemTotal);

                                    var infoCC = CreditCardAccount.Get(orderLineItemInfo.CreditCardAccountID.Value);

                                    decimal orgOtherCost = 0;
                                    foreach (var o in orderLineItemInfo.OtherChargeInfoList)
                                    {
                                        orgOtherCost += o.UnitPrice + (o.AppliedTaxRate / orderLineItemInfo.OrderQty);
                                    }

                                    infoCC.Encumbered += (orgUnitPrice + orgOtherCost) * ReceiveQty;

                                    // Overwrites the variance value set above with the negative
                                    // unit cost for the received quantity.
                                    infoCcA.LineItemCost = -orgUnitPrice * ReceiveQty;
                                    infoCC.LineItemCost = orgUnitPrice * ReceiveQty;

                                    infoCcA = infoCcA.Save();
                                    infoCC = infoCC.Save();
                                }
                            }
                        }
                    }

                    // handle the transaction necessary to update receive line item work
                    TransactionHelper.UpdateTransactionOtherCharge(PartID, ReceiveLineItemID, this.ReadProperty(OldReceiveLineItemTotalProperty), 0, this.ReadProperty(AdjustmentTransactionIDProperty));
                    // Called after every delete, which sets the order to PartiallyReceived.
                    UpdateOrderDeliveryStatus();
                    // delete transaction reference
                    if (costMethod == CostingMethodType.Average)
                    {
                        // Only Average costing removes the transaction reference. The matching
                        // reference was updated at the start of the delete.
                        DeleteTransactionReference(PartID);
                    }
                }
            }
        }

        /// <summary>
        /// Child deletes reuse the root delete path.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            DataPortal_DeleteSelf();
        }

        /// <summary>
        /// Saves the other-charge list as a child of this object, through DataPortal.UpdateChild
        /// with this object as the parent argument.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void UpdateChildren()
        {
            DataPortal.UpdateChild(ReadProperty(ReceiveOtherChargeListProperty), this);
        }
        
        /// <summary>
        /// Clears the list and saves it. This is used on delete to remove every stored charge.
        /// </summary>
        private void HandleChildren()
        {
            ReadProperty(ReceiveOtherChargeListProperty).Clear();
            this.UpdateChildren();
        }
        #endregion

        #region methods

        /// <summary>
        /// Adds a new, unsaved charge to the list. It is stored on the next UpdateChildren, which
        /// runs during insert or update.
        /// </summary>
        internal void AddReceiveOtherCharge(int otherChargeTypeID, decimal unitPrice, decimal effectiveTaxRate, decimal appliedTaxCost)
        {
            ReceiveOtherCharge roc = ReceiveOtherCharge.NewReceiveOtherCharge();
            roc.OtherChargeTypeID = otherChargeTypeID;
            roc.UnitPrice = unitPrice;
            roc.EffectiveTaxRate = effectiveTaxRate;
            roc.TaxCost = appliedTaxCost;

            this.ReadProperty(ReceiveOtherChargeListProperty).Add(roc);
        }
        /// <summary>
        /// Removes the first charge with a matching ReceiveOtherChargeID. The removal is stored
        /// when the list is next saved.
        /// </summary>
        internal void RemoveReceiveOtherCharge(int receiveOtherChargeID)
        {
            var found = false;

            foreach (var rec in this.ReadProperty(ReceiveOtherChargeListProperty))
            {
                if (rec.ReceiveOtherChargeID.Equals(receiveOtherChargeID))
                {
                    this.ReadProperty(ReceiveOtherChargeListProperty).Remove(rec);
                    found = true;
                    // The loop exits right after removing the item, so it does not continue over a
                    // collection that has just been changed.
                    break;
                }
            }

            // No match throws an exception with the EntityNotExist message, and the list is left
            // unchanged.
            if (!found.Equals(true))
            {
                throw new Exception(string.Format(StringResources.EntityNotExist, "Receive Other Charge"));
            }
        }

        #endregion
        #region Perpetual Layers Creation

        /// <summary>
        /// Writes the stock-receive inventory transaction for a new receipt, in the part's stock
        /// unit when the order line uses the part's unit of order.
        /// </summary>
        private void AddPerpetualLayer(int partID, int unitID, bool skipInventoryInTransaction)
        {
              

            var psInfo = FASTER.BusinessInfo.Part.PartPriceSettingInfo.GetInfo(partID);
            var conversion = 1;

            // Conversion applies only when the order line's unit is the part's unit of order. For
            // example, a multiplier of 12 turns 3 units at 24 into 36 units at 2. Shipping and tax
            // are passed unconverted.
            if (psInfo.UnitOfOrder == unitID)
            {
                conversion = psInfo.UnitMultiplier;
            }

            // SkipInventoryInTransaction suppresses the inventory transaction, and nothing else is
            // written in its place.
            if (!skipInventoryInTransaction)
            {
                TransactionHelper.CreateInventoryInTransaction(Application.Common.InventoryTransactionType.StockReceive,
                                                            this.ReadProperty(ReceiveDateProperty),
                                                            partID,
                                                            this.ReceiveLineItemID,
                                                            this.ReceiveQty * conversion,
                                                            this.UnitPrice / conversion,
                                                            this.Shipping,
                                                            this.TaxCost);
            }
           

        }
       
        /// <summary>
        /// Removes the receipt's inventory transaction by part and receipt ID, passing the loaded
        /// total, the costing method, the fuel transactions and AdjustmentTransactionID.
        /// </summary>
        private void DeletePerpetualLayer(int partID, Application.Common.CostingMethodType costingMethod,
            Dictionary<int, decimal> fuelTransactionIDs = null)
        {

            TransactionHelper.DeleteReceiveLineItemTransaction(partID, this.ReceiveLineItemID, this.ReadProperty(OldReceiveLineItemTotalProperty), null, costingMethod, fuelTransactionIDs, this.ReadProperty(AdjustmentTransactionIDProperty));
            
        }

        /// <summary>
        /// Used for LIFO deletes. It passes the caller-supplied TransactionID,
        /// PreviousTransactionID and New* cost values to Transaction.UpdateItemTransactionCost.
        /// </summary>
        private void UpdateItemTransactionCost(int partID)
        {
            Transaction.UpdateItemTransactionCost(partID, this.ReadProperty(TransactionIDProperty), this.ReadProperty(PreviousTransactionIDProperty),
                                                    this.ReadProperty(NewUnitPriceProperty), this.ReadProperty(NewTaxCostProperty), this.ReadProperty(NewShippingProperty),
                                                    this.ReadProperty(AdditionalCommentsProperty), this.ReadProperty(PriceAdjustmentReasonIDProperty));
        }

        /// <summary>
        /// Used for Average deletes. It passes the current ReceiveQty and AdjustmentTransactionID
        /// along with the caller-supplied New* values.
        /// </summary>
        private void UpdateTransactionReference(int partID)
        {
            Transaction.UpdateTransactionReference(this.ReadProperty(TransactionIDProperty), partID, this.ReadProperty(ReceiveQtyProperty),
                                                    this.ReadProperty(AdjustmentTransactionIDProperty), this.ReadProperty(NewUnitPriceProperty),
                                                    this.ReadProperty(NewShippingProperty), this.ReadProperty(NewTaxCostProperty),
                                                    this.ReadProperty(AdditionalCommentsProperty), this.ReadProperty(PriceAdjustmentReasonIDProperty));
        }

        /// <summary>
        /// Removes the Average costing reference between TransactionID and PreviousTransactionID
        /// once the delete has finished.
        /// </summary>
        private void DeleteTransactionReference(int partID)
        {
            Transaction.DeleteTransactionReference(this.ReadProperty(TransactionIDProperty), partID, this.ReadProperty(PreviousTransactionIDProperty));
        }

        /// <summary>
        /// Applies edits to the existing inventory transaction in three independent steps:
        /// quantity, unit cost, and other charges, plus fuel unit cost when fuel transactions
        /// exist. Each step runs only when its loaded snapshot differs from the current value.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void EditReceiveLineItemPerpetualLayer(int partID, bool isChangeReceiveOtherChargeList, decimal oldReceiveLineItemTotal,
            decimal oldReceiveQty, Dictionary<int,decimal> fuelTransactionID = null)
        {
            // update perpetual layer
            var psInfo = FASTER.BusinessInfo.Part.PartPriceSettingInfo.GetInfo(partID);
            // The unit comes from the stored order line rather than a parent object, because
            // updates can run without one.
            var unitID = FASTER.BusinessInfo.Part.OrderLineItemInfo.GetUnitID(ReadProperty(OrderLineItemIDProperty));
            var conversion = 1;

            if (psInfo.UnitOfOrder == unitID)
            {
                conversion = psInfo.UnitMultiplier;
            }

            // Holds the quantity given back. For example, 10 loaded and 6 now gives 4, and the
            // call below passes -4 × conversion.
            var receiveQty = ReadProperty(OriginalReceiveQtyProperty) - ReadProperty(ReceiveQtyProperty);

            // update receive line item quantity
            if (ReadProperty(OriginalReceiveQtyProperty) != ReadProperty(ReceiveQtyProperty))
            {
                // Passes the new stored receive date, the old per-unit cost and the quantity as it
                // was loaded.
                TransactionHelper.UpdateReceiveLineItemsTransactionsQty(partID, ReadProperty(ReceiveLineItemIDProperty),
                    (-receiveQty) * conversion, this.ReadProperty(ReceiveDateProperty),oldReceiveLineItemTotal,oldReceiveQty);
            }

            // A change to any of unit price, shipping or TaxCost rewrites the transaction cost,
            // using the converted unit price.
            if (ReadProperty(OriginalUnitPriceProperty) != ReadProperty(UnitPriceProperty) ||
                ReadProperty(OriginalShippingProperty) != ReadProperty(ShippingProperty) ||
                ReadProperty(OriginalTaxCostProperty) != ReadProperty(TaxCostProperty))
            {
                TransactionHelper.UpdateTransactionCost(partID,
                                                            this.ReceiveLineItemID,
                                                            InventoryTransactionType.StockReceive,
                                                            this.UnitPrice / conversion,
                                                            this.Shipping,
                                                            this.TaxCost,
                                                            InventoryTransactionStatus.Modified,
                                                            oldReceiveLineItemTotal,
                                                            this.OriginalReceiveQty);
            }

            // Other-charge changes are passed with the loaded total and a new value of 0.
            if (isChangeReceiveOtherChargeList)
            {
                TransactionHelper.UpdateTransactionOtherCharge(partID, ReceiveLineItemID, ReadProperty(OldReceiveLineItemTotalProperty), 0);
            }

            // Runs only when the caller supplies a fuel transaction dictionary.
            if (fuelTransactionID != null)
            {
                TransactionHelper.UpdateFuelUnitCost(partID, ReadProperty(ReceiveLineItemIDProperty), fuelTransactionID, false);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Throws before any write when the change in this receipt's cost exceeds what the card
        /// still has, or when the receipt exceeds the card's MaxPurchaseLimit. It also records the
        /// card's current balances in OldCreditCardEncumbered/Expended for UpdateCreditCardAccount.
        /// CreditCardAccountID must have a value.
        /// </summary>
        private void CheckCreditCardAccountAvailableAmount()
        {
            decimal otherChargeTotal = 0;
            decimal otherChargeUnitPriceTotal = 0;

            var cc = FASTER.BusinessInfo.Accounting.CreditCardAccountInfo.GetInfo((int)this.CreditCardAccountID);
            this.OldCreditCardEncumbered = cc.Encumbered;
            this.OldCreditCardExpended = cc.Expended;

            decimal receiveLineItemTotal;

            receiveLineItemTotal = this.CalculateReceiveLineItemTotal();
            // Starts from the loaded charge total. It is replaced below when any charge carries a
            // quantity.
            otherChargeUnitPriceTotal = this.OtherChargeTotal;

            // Only charges with a nonzero ReceiveQty are counted, at UnitPrice × ReceiveQty plus
            // TaxCost.
            foreach (ReceiveOtherCharge roc in this.ReceiveOtherChargeList)
            {
                if (roc.ReceiveQty != 0)
                {
                    otherChargeTotal += (roc.UnitPrice * roc.ReceiveQty) + roc.TaxCost;
                }
            }

            // Without counted charges, the change is the current total plus the loaded charge
            // total minus the loaded receipt total. With 100, 5 and 80, the result is 25, which
            // must not exceed Encumbered plus AvailableAmount.
            if (otherChargeTotal == 0)
            {
                if ((receiveLineItemTotal + this.OtherChargeTotal - this.OldReceiveLineItemTotal) > (cc.Encumbered + cc.AvailableAmount))
                {
                    throw new Exception(StringResources.CreditCardReceiveInsufficientFunds);
                }
            }
            else
            {
                // With counted charges of 12, the loaded charge total of 5 is subtracted. 100 + 12
                // − 5 − 80 = 27 must fit within Encumbered plus AvailableAmount.
                if ((receiveLineItemTotal + otherChargeTotal - OtherChargeTotal - this.OldReceiveLineItemTotal) > (cc.Encumbered + cc.AvailableAmount))
                {
                    throw new Exception(StringResources.CreditCardReceiveInsufficientFunds);
                }

                otherChargeUnitPriceTotal = otherChargeTotal;
            }

            // The limit applies to the whole receipt, not to the change. For example, 100 + 12 =
            // 112 must not exceed MaxPurchaseLimit.
            if ((receiveLineItemTotal + otherChargeUnitPriceTotal) > cc.MaxPurchaseLimit)
            {
                throw new Exception(StringResources.CreditCardReceiveAmountExceedsMaxPurchaseLimit);
            }
        }

        /// <summary>
        /// Purchase-order version of the card check, with the same formulas against the account's
        /// Encumbered, AvailableAmount and MaxPurchaseLimit. It reads no balances into properties.
        /// PurchaseOrderAccountID must have a value.
        /// </summary>
        private void CheckPurchaseOrderAccountAvailableAmount()
        {
            decimal otherChargeTotal = 0;
            decimal otherChargeUnitPriceTotal = 0;

            var pol = FASTER.BusinessInfo.Vendor.PurchaseOrderAccountInfo.GetInfo((int)this.PurchaseOrderAccountID);
            decimal receiveLineItemTotal;

            receiveLineItemTotal = this.CalculateReceiveLineItemTotal();
            otherChargeUnitPriceTotal = this.OtherChargeTotal;

            foreach (ReceiveOtherCharge roc in this.ReceiveOtherChargeList)
            {
                if (roc.ReceiveQty != 0)
                {
                    otherChargeTotal += (roc.UnitPrice * roc.ReceiveQty) + roc.TaxCost;
                }
            }

            if (otherChargeTotal == 0)
            {
                if ((receiveLineItemTotal + this.OtherChargeTotal - this.OldReceiveLineItemTotal) > (pol.Encumbered + pol.AvailableAmount))
                {
                    throw new Exception(StringResources.PurchaseOrderReceiveInsufficientFunds);
                }
            }
            else
            {
                if ((receiveLineItemTotal + otherChargeTotal - this.OtherChargeTotal - this.OldReceiveLineItemTotal) > (pol.Encumbered + pol.AvailableAmount))
                {
                    throw new Exception(StringResources.PurchaseOrderReceiveInsufficientFunds);
                }
                otherChargeUnitPriceTotal = otherChargeTotal;
            }

            if ((receiveLineItemTotal + otherChargeUnitPriceTotal) > pol.MaxPurchaseLimit)
            {
                throw new Exception(StringResources.PurchaseOrderReceiveAmountExceedsMaxPurchaseLimit);
            }
        }

        /// <summary>
        /// Quantity × unit price + shipping + AppliedTaxCost, rounded to three decimals with
        /// default to-even rounding. For example, 30.2345 becomes 30.234. Other charges and TaxCost
        /// are not included.
        /// </summary>
        private decimal CalculateReceiveLineItemTotal()
        {
            return Math.Round(this.ReadProperty(ReceiveQtyProperty) * this.ReadProperty(UnitPriceProperty) + this.ReadProperty(ShippingProperty) + this.ReadProperty(AppliedTaxCostProperty), 3);
        }        
        
        /// <summary>
        /// Reloads the stored charges and reports a change when the counts differ, when a current
        /// charge type is not stored, or when a stored charge of the same type has a different
        /// UnitPrice or TaxCost. Matching is by OtherChargeTypeID, so duplicate types are compared
        /// against every stored entry of that type.
        /// </summary>
        private bool IsChangeReceiveOtherChargeList()
        {
            var receiveOtherChargeListOriginal = FASTER.Business.Part.ReceiveOtherChargeList.GetReceiveOtherChargeList(ReadProperty(ReceiveLineItemIDProperty));

            if (receiveOtherChargeListOriginal.Count != this.ReadProperty(ReceiveOtherChargeListProperty).Count)
            {
                return true;
            }

            foreach (ReceiveOtherCharge receive in this.ReadProperty(ReceiveOtherChargeListProperty))
            {
                var isExists = false;
                foreach (ReceiveOtherCharge receiveOrigial in receiveOtherChargeListOriginal)
                {
                    if (receive.OtherChargeTypeID == receiveOrigial.OtherChargeTypeID)
                    {
                        isExists = true;
                        // Any stored entry with the same type and a different price or tax counts
                        // as a change, even if another entry of that type matches.
                        if (receive.UnitPrice != receiveOrigial.UnitPrice || receive.TaxCost != receiveOrigial.TaxCost)
                        {
                            return true;
                        }
                    }
                }
                if (!isExists)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fetches the order line for this receipt's OrderLineItemID. The account, variance and
        /// mail methods use it.
        /// </summary>
        private FASTER.BusinessInfo.Part.OrderLineItemInfo GetOrderLineItemInfo()
        {
            return FASTER.BusinessInfo.Part.OrderLineItemInfo.GetInfo(this.ReadProperty(OrderLineItemIDProperty), null, true);
        }
        #region LIFO

        /// <summary>
        /// Credit-card variance between the order's landed cost and this receipt's total. On edits
        /// of a receipt whose loaded total was nonzero, the quantity difference at landed cost is
        /// added to the change in total. Otherwise it is the landed cost of ReceiveQty minus the
        /// current total.
        /// </summary>
        private decimal CalculateTotalVariance(FASTER.BusinessInfo.Part.OrderLineItemInfo orderLineItemInfo)
        {
            using (BypassPropertyChecks)
            {
                var currentReceivingTotal = this.CalculateReceiveLineItemTotal();

                decimal lineItemCost = 0;

                // Landed unit cost from the order line, the same formula as orgUnitPrice. OrderQty
                // must be nonzero.
                var otherCost = (orderLineItemInfo.UnitPrice + (orderLineItemInfo.Shipping / orderLineItemInfo.OrderQty) + (orderLineItemInfo.TaxCost / orderLineItemInfo.OrderQty));

                var receiveQty = this.OriginalReceiveQty - this.ReceiveQty;

                // Edit case. Current 30, old 40, landed cost 8 and a quantity difference of 1 give
                // −(30 − 40 + 8) = 2.
                if ((currentReceivingTotal - OldReceiveLineItemTotal) != 0 && OldReceiveLineItemTotal != 0)
                {
                    lineItemCost = (-1 * (currentReceivingTotal - OldReceiveLineItemTotal + otherCost * receiveQty));
                }
                else
                {
                    // New or zero-total case. 4 units at 8 against a current total of 30 give 32 −
                    // 30 = 2.
                    lineItemCost = (otherCost * (ReceiveQty)) - currentReceivingTotal;
                }

                return lineItemCost;
            }
        }

        /// <summary>
        /// Adds up, per unit, the order's other charges whose type this receipt does not carry,
        /// then scales by the units involved. It returns 0 when the quantity is unchanged and the
        /// item is not deleted.
        /// </summary>
        private decimal CalculateOrderOtherChargeVariance(FASTER.BusinessInfo.Part.OrderLineItemInfo orderLineItemInfo,
            FASTER.BusinessInfo.Part.ReceiveOtherChargeInfoList receiveOtherChargeInfoList)
        {
            using (BypassPropertyChecks)
            {
                decimal totalCharge = 0;
                bool isFind = false;

                // Charges are counted only when the quantity changed or the receipt is being
                // deleted.
                if (this.OriginalReceiveQty != this.ReceiveQty || this.IsDeleted)
                {
                    foreach (FASTER.BusinessInfo.Part.OrderOtherChargeInfo ooci in orderLineItemInfo.OtherChargeInfoList)
                    {
                        foreach (FASTER.BusinessInfo.Part.ReceiveOtherChargeInfo roci in receiveOtherChargeInfoList)
                        {
                            // isFind is reset for each receive charge and left true by the break.
                            // With an empty receive list it keeps its value from the previous
                            // order charge, which can only be false because nothing ever sets it
                            // true.
                            isFind = false;
                            if (ooci.OtherChargeTypeID == roci.OtherChargeTypeID)
                            {
                                isFind = true;
                                break;
                            }
                        }

                        if (!isFind)
                        {
                            totalCharge += (ooci.UnitPrice + (ooci.AppliedTaxRate / orderLineItemInfo.OrderQty));
                        }
                    }
                }

                // Unmatched charges of 3.2 per unit give 12.8 for an edit from 10 to 6 (3.2 × 4),
                // or 19.2 for a delete of 6 units.
                return totalCharge * (this.IsDeleted ? ReceiveQty : (OriginalReceiveQty - ReceiveQty));
            }
        }
        #endregion
        #endregion

        #region Comamnds

        /// <summary>
        /// Reports whether stock from this receipt's inventory transaction has already been
        /// consumed. For LIFO it compares Qty with QtyLeft. For Average it uses
        /// TransactionHelper.ValidateAvgCostingQty. For any other costing method Result stays
        /// false.
        /// </summary>
        [Serializable()]
        private class HasMovementOccurredCommand : CommandBase<HasMovementOccurredCommand>
        {
            private readonly int _partID;
            private readonly int _referenceID;
            private bool _result;
            private int _transactionID;
            private Application.Common.CostingMethodType _costingMethod;

            public bool Result
            {
                get { return _result; }
            }

            public int TransactionID
            {
                get { return _transactionID; }
            }

            public HasMovementOccurredCommand(int partID, int referenceID, Application.Common.CostingMethodType costingMethod)
            {

                _partID = partID;
                _referenceID = referenceID;
                _costingMethod = costingMethod;
                _result = false;
            }

            /// <summary>
            /// The transaction is looked up by part, the StockReceive type and the reference ID.
            /// Its ID is returned even when no movement is found.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                var transaction = FASTER.Business.Inventory.Transaction.Get(_partID, FASTER.Application.Common.InventoryTransactionType.StockReceive, _referenceID);

                _transactionID = transaction.TransactionID;

                // LIFO: any difference between the received Qty and QtyLeft means some units were
                // issued.
                if (this._costingMethod == FASTER.Application.Common.CostingMethodType.LIFO)
                {
                    if (transaction.Qty != transaction.QtyLeft)
                    {
                        _result = true;
                        return;
                    }
                }
                else if (_costingMethod == FASTER.Application.Common.CostingMethodType.Average)
                {
                    // Average: movement is reported when the validation rejects the transaction's
                    // full quantity.
                    if (!TransactionHelper.ValidateAvgCostingQty(transaction, transaction.Qty, _costingMethod))
                    {
                        _result = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the inventory transaction before the given one for the part and returns its
        /// TransactionID.
        /// </summary>
        [Serializable()]
        private class HasPreivousTransactionCommand : CommandBase<HasPreivousTransactionCommand>
        {
            private readonly int _partID;
            private readonly int _transactionID;
            private int _previousTransactionID;

            public int PreviousTransactionID
            {
                get { return _previousTransactionID; }
            }

            public HasPreivousTransactionCommand(int partID, int transactionID)
            {

                _partID = partID;
                _transactionID = transactionID;
            }

            protected override void DataPortal_Execute()
            {
                var transaction = FASTER.Business.Inventory.Transaction.GetPreviousTransaction(_partID, _transactionID);
                _previousTransactionID = transaction.TransactionID;
            }
        }

        /// <summary>
        /// Reloads a saved receipt and writes its extended cost through
        /// Inventory.ReceiveLineItemExtendedCostUpdate, without saving the reloaded object.
        /// </summary>
        [Serializable()]
        private class UpdateExtendedCostCommand : CommandBase<UpdateExtendedCostCommand>
        {
            private readonly int _receiveLineItemID;

            public UpdateExtendedCostCommand(int receiveLineItemID)
            {
                this._receiveLineItemID = receiveLineItemID;
            }

            protected override void DataPortal_Execute()
            {
                var receiveLineItem = FASTER.Business.Part.ReceiveLineItem.GetReceiveLineItem(this._receiveLineItemID);
                decimal otherCost = 0;

                // Unrounded, and uses TaxCost rather than AppliedTaxCost. For example, 10 × 2.5 +
                // 1.2 + 4 = 30.2.
                var receiveLineItemTotal = (receiveLineItem.ReceiveQty * receiveLineItem.UnitPrice) + (receiveLineItem.TaxCost) + (receiveLineItem.Shipping);

                foreach (FASTER.Business.Part.ReceiveOtherCharge roco in receiveLineItem.ReceiveOtherChargeList)
                {
                    otherCost += (roco.UnitPrice * roco.ReceiveQty) + roco.TaxCost;
                }

                // Each charge adds UnitPrice × ReceiveQty + TaxCost. A charge of 3 × 2 + 0.5
                // raises 30.2 to 36.7.
                receiveLineItem.Extended = receiveLineItemTotal + otherCost;

                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.ReceiveLineItemExtendedCostUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveLineItemID", this._receiveLineItemID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ExtendedCost", receiveLineItem.Extended));
                        // The affected-row count is not checked, so a missing row does not raise
                        // an error here.
                        cmd.ExecuteNonQuery(true);
                    }
                }
            }
        }

        #endregion
        #region Static Method
        /// <summary>
        /// Runs the movement check through the data portal and returns the inventory transaction's
        /// ID through the out parameter along with the result.
        /// </summary>
        public static bool HasMovementOccurred(int partID, int referenceID, Application.Common.CostingMethodType costingMethod, out int transactionID)
        {
            var result = DataPortal.Execute(new HasMovementOccurredCommand(partID, referenceID, costingMethod));
            transactionID = result.TransactionID;

            return result.Result;
        }

        /// <summary>
        /// Runs the previous-transaction lookup through the data portal and returns only its ID.
        /// </summary>
        public static int GetPreivousTransactionID(int partID, int transactionID)
        {
            var result = DataPortal.Execute(new HasPreivousTransactionCommand(partID, transactionID));
            return result.PreviousTransactionID;
        }

        /// <summary>
        /// Recomputes and stores the extended cost for an already-saved receipt through the data
        /// portal.
        /// </summary>
        public static void UpdateExtendedCost(int receiveLineItemID)
        {
            DataPortal.Execute(new UpdateExtendedCostCommand(receiveLineItemID));
        }
       
        #endregion
    }
}
