/*
 * Persists a single parts-issue line charged directly to a repair. It reads the line with a stored
 * procedure and writes it back through insert, update and delete procedures inside transactions.
 * After each write it keeps the related records in step: inventory out-transactions, return-bin
 * quantities, other charges and core returns, the issue warranty, asset work-order history,
 * monthly part history, and the repair's capitalized and other costs. Conflicting edits are caught
 * by comparing a CRC32 checksum, taken when the object was loaded or saved, with one built from a
 * fresh read of the row. Return quantities come in pairs: the Total values are what was already
 * returned, and the Current values are what this save adds.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Transactions;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Part;
using FASTER.Business.Inventory;
using FASTER.Business.Part;
using FASTER.Business.Parts;
using FASTER.BusinessInfo.Maintenance;
using FASTER.Application.TableLookup;
using FASTER.Business.Helper;
using FASTER.BusinessInfo;
using PartInfo = FASTER.BusinessInfo.Part;
#endregion
namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// Editable CSLA object that the data portal serializes. Values are held in registered managed
    /// properties so that business rules, the field manager checksum and LoadProperty/ReadProperty
    /// all work on the same storage. The data access code mostly uses ReadProperty and
    /// LoadProperty, which skip authorization, rule checks and the getter/setter conversions
    /// written below.
    /// </summary>
    [Serializable()]
    public class DirectChargePartsIssue : BusinessBase<DirectChargePartsIssue>
    {
        #region Business Properties

        /// <summary>
        /// Set by the caller, never by Fetch. In UpdateIssueQty a value above zero picks the
        /// transaction-update overloads that record the return, and it identifies the return bin
        /// for UpdateReturnBinTransactionQty.
        /// </summary>
        public static readonly PropertyInfo<System.Int32> ReturnIDProperty =
            RegisterProperty<System.Int32>(c => c.ReturnID);
        public System.Int32 ReturnID
        {
            get { return GetProperty<System.Int32>(ReturnIDProperty); }
            set { SetProperty<System.Int32>(ReturnIDProperty, value); }
        }

        public static readonly PropertyInfo<System.Int32> PartsIssueIDProperty =
            RegisterProperty<System.Int32>(c => c.PartsIssueID);
        public System.Int32 PartsIssueID
        {
            get { return GetProperty<System.Int32>(PartsIssueIDProperty); }
            private set { LoadProperty<System.Int32>(PartsIssueIDProperty, value); }
        }

        /// <summary>
        /// Set only through the reader constructors that take it, and it must be set before Fetch
        /// runs. When it is non-zero, Fetch loads the TransactionList, and DataPortal_Update
        /// returns early once every unit has been returned. CheckConcurrency passes the same value
        /// on so that both objects load the same way.
        /// </summary>
        public static readonly PropertyInfo<System.Int32> ReceiptTransactionIDProperty =
            RegisterProperty<System.Int32>(c => c.ReceiptTransactionID);
        public System.Int32 ReceiptTransactionID
        {
            get { return GetProperty<System.Int32>(ReceiptTransactionIDProperty); }
            private set { LoadProperty<System.Int32>(ReceiptTransactionIDProperty, value); }
        }

        /// <summary>
        /// Must be at least 1 under AddBusinessRules. It selects the part for cost lookups, price
        /// adjustments, inventory transactions and part history.
        /// </summary>
        public static readonly PropertyInfo<System.Int32> PartIDProperty =
            RegisterProperty<System.Int32>(c => c.PartID);
        public System.Int32 PartID
        {
            get { return GetProperty<System.Int32>(PartIDProperty); }
            set { SetProperty<System.Int32>(PartIDProperty, value); }
        }

        /// <summary>
        /// Must be at least 1. It is used to load the DirectChargeRepair for asset history and to
        /// recalculate the asset acquisition capitalized cost.
        /// </summary>
        public static readonly PropertyInfo<System.Int32> RepairIDProperty =
            RegisterProperty<System.Int32>(c => c.RepairID);
        public System.Int32 RepairID
        {
            get { return GetProperty<System.Int32>(RepairIDProperty); }
            set { SetProperty<System.Int32>(RepairIDProperty, value); }
        }

        /// <summary>
        /// Issued quantity, limited by the rules to 0.001 through 99999999.99. The lower bound
        /// keeps the per-unit tax and shipping divisions in DataPortal_Insert off zero. It is
        /// compared with the sum of all four return quantities to decide whether the line is fully
        /// returned.
        /// </summary>
        public static readonly PropertyInfo<System.Decimal> QtyProperty =
            RegisterProperty<System.Decimal>(c => c.Qty);
        public System.Decimal Qty
        {
            get { return GetProperty<System.Decimal>(QtyProperty); }
            set { SetProperty<System.Decimal>(QtyProperty, value); }
        }

        /// <summary>
        /// Fetch loads it from the same Qty column, so it starts equal to Qty. SetParameters does
        /// not send it.
        /// </summary>
        public static readonly PropertyInfo<System.Decimal> OriginalQtyProperty =
            RegisterProperty<System.Decimal>(c => c.OriginalQty);
        public System.Decimal OriginalQty
        {
            get { return GetProperty<System.Decimal>(OriginalQtyProperty); }
            set { SetProperty<System.Decimal>(OriginalQtyProperty, value); }
        }

        public static readonly PropertyInfo<System.Nullable<System.Int32>> TechnicianIDProperty =
            RegisterProperty<System.Nullable<System.Int32>>(c => c.TechnicianID);
        public System.Nullable<System.Int32> TechnicianID
        {
            get { return GetProperty<System.Nullable<System.Int32>>(TechnicianIDProperty); }
            set { SetProperty<System.Nullable<System.Int32>>(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// DataPortal_Update compares it with TransactionDate. When the two differ on a
        /// non-outsourced line, the part's inventory transaction is re-dated. Its setter is private
        /// and Fetch does not load it.
        /// </summary>
        public static readonly PropertyInfo<System.DateTime> OriginalTransactionDateProperty =
            RegisterProperty<System.DateTime>(c => c.OriginalTransactionDate);
        public System.DateTime OriginalTransactionDate
        {
            // The getter returns the stored value through ToLocalTime and the setter stores
            // value.ToUtc(). Code that uses ReadProperty or LoadProperty skips both conversions.
            get { return GetProperty<System.DateTime>(OriginalTransactionDateProperty).ToLocalTime(); }
            private set { LoadProperty<System.DateTime>(OriginalTransactionDateProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Checked by IssueTransactionDateIsValid together with DocumentID. On insert it dates the
        /// inventory out-transaction and the asset history, and for outsourced lines its year and
        /// month choose the PartHistory record.
        /// </summary>
        public static readonly PropertyInfo<System.DateTime> TransactionDateProperty =
            RegisterProperty<System.DateTime>(c => c.TransactionDate);
        public System.DateTime TransactionDate
        {
            get { return GetProperty<System.DateTime>(TransactionDateProperty).ToLocalTime(); }
            set { SetProperty<System.DateTime>(TransactionDateProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Must be at least 1. It is only passed to the insert and update procedures.
        /// </summary>
        public static readonly PropertyInfo<System.Int32> MaintShopIDProperty =
            RegisterProperty<System.Int32>(c => c.MaintShopID);
        public System.Int32 MaintShopID
        {
            get { return GetProperty<System.Int32>(MaintShopIDProperty); }
            set { SetProperty<System.Int32>(MaintShopIDProperty, value); }
        }

        /// <summary>
        /// Holds the tax total for the whole issued quantity, not a per-unit amount: the
        /// cost-override path stores passed unit tax × Qty here, and UpdateIssueCost stores a
        /// summed total.
        /// </summary>
        public static readonly PropertyInfo<System.Decimal> TaxCostProperty =
            RegisterProperty<System.Decimal>(c => c.TaxCost);
        public System.Decimal TaxCost
        {
            get { return GetProperty<System.Decimal>(TaxCostProperty); }
            set { SetProperty<System.Decimal>(TaxCostProperty, value); }
        }

        /// <summary>
        /// Shipping total for the whole issued quantity. For example, a passed unit shipping of
        /// 2.50 with Qty 4 stores 10.00 on insert.
        /// </summary>
        public static readonly PropertyInfo<System.Decimal> ShippingCostProperty =
            RegisterProperty<System.Decimal>(c => c.ShippingCost);
        public System.Decimal ShippingCost
        {
            get { return GetProperty<System.Decimal>(ShippingCostProperty); }
            set { SetProperty<System.Decimal>(ShippingCostProperty, value); }
        }

        /// <summary>
        /// Per-unit cost. On insert it comes from TransactionHelper.GetPartCost unless the line is
        /// outsourced, overridden or marked cost-as-passed. After returns, UpdateIssueCost sets it
        /// to the weighted average of the remaining layers.
        /// </summary>
        public static readonly PropertyInfo<System.Decimal> UnitCostProperty =
            RegisterProperty<System.Decimal>(c => c.UnitCost);
        public System.Decimal UnitCost
        {
            get { return GetProperty<System.Decimal>(UnitCostProperty); }
            set { SetProperty<System.Decimal>(UnitCostProperty, value); }
        }

        /// <summary>
        /// Sent as stored. Asset history, however, takes the markup from a freshly fetched
        /// PartsIssue rather than from this field.
        /// </summary>
        public static readonly PropertyInfo<System.Decimal> MarkupProperty =
            RegisterProperty<System.Decimal>(c => c.Markup);
        public System.Decimal Markup
        {
            get { return GetProperty<System.Decimal>(MarkupProperty); }
            set { SetProperty<System.Decimal>(MarkupProperty, value); }
        }

        public static readonly PropertyInfo<System.DateTime> CreatedDateProperty =
            RegisterProperty<System.DateTime>(c => c.CreatedDate);
        public System.DateTime CreatedDate
        {
            get { return GetProperty<System.DateTime>(CreatedDateProperty).ToLocalTime(); }
            private set { LoadProperty<System.DateTime>(CreatedDateProperty, value.ToUtc()); }
        }

        public static readonly PropertyInfo<System.DateTime> ModifiedDateProperty =
            RegisterProperty<System.DateTime>(c => c.ModifiedDate);
        public System.DateTime ModifiedDate
        {
            get { return GetProperty<System.DateTime>(ModifiedDateProperty).ToLocalTime(); }
            private set { LoadProperty<System.DateTime>(ModifiedDateProperty, value.ToUtc()); }
        }

        public static readonly PropertyInfo<System.Int32> CreatedUserIDProperty =
            RegisterProperty<System.Int32>(c => c.CreatedUserID);
        public System.Int32 CreatedUserID
        {
            get { return GetProperty<System.Int32>(CreatedUserIDProperty); }
            private set { LoadProperty<System.Int32>(CreatedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<System.Int32> ModifiedUserIDProperty =
            RegisterProperty<System.Int32>(c => c.ModifiedUserID);
        public System.Int32 ModifiedUserID
        {
            get { return GetProperty<System.Int32>(ModifiedUserIDProperty); }
            private set { LoadProperty<System.Int32>(ModifiedUserIDProperty, value); }
        }

        /// <summary>
        /// Loaded and sent with the row. Nothing else in this class reads it.
        /// </summary>
        public static readonly PropertyInfo<System.Boolean> IsBilledProperty =
            RegisterProperty<System.Boolean>(c => c.IsBilled);
        public System.Boolean IsBilled
        {
            get { return GetProperty<System.Boolean>(IsBilledProperty); }
            set { SetProperty<System.Boolean>(IsBilledProperty, value); }
        }

        /// <summary>
        /// Must be at least 1. It also feeds the transaction-date rule and
        /// BusinessHelper.CalculateAndUpdateOtherCost after each insert or update.
        /// </summary>
        public static readonly PropertyInfo<System.Int32> DocumentIDProperty =
            RegisterProperty<System.Int32>(c => c.DocumentID);
        public System.Int32 DocumentID
        {
            get { return GetProperty<System.Int32>(DocumentIDProperty); }
            set { SetProperty<System.Int32>(DocumentIDProperty, value); }
        }

        /// <summary>
        /// Read-only here: loaded on fetch and never sent back.
        /// </summary>
        public static readonly PropertyInfo<System.Nullable<System.Int32>> StatementIDProperty =
            RegisterProperty<System.Nullable<System.Int32>>(c => c.StatementID);
        public System.Nullable<System.Int32> StatementID
        {
            get { return GetProperty<System.Nullable<System.Int32>>(StatementIDProperty); }
            private set { LoadProperty<System.Nullable<System.Int32>>(StatementIDProperty, value); }
        }

        /// <summary>
        /// Returns to inventory already recorded, loaded from the ReturnToInventory column.
        /// SetParameters sends it plus CurrentReturnToInventoryQty, except on a
        /// return-from-vendor-return save, where the total is sent unchanged.
        /// </summary>
        public static readonly PropertyInfo<decimal> TotalReturnToInventoryQtyProperty =
            RegisterProperty<decimal>(c => c.TotalReturnToInventoryQty);
        public decimal TotalReturnToInventoryQty
        {
            get { return GetProperty<decimal>(TotalReturnToInventoryQtyProperty); }
            set { SetProperty<decimal>(TotalReturnToInventoryQtyProperty, value); }
        }

        /// <summary>
        /// Quantity being returned to inventory in this save. A value above zero sends
        /// UpdateIssueQty into its inventory-return branch, which then ignores the vendor
        /// quantities.
        /// </summary>
        public static readonly PropertyInfo<decimal> CurrentReturnToInventoryQtyProperty =
            RegisterProperty<decimal>(c => c.CurrentReturnToInventoryQty);
        public decimal CurrentReturnToInventoryQty
        {
            get { return GetProperty<decimal>(CurrentReturnToInventoryQtyProperty); }
            set { SetProperty<decimal>(CurrentReturnToInventoryQtyProperty, value); }
        }

        /// <summary>
        /// Vendor returns already recorded, loaded from the ReturnToVendor column. SetParameters
        /// always sends it plus CurrentReturnToVendorQty.
        /// </summary>
        public static readonly PropertyInfo<decimal> TotalReturnToVendorQtyProperty =
            RegisterProperty<decimal>(c => c.TotalReturnToVendorQty);
        public decimal TotalReturnToVendorQty
        {
            get { return GetProperty<decimal>(TotalReturnToVendorQtyProperty); }
            set { SetProperty<decimal>(TotalReturnToVendorQtyProperty, value); }
        }

        /// <summary>
        /// Quantity going back to the vendor in this save. It moves issue quantity to the
        /// waiting-for-return-ship state, updates the return bin, and for outsourced lines is added
        /// to PartHistory.IssuedReturn.
        /// </summary>
        public static readonly PropertyInfo<decimal> CurrentReturnToVendorQtyProperty =
            RegisterProperty<decimal>(c => c.CurrentReturnToVendorQty);
        public decimal CurrentReturnToVendorQty
        {
            get { return GetProperty<decimal>(CurrentReturnToVendorQtyProperty); }
            set { SetProperty<decimal>(CurrentReturnToVendorQtyProperty, value); }
        }

        /// <summary>
        /// Computed once in Fetch as Qty − (TotalReturnToInventoryQty + TotalReturnToVendorQty).
        /// For example, 10 − (2 + 3) = 5. It is not recomputed when the Current quantities change.
        /// </summary>
        public static readonly PropertyInfo<decimal> NetIssuedQtyProperty =
            RegisterProperty<decimal>(c => c.NetIssuedQty);
        public decimal NetIssuedQty
        {
            get { return GetProperty<decimal>(NetIssuedQtyProperty); }
            set { SetProperty<decimal>(NetIssuedQtyProperty, value); }
        }

        /// <summary>
        /// When no inventory return is pending, true sends UpdateIssueQty into its shipped branch.
        /// </summary>
        public static readonly PropertyInfo<bool> IsShippedProperty =
            RegisterProperty<bool>(c => c.IsShipped);
        public bool IsShipped
        {
            get { return GetProperty<bool>(IsShippedProperty); }
            set { SetProperty<bool>(IsShippedProperty, value); }
        }

        /// <summary>
        /// Inside the shipped branch, true limits UpdateIssueQty to the return-bin update. For
        /// non-outsourced lines it also makes DataPortal_Update return before the row itself is
        /// updated.
        /// </summary>
        public static readonly PropertyInfo<bool> IsChangedToShippedProperty =
            RegisterProperty<bool>(c => c.IsChangedToShipped);
        public bool IsChangedToShipped
        {
            get { return GetProperty<bool>(IsChangedToShippedProperty); }
            set { SetProperty<bool>(IsChangedToShippedProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsReturnedToInventoryFromVendorReturnProperty =
            RegisterProperty<bool>(c => c.IsReturnedToInventoryFromVendorReturn);
        public bool IsReturnedToInventoryFromVendorReturn
        {
            get { return GetProperty<bool>(IsReturnedToInventoryFromVendorReturnProperty); }
            set { SetProperty<bool>(IsReturnedToInventoryFromVendorReturnProperty, value); }
        }

        /// <summary>
        /// Date recorded on the inventory and return-bin transaction updates in UpdateIssueQty.
        /// </summary>
        public static readonly PropertyInfo<System.DateTime> ReturnedDateProperty =
            RegisterProperty<System.DateTime>(c => c.ReturnedDate);
        public System.DateTime ReturnedDate
        {
            get { return GetProperty<System.DateTime>(ReturnedDateProperty).ToLocalTime(); }
            set { SetProperty<System.DateTime>(ReturnedDateProperty, value.ToUtc()); }
        }
        
        /// <summary>
        /// Nullable. The outsourced update path reads .Value and throws InvalidOperationException
        /// when it is empty. In UpdateIssueQty, Convert.ToDateTime turns an empty value into
        /// DateTime.MinValue.
        /// </summary>
        public static readonly PropertyInfo<System.Nullable<System.DateTime>> ShippedDateProperty =
            RegisterProperty<System.Nullable<System.DateTime>>(c => c.ShippedDate);
        public System.Nullable<System.DateTime> ShippedDate
        {
            get { return GetProperty<System.Nullable<System.DateTime>>(ShippedDateProperty).ToLocalTime(); }
            set { SetProperty<System.Nullable<System.DateTime>>(ShippedDateProperty, value.ToUtc()); }
        }

        /// <summary>
        /// When the fetched row has a value, Fetch also loads the matching IssueWarranty object.
        /// DataPortal_Update works on the warranty only when both are non-null.
        /// </summary>
        public static readonly PropertyInfo<System.Nullable<System.Int32>> IssueWarrantyIDProperty =
            RegisterProperty<System.Nullable<System.Int32>>(c => c.IssueWarrantyID);
        public System.Nullable<System.Int32> IssueWarrantyID
        {
            get { return GetProperty<System.Nullable<System.Int32>>(IssueWarrantyIDProperty); }
            set { SetProperty<System.Nullable<System.Int32>>(IssueWarrantyIDProperty, value); }
        }

        /// <summary>
        /// Loaded only when ReceiptTransactionID is non-zero. UpdateTransaction pushes it through
        /// DataPortal.UpdateChild on each non-outsourced update.
        /// </summary>
        public static readonly PropertyInfo<TransactionList> TransactionListProperty =
            RegisterProperty<TransactionList>(c => c.TransactionList);
        public TransactionList TransactionList
        {
            get { return GetProperty<TransactionList>(TransactionListProperty); }
            private set { LoadProperty<TransactionList>(TransactionListProperty, value); }
        }

        /// <summary>
        /// Loaded for every fetched issue. InsertPartIssueOtherCharge replaces it on insert; on
        /// update it is merged with or cleared by EditPartIssueOtherCharge, and UpdateReturnCoreQty
        /// reads its core-deposit entries.
        /// </summary>
        public static readonly PropertyInfo<PartIssueOtherChargeList> PartIssueOtherChargeListProperty =
            RegisterProperty<PartIssueOtherChargeList>(c => c.PartIssueOtherChargeList);
        public PartIssueOtherChargeList PartIssueOtherChargeList
        {
            get { return GetProperty<PartIssueOtherChargeList>(PartIssueOtherChargeListProperty); }
            set { SetProperty<PartIssueOtherChargeList>(PartIssueOtherChargeListProperty, value); }
        }

        /// <summary>
        /// Set by the caller, not loaded by Fetch. When true, the inventory, other-charge, warranty
        /// and asset-history work is replaced by counts in the monthly PartHistory.
        /// </summary>
        public static readonly PropertyInfo<System.Boolean> IsOutSourcedProperty =
            RegisterProperty<System.Boolean>(c => c.IsOutSourced);
        public System.Boolean IsOutSourced
        {
            get { return GetProperty<System.Boolean>(IsOutSourcedProperty); }
            set { SetProperty<System.Boolean>(IsOutSourcedProperty, value); }
        }

        /// <summary>
        /// Checksum of the field manager, recomputed after fetch, insert and update.
        /// CheckConcurrency compares it with a fresh read, and the NotUndoable attribute leaves it
        /// out of CSLA undo.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<UInt32> Crc32Property =
            RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty<UInt32>(Crc32Property); }
            private set { LoadProperty<UInt32>(Crc32Property, value); }
        }

        /// <summary>
        /// DataPortal_Create gives a new issue a fresh IssueWarranty. UpdateChildren saves it as a
        /// child with this object as parent.
        /// </summary>
        public static readonly PropertyInfo<IssueWarranty> IssueWarrantyProperty =
            RegisterProperty<IssueWarranty>(c => c.IssueWarranty);
        public IssueWarranty IssueWarranty
        {
            get { return GetProperty<IssueWarranty>(IssueWarrantyProperty); }
            set { SetProperty<IssueWarranty>(IssueWarrantyProperty, value); }
        }

        /// <summary>
        /// Fetch assigns it after the checksum is taken, inside BypassPropertyChecks, because the
        /// setter is private.
        /// </summary>
        public static readonly PropertyInfo<string> PartNumberProperty =
            RegisterProperty<string>(c => c.PartNumber);
        public string PartNumber
        {
            get { return GetProperty<string>(PartNumberProperty); }
            private set { LoadProperty<string>(PartNumberProperty, value); }
        }

        /// <summary>
        /// For non-outsourced lines, true makes DataPortal_Update run only UpdateTransaction and
        /// UpdateReturnPartIssueQty and then return, so the row is not updated.
        /// </summary>
        public static readonly PropertyInfo<bool> IsChangeWaitingToBeShippedToShippedProperty =
            RegisterProperty<bool>(c => c.IsChangeWaitingToBeShippedToShipped);
        public bool IsChangeWaitingToBeShippedToShipped
        {
            get { return GetProperty<bool>(IsChangeWaitingToBeShippedToShippedProperty); }
            set { SetProperty<bool>(IsChangeWaitingToBeShippedToShippedProperty, value); }
        }

        /// <summary>
        /// Passed per-unit costs. They are applied only when IsCostOverridden is true, where they
        /// become the new price in the adjustment made before the insert and the old price in the
        /// reversal made after it.
        /// </summary>
        public static readonly PropertyInfo<decimal> PassedUnitCostProperty =
          RegisterProperty<decimal>(c => c.PassedUnitCost);
        public decimal PassedUnitCost
        {
            get { return GetProperty<decimal>(PassedUnitCostProperty); }
            set { SetProperty<decimal>(PassedUnitCostProperty, value); }
        }

        public static readonly PropertyInfo<decimal> PassedUnitTaxCostProperty =
            RegisterProperty<decimal>(c => c.PassedUnitTaxCost);
        public decimal PassedUnitTaxCost
        {
            get { return GetProperty<decimal>(PassedUnitTaxCostProperty); }
            set { SetProperty<decimal>(PassedUnitTaxCostProperty, value); }
        }

        public static readonly PropertyInfo<decimal> PassedUnitShippingCostProperty =
            RegisterProperty<decimal>(c => c.PassedUnitShippingCost);
        public decimal PassedUnitShippingCost
        {
            get { return GetProperty<decimal>(PassedUnitShippingCostProperty); }
            set { SetProperty<decimal>(PassedUnitShippingCostProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsCostOverriddenProperty =
            RegisterProperty<bool>(c => c.IsCostOverridden);
        public bool IsCostOverridden
        {
            get { return GetProperty<Boolean>(IsCostOverriddenProperty); }
            set { SetProperty<Boolean>(IsCostOverriddenProperty, value); }
        }

        /// <summary>
        /// When true, the insert keeps the costs already set on the object instead of the ones from
        /// TransactionHelper.GetPartCost.
        /// </summary>
        public static readonly PropertyInfo<bool> IsPartCostAsPassedProperty =
            RegisterProperty<bool>(c => c.IsPartCostAsPassed);
        public bool IsPartCostAsPassed
        {
            get { return GetProperty<Boolean>(IsPartCostAsPassedProperty); }
            set { SetProperty<Boolean>(IsPartCostAsPassedProperty, value); }
        }

        #endregion
        #region Business Methods

        /// <summary>
        /// Rules are checked on create (CheckObjectRules) and whenever a property changes through
        /// SetProperty. A new object fails them until its part, repair, shop, document and quantity
        /// are filled in.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(PartIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(RepairIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(QtyProperty, 0.001M));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(QtyProperty, 99999999.99M));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(MaintShopIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(DocumentIDProperty, 1));
            // Ties the transaction-date rule to DocumentID, so a change to either property re-runs
            // the check.
            BusinessRules.AddRule(new IssueTransactionDateIsValid(TransactionDateProperty, DocumentIDProperty, false, 0));
        }
        #region Constructor
        /// <summary>
        /// Non-public, so new objects come through NewPartsIssue and the data portal.
        /// </summary>
        protected DirectChargePartsIssue()
        {}
        /// <summary>
        /// Builds an existing object from a reader row. MarkOld comes first so that later saves go
        /// to update rather than insert. CheckConcurrency uses this form when there is no receipt
        /// transaction.
        /// </summary>
        internal DirectChargePartsIssue(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        /// <summary>
        /// ReceiptTransactionID is loaded before Fetch because Fetch reads it to decide whether to
        /// load the TransactionList.
        /// </summary>
        internal DirectChargePartsIssue(NullableDataReader rdr, int receiptTransactionID)
        {
            LoadProperty<System.Int32>(ReceiptTransactionIDProperty, receiptTransactionID);
            MarkOld();
            Fetch(rdr);
        }
        /// <summary>
        /// Same as the receipt form, but can also mark the object as a child, so that a parent's
        /// save reaches Child_Insert or Child_Update instead of the root data portal methods.
        /// </summary>
        internal DirectChargePartsIssue(NullableDataReader rdr, int receiptTransactionID, bool isChild)
        {
            MarkOld();
            if (isChild.Equals(true))
            {
                MarkAsChild();
            }
            LoadProperty<System.Int32>(ReceiptTransactionIDProperty, receiptTransactionID);
            MarkOld();
            Fetch(rdr);
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Each of these four checks returns true, so the SecurityException branches in the factory
        /// methods and in Save are not taken while they stay that way.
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
        /// <summary>
        /// Goes through DataPortal.Create, which runs DataPortal_Create locally.
        /// </summary>
        public static DirectChargePartsIssue NewPartsIssue()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(String.Format
                    (ExceptionResources.ObjectAddNotAllowed, "DirectChargePartsIssue"));
            }
            return DataPortal.Create<DirectChargePartsIssue>();
        }

        /// <summary>
        /// DataPortal_Fetch throws a DataPortalException when no row matches the ID.
        /// </summary>
        public static DirectChargePartsIssue GetPartsIssue(int partsIssueID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format
                    (ExceptionResources.ObjectViewNotAllowed, "DirectChargePartsIssue"));
            }
            return DataPortal.Fetch<DirectChargePartsIssue>(partsIssueID);
        }
        /// <summary>
        /// The delete check applies to deleted objects and the add check to new ones, but the edit
        /// check runs for every save. base.Save then sends the object to DataPortal_Insert,
        /// DataPortal_Update or DataPortal_DeleteSelf according to its state.
        /// </summary>
        public DirectChargePartsIssue Save()
        {
            #region Authorization Checks
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(String.Format
                    (ExceptionResources.ObjectDeleteNotAllowed, "DirectChargePartsIssue"));
            }
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(String.Format
                    (ExceptionResources.ObjectAddNotAllowed, "DirectChargePartsIssue"));
            }
            if (!CanEditObject())
            {
                throw new SecurityException(String.Format
                    (ExceptionResources.ObjectUpdateNotAllowed, "DirectChargePartsIssue"));
            }
            #endregion
            return base.Save();
        }
        #endregion
        #region Data Access
        /// <summary>
        /// Runs on the client because of RunLocal. The cast to ZENNOTIAIdentity throws
        /// InvalidCastException if the current principal carries another identity type.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            LoadProperty<IssueWarranty>(IssueWarrantyProperty, IssueWarranty.NewIssueWarranty());
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }
        /// <summary>
        /// Reads a single row through Maint.PartsIssueGet. A missing row raises a
        /// DataPortalException instead of leaving an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartsIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartsIssueGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps the row into managed properties, then loads the dependent objects. Their order
        /// matters: ReceiptTransactionID must already be set for the TransactionList decision, the
        /// checksum is taken after everything except PartNumber, and each call loads the
        /// other-charge list and possibly the warranty through further data access.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<System.Int32>(PartsIssueIDProperty, rdr.GetInt32("PartsIssueID"));
            LoadProperty<System.Int32>(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty<System.Int32>(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty<System.Decimal>(QtyProperty, rdr.GetDecimal("Qty"));
            // The same Qty column fills OriginalQty, so the two match right after a load.
            LoadProperty<System.Decimal>(OriginalQtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty<System.Nullable<System.Int32>>(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
            LoadProperty<System.DateTime>(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty<System.Int32>(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty<System.Decimal>(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty<System.Decimal>(UnitCostProperty, rdr.GetDecimal("UnitCost"));
            LoadProperty<System.Decimal>(ShippingCostProperty, rdr.GetDecimal("ShippingCost"));
            LoadProperty<System.Decimal>(MarkupProperty, rdr.GetDecimal("Markup"));
            LoadProperty<System.DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<System.DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<System.Int32>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<System.Int32>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<System.Boolean>(IsBilledProperty, rdr.GetBoolean("IsBilled"));
            LoadProperty<System.Int32>(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty<System.Nullable<System.Int32>>(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
            LoadProperty<decimal>(TotalReturnToInventoryQtyProperty, rdr.GetDecimal("ReturnToInventory"));
            LoadProperty<decimal>(TotalReturnToVendorQtyProperty, rdr.GetDecimal("ReturnToVendor"));
            LoadProperty<System.Nullable<System.Int32>>(IssueWarrantyIDProperty, rdr.GetNullableInt32("IssueWarrantyID"));

            // A null warranty ID leaves IssueWarranty unloaded on fetched objects.
            if(rdr.GetNullableInt32("IssueWarrantyID") != null)
            {
                LoadProperty<IssueWarranty>(IssueWarrantyProperty,
                    IssueWarranty.GetIssueWarranty(Convert.ToInt32(rdr.GetNullableInt32("IssueWarrantyID"))));
            }

            // Example: Qty 8, returned to inventory 1, returned to vendor 2 gives NetIssuedQty 5.
            // CalculateCost later uses this figure through PartsIssueInfo.
            LoadProperty<decimal>(NetIssuedQtyProperty,
                ReadProperty<decimal>(QtyProperty) - (ReadProperty<decimal>(TotalReturnToInventoryQtyProperty) +
                ReadProperty<decimal>(TotalReturnToVendorQtyProperty)));
            if (ReadProperty<System.Int32>(ReceiptTransactionIDProperty) != 0)
            {
                LoadProperty<TransactionList>(TransactionListProperty,
                    TransactionList.GetDirectChargePartsIssueTransactionList(ReadProperty<System.Int32>(PartsIssueIDProperty),
                    ReadProperty<System.Int32>(ReceiptTransactionIDProperty)));
            }
            LoadProperty<PartIssueOtherChargeList>(PartIssueOtherChargeListProperty, PartIssueOtherChargeList.GetPartIssueOtherChargeList(ReadProperty<System.Int32>(PartsIssueIDProperty)));

            // Taken before PartNumber is assigned, so it covers the state at this point.
            // CheckConcurrency recomputes it the same way for comparison.
            LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(this.FieldManager));

            using (BypassPropertyChecks)
            {
                PartNumber = rdr.GetString("PartNumber");
            }
        }

        /// <summary>
        /// Runs in a TransactionScope, so the row insert, the price adjustments, the inventory,
        /// history and cost updates all commit or fail together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartsIssueInsert"))
                {
                    // Saves the warranty child, with this object as parent, before any parameters
                    // are built or the row is written.
                    UpdateChildren();
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartsIssueID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty<System.Int32>(CreatedUserIDProperty)));
                    // GetPartCost returns a per-unit UnitCost but TaxCost and ShippingCost totals
                    // for Qty. That is why later criteria divide tax and shipping by Qty.
                    var partCost = TransactionHelper.GetPartCost(ReadProperty<int>(PartIDProperty), ReadProperty<decimal>(QtyProperty));

                    // Only the plain path takes the computed costs. Outsourced, overridden or
                    // cost-as-passed lines keep the costs already on the object, and overridden
                    // lines replace them further down.
                    if (!ReadProperty<bool>(IsOutSourcedProperty) && !ReadProperty<bool>(IsCostOverriddenProperty) 
                        && !ReadProperty<bool>(IsPartCostAsPassedProperty))
                    {
                        LoadProperty<Decimal>(UnitCostProperty, partCost.UnitCost);
                        LoadProperty<Decimal>(ShippingCostProperty, partCost.ShippingCost);
                        LoadProperty<Decimal>(TaxCostProperty, partCost.TaxCost);
                    }

                    // Price Adjustment

                    var partPriceAdjReasonId = 0;
                    // Set by GetTransactionQty in the override branch. It is used again after the
                    // insert to size the reversal adjustment, and it stays 0 for other lines.
                    decimal oldPartPriceQtyLeft = 0.0M;
                    // For an overridden cost, the part price is first moved from the computed
                    // per-unit costs to the passed ones over the old quantity left. The line is
                    // then stored at the passed prices: unit cost as passed, tax and shipping as
                    // per-unit × Qty. For example, a passed unit tax of 0.50 with Qty 6 gives
                    // TaxCost 3.00.
                    if (ReadProperty<bool>(IsCostOverriddenProperty))
                    {
                        // Uses the adjustment reason looked up by the default reason name; the
                        // same ID is reused for the reversal after the insert.
                        partPriceAdjReasonId = TLPartPriceAdjustmentReasonInfo.GetInfo(StringResources.DefaultPriceAdjustmentReason).PartPriceAdjustmentReasonID;

                        decimal receiveQty = 0;
                        decimal returnQty = 0;
                        decimal issueQty = 0;
                        decimal adjustQty = 0;
                        decimal restockQty = 0;
                        decimal adjustOriginalQty = 0;
                        decimal returnCoreQty = 0;

                        // Only oldPartPriceQtyLeft is used afterwards. The other quantities are
                        // filled because the method takes them all by reference.
                        PartInfo.TransactionInfo.GetTransactionQty(PartID, ref receiveQty,
                            ref returnQty, ref issueQty, ref adjustQty, ref oldPartPriceQtyLeft, ref restockQty, ref adjustOriginalQty, ref returnCoreQty);

                        BusinessHelper.AdjustPartPrice(new PartPriceAdjustmentCriteria(PartID,
                            partCost.UnitCost, partCost.TaxCost / ReadProperty<decimal>(QtyProperty), 
                            partCost.ShippingCost / ReadProperty<decimal>(QtyProperty), ReadProperty<decimal>(PassedUnitCostProperty),
                            ReadProperty<decimal>(PassedUnitTaxCostProperty),
                            ReadProperty<decimal>(PassedUnitShippingCostProperty),
                            oldPartPriceQtyLeft, partPriceAdjReasonId, string.Empty, false));

                        LoadProperty<Decimal>(UnitCostProperty, ReadProperty<decimal>(PassedUnitCostProperty));
                        LoadProperty<Decimal>(ShippingCostProperty, ReadProperty<decimal>(PassedUnitShippingCostProperty) * ReadProperty<decimal>(QtyProperty));
                        LoadProperty<Decimal>(TaxCostProperty, ReadProperty<decimal>(PassedUnitTaxCostProperty) * ReadProperty<decimal>(QtyProperty));
                    }

                    // SetParameters also adds the @p_ModifiedDate output parameter read below and
                    // stamps ModifiedUserID. CheckRowsAffected runs before any output value is
                    // read.
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartsIssueNew, this);

                    LoadProperty<System.Int32>(PartsIssueIDProperty, (System.Int32)cmd.Parameters["@p_PartsIssueID"].Value);
                    LoadProperty<System.DateTime>(CreatedDateProperty, (System.DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty<System.DateTime>(ModifiedDateProperty, (System.DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Recomputed after the new ID and dates are loaded, so a later update's
                    // concurrency check compares against the saved state.
                    LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(this.FieldManager));

                    // These steps need the PartsIssueID returned by the insert. The perpetual
                    // layer writes the inventory out-transaction, the other charges are built for
                    // the new issue, and asset history is created with isEdit false.
                    if (!ReadProperty<bool>(IsOutSourcedProperty))
                    {
                        AddPerpetualLayer();
                        InsertPartIssueOtherCharge();
                        HistoryTransaction(false);
                    }
                    else // After Repair Shipping
                    {
                        // Outsourced lines touch no inventory. The issued quantity is added to the
                        // PartHistory record for the part and the transaction month; a new record
                        // also takes this line's UnitCost. For example, an existing Issued of 4
                        // plus Qty 2 saves 6.
                        PartHistory partHistory = null;

                        var year = ReadProperty<System.DateTime>(TransactionDateProperty).Year;
                        var month = ReadProperty<System.DateTime>(TransactionDateProperty).Month;
                        var partID = ReadProperty<System.Int32>(PartIDProperty);

                        if (PartHistory.IsExist(partID, year, month))
                        {
                            partHistory = PartHistory.Get(partID, year, month);
                        }
                        else
                        {
                            partHistory = PartHistory.NewPartHistory();
                            partHistory.PartID = partID;
                            partHistory.Year = year;
                            partHistory.Month = month;
                            partHistory.UnitCost = ReadProperty<decimal>(UnitCostProperty);
                        }

                        // A null Issued count is treated as zero so that the addition below does
                        // not leave it null.
                        if (partHistory.Issued == null)
                        {
                            partHistory.Issued = 0;
                        }
                        partHistory.Issued += ReadProperty<decimal>(QtyProperty);
                        partHistory.Save();
                    }

                    // Both recalculations run for outsourced and non-outsourced inserts alike,
                    // after the row and its dependents exist.
                    UpdateAssetAcquireCapitalizedCost();

                    using (BypassPropertyChecks)
                    {
                        BusinessHelper.CalculateAndUpdateOtherCost(DocumentID, OtherCostCategory.Issue);
                    }

                    // For Extra Price Adjustment

                    if (ReadProperty<bool>(IsCostOverriddenProperty))
                    {
                        // Reverses the override over the stock not taken by this issue, moving the
                        // price from the passed costs back to the computed ones. For example, an
                        // old quantity left of 10 and Qty 4 reverses over 6. When Qty is larger
                        // than the old quantity left, neither branch runs.
                        if (oldPartPriceQtyLeft - ReadProperty<decimal>(QtyProperty) > 0)
                        {
                            BusinessHelper.AdjustPartPrice(new PartPriceAdjustmentCriteria(PartID,
                            ReadProperty<decimal>(PassedUnitCostProperty),
                            ReadProperty<decimal>(PassedUnitTaxCostProperty),
                            ReadProperty<decimal>(PassedUnitShippingCostProperty),
                            partCost.UnitCost, partCost.TaxCost / ReadProperty<decimal>(QtyProperty),
                            partCost.ShippingCost / ReadProperty<decimal>(QtyProperty),
                            (oldPartPriceQtyLeft - ReadProperty<decimal>(QtyProperty)),
                            partPriceAdjReasonId, string.Empty, false));
                        }
                        else if (oldPartPriceQtyLeft.Equals(ReadProperty<decimal>(QtyProperty)))
                        {
                            // When the issue used up exactly the old quantity left, the reversal
                            // is made over quantity 1. It is placed between two PartVariance
                            // records, one with count 1 and variance 1 and one with count 0 and
                            // variance −1.
                            PerformQuantityAdjustment(1, 1);
                            BusinessHelper.AdjustPartPrice(new PartPriceAdjustmentCriteria(PartID,
                                ReadProperty<decimal>(PassedUnitCostProperty),
                            ReadProperty<decimal>(PassedUnitTaxCostProperty),
                            ReadProperty<decimal>(PassedUnitShippingCostProperty),
                            partCost.UnitCost,
                            partCost.TaxCost / ReadProperty<decimal>(QtyProperty),
                            partCost.ShippingCost / ReadProperty<decimal>(QtyProperty),
                            1, partPriceAdjReasonId, string.Empty, false));

                            PerformQuantityAdjustment(0, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves a PartVariance for this part with the given count and variance, using the
        /// adjustment reason looked up by the default reason name, an empty comment and cycle
        /// number 0.
        /// </summary>
        private void PerformQuantityAdjustment(int count, int variance)
        {
            // get default setting
            var adjustmentReasonId = TLAdjustmentReasonInfo.GetInfo(StringResources.DefaultAdjustmentReason).AdjustmentReasonID;

            PartVariance partVariance = PartVariance.NewPartVariance();

            partVariance.PartID = PartID;
            partVariance.Count = Convert.ToDecimal(count);
            partVariance.AdjustmentReasonID = adjustmentReasonId;
            partVariance.AdditionalComment = string.Empty;
            partVariance.Variance = Convert.ToDecimal(variance);
            partVariance.CycleNumber = 0;
            partVariance.Save();
        }
        /// <summary>
        /// Pushes the TransactionList child through the data portal. It is called on every
        /// non-outsourced update, before the row update and before any early return.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void UpdateTransaction()
        {
            Logger.Info("UpdateChildren");
            DataPortal.UpdateChild(ReadProperty<TransactionList>(TransactionListProperty));
        }

        /// <summary>
        /// Saves the IssueWarranty with this object as parent. Insert calls it before the row is
        /// written; update calls it after the warranty quantity or delete changes.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void UpdateChildren()
        {
            Logger.Info("DirectCharge UpdateChildren");
            DataPortal.UpdateChild(ReadProperty<IssueWarranty>(IssueWarrantyProperty), this);
        }

        /// <summary>
        /// Needs PartsIssueID, so it runs after the row insert. The list is rebuilt from the part's
        /// charges for this issue, then saved with this object as parent.
        /// </summary>
        private void InsertPartIssueOtherCharge()
        {
            LoadProperty<PartIssueOtherChargeList>(PartIssueOtherChargeListProperty, 
                TransactionHelper.CreatePartIssueOtherChargeList(ReadProperty<int>(PartIDProperty),
                ReadProperty<int>(PartsIssueIDProperty), AdjustmentDocumentType.PartsIssue));
            DataPortal.UpdateChild(ReadProperty<PartIssueOtherChargeList>(PartIssueOtherChargeListProperty), this);
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty<System.Int32>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty<System.Int32>(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", ReadProperty<System.Int32>(RepairIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", ReadProperty<System.Decimal>(QtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", ReadProperty<System.Nullable<System.Int32>>(TechnicianIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", ReadProperty<System.DateTime>(TransactionDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty<System.Int32>(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty<System.Decimal>(TaxCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingCost", ReadProperty<System.Decimal>(ShippingCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitCost", ReadProperty<System.Decimal>(UnitCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Markup", ReadProperty<System.Decimal>(MarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBilled", ReadProperty<System.Boolean>(IsBilledProperty)));

            // Only the insert procedure gets the override flag.
            if (IsNew)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsCostOverridden", ReadProperty<bool>(IsCostOverriddenProperty)));
            }
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty<int>(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", ReadProperty<System.Nullable<System.Int32>>(IssueWarrantyIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

            if (ReadProperty<bool>(IsReturnedToInventoryFromVendorReturnProperty))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnToInventory", ReadProperty<decimal>(TotalReturnToInventoryQtyProperty)));
            }
            else
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnToInventory", ReadProperty<decimal>(TotalReturnToInventoryQtyProperty) + ReadProperty<decimal>(CurrentReturnToInventoryQtyProperty)));
            }

            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnToVendor", ReadProperty<decimal>(TotalReturnToVendorQtyProperty) + ReadProperty<decimal>(CurrentReturnToVendorQtyProperty)));
            // Sends the identity name as context information with the command.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
        }
        /// <summary>
        /// Order matters here. The concurrency check runs before any write. For non-outsourced
        /// lines, the transaction list and return quantities are then updated, and two states leave
        /// before the row is touched. Next comes the row update with a fresh checksum, then the
        /// other-charge, warranty and asset-history work (or, for outsourced lines, the part
        /// history), and last the transaction date, capitalized cost and other cost.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Update()
        {
            Logger.Info("DirectChargePartsIssue DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws before anything is written if the row is gone or its checksum no longer
                // matches this object's.
                CheckConcurrency(ReadProperty<System.Int32>(PartsIssueIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartsIssueUpdate"))
                {
                    if (!ReadProperty<bool>(IsOutSourcedProperty))
                    {
                        // Waiting-to-shipped and changed-to-shipped saves return here. They skip
                        // the row update, the checksum refresh, the capitalized-cost update and
                        // the other-cost update.
                        UpdateTransaction();

                        if (ReadProperty<bool>(IsChangeWaitingToBeShippedToShippedProperty))
                        {
                            UpdateReturnPartIssueQty();
                            return;
                        }
                        else
                        {
                            UpdateIssueQty();

                            if (ReadProperty<bool>(IsChangedToShippedProperty))
                                return;
                        }
                    }
                    // The update procedure needs the key. All remaining parameters come from
                    // SetParameters, as on insert.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", ReadProperty<System.Int32>(PartsIssueIDProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartsIssueUpdate, this);
                    LoadProperty<System.DateTime>(ModifiedDateProperty, (System.DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(this.FieldManager));

                    if (!ReadProperty<bool>(IsOutSourcedProperty))
                    {
                        // Return-from-vendor-return saves leave the other-charge list untouched.
                        if (!IsReturnedToInventoryFromVendorReturn)
                        {
                            EditPartIssueOtherCharge();
                        }

                        if (!(ReadProperty<bool>(IsReturnedToInventoryFromVendorReturnProperty) || ReadProperty<bool>(IsChangedToShippedProperty)))
                        {
                            using (BypassPropertyChecks)
                            {
                                // When the issue is fully returned, the warranty and its date
                                // cycle are deleted. Otherwise InQty is reduced by this save's
                                // returns. Example: Qty 5 with totals 1 and 0 and current values 2
                                // and 0 is not fully returned, so InQty drops by 2; totals 2 and
                                // current 3 would add up to 5 and delete it.
                                if (IssueWarrantyID != null && IssueWarranty != null)
                                {
                                    if (Qty == TotalReturnToInventoryQty + CurrentReturnToInventoryQty + TotalReturnToVendorQty + CurrentReturnToVendorQty)
                                    {
                                        IssueWarranty.Delete();

                                        if (IssueWarranty.WarrantyDateCycle != null)
                                            IssueWarranty.WarrantyDateCycle.Delete();
                                    }
                                    else
                                    {
                                        IssueWarranty.InQty -= CurrentReturnToInventoryQty + CurrentReturnToVendorQty;
                                    }
                                }
                            }

                            // With a receipt transaction and every unit returned, the method
                            // returns here. That skips the asset-history delete, UpdateChildren,
                            // the transaction-date update and both cost recalculations.
                            if (ReadProperty<int>(ReceiptTransactionIDProperty) != 0 &&
                                ReadProperty<decimal>(QtyProperty) == (ReadProperty<decimal>(TotalReturnToInventoryQtyProperty) +
                                ReadProperty<decimal>(CurrentReturnToInventoryQtyProperty) + ReadProperty<decimal>(TotalReturnToVendorQtyProperty)
                                + ReadProperty<decimal>(CurrentReturnToVendorQtyProperty)))
                            {
                                return;
                            }

                            // Full return removes the work-order history; otherwise the history is
                            // rewritten with isEdit true and the recalculated cost.
                            if (ReadProperty<decimal>(QtyProperty) == (ReadProperty<decimal>(TotalReturnToInventoryQtyProperty) +
                                ReadProperty<decimal>(CurrentReturnToInventoryQtyProperty) + ReadProperty<decimal>(TotalReturnToVendorQtyProperty)
                                + ReadProperty<decimal>(CurrentReturnToVendorQtyProperty)))
                            {
                                DeleteHistoryTransaction();
                            }
                            else
                            {
                                HistoryTransaction(true);
                            }
                        }
                        UpdateChildren();
                    }
                    else // After Repair Shipping
                    {
                        // Outsourced vendor returns are added to IssuedReturn in the PartHistory
                        // for the shipped month, but only when that month's record already exists.
                        // A null IssuedReturn counts as zero.
                        PartHistory partHistory = null;

                        var year = ReadProperty<System.DateTime?>(ShippedDateProperty).Value.Year;
                        var month = ReadProperty<System.DateTime?>(ShippedDateProperty).Value.Month;
                        var partID = ReadProperty<System.Int32>(PartIDProperty);

                        if (PartHistory.IsExist(partID, year, month))
                        {
                            partHistory = PartHistory.Get(partID, year, month);

                            if (partHistory.IssuedReturn == null)
                            {
                                partHistory.IssuedReturn = 0;
                            }
                            partHistory.IssuedReturn += ReadProperty<decimal>(CurrentReturnToVendorQtyProperty);
                            partHistory.Save();
                        }
                    }

                    // OriginalTransactionDate and TransactionDate are compared as stored values,
                    // not through their getters.
                    if (!ReadProperty<bool>(IsOutSourcedProperty) && (ReadProperty<System.DateTime>(OriginalTransactionDateProperty) != ReadProperty<System.DateTime>(TransactionDateProperty)))
                    {
                        TransactionHelper.UpdateTransactionDate(ReadProperty<System.Int32>(PartIDProperty), InventoryTransactionType.PartIssue, ReadProperty<System.Int32>(PartsIssueIDProperty), ReadProperty<System.DateTime>(TransactionDateProperty));
                    }

                    UpdateAssetAcquireCapitalizedCost();

                    using (BypassPropertyChecks)
                    {
                        BusinessHelper.CalculateAndUpdateOtherCost(DocumentID, OtherCostCategory.Issue);
                    }
                }
            }
        }
        /// <summary>
        /// Runs when a parent saves this object as a new child, doing the same work as a root
        /// insert.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }
        /// <summary>
        /// Runs when a parent saves this object as an existing child, doing the same work as a root
        /// update.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// Delegates to the ID-based delete with this object's own PartsIssueID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("DirectChargePartsIssue DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty<System.Int32>(PartsIssueIDProperty));
        }
        /// <summary>
        /// The concurrency check and the row delete come first. The current return quantities are
        /// then applied through UpdateIssueQty, and the work-order history is removed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartsIssueDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartsIssueDelete, this);
                    UpdateIssueQty();
                    DeleteHistoryTransaction();
                }
            }
        }
        /// <summary>
        /// Re-reads the row and builds a second object with the same ReceiptTransactionID, so both
        /// objects load the same dependents and their checksums are comparable. The check compares
        /// the checksum kept from this object's last load or save with one from the row now in the
        /// database. Building the second object runs its Fetch, which loads its own other charges
        /// and, when present, its warranty.
        /// </summary>
        private void CheckConcurrency(int partsIssueID)
        {
            DirectChargePartsIssue current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartsIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", partsIssueID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            if (ReadProperty<int>(ReceiptTransactionIDProperty) == 0)
                            {
                                current = new DirectChargePartsIssue(rdr);
                            }
                            else
                            {
                                current = new DirectChargePartsIssue(rdr, ReadProperty<int>(ReceiptTransactionIDProperty));
                            }
                        }
                    }
                }
            }
            // No row means the issue was removed since it was loaded, which is reported separately
            // from a changed row.
            if (object.Equals(current, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "DirectChargePartsIssue"), this);
            }
            if (ReadProperty<UInt32>(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "DirectChargePartsIssue"), this);
            }
        }
        /// <summary>
        /// Records the issued quantity as an out-transaction of type PartIssue, dated with the
        /// stored TransactionDate.
        /// </summary>
        private void AddPerpetualLayer()
        {
            TransactionHelper.CreateInventoryOutTransaction(InventoryTransactionType.PartIssue,
                ReadProperty<int>(PartIDProperty), ReadProperty<int>(PartsIssueIDProperty),
                ReadProperty<decimal>(QtyProperty), ReadProperty<DateTime>(TransactionDateProperty));
        }
        /// <summary>
        /// When units remain issued, a fresh charge list is built for the part and merged into the
        /// existing one before saving. When every unit has been returned, the list is emptied and
        /// saved. Example: Qty 4 with total returns 1 and current returns 3 clears the charges.
        /// </summary>
        private void EditPartIssueOtherCharge()
        {
            // first check manual parts issue Qty changed ..
            if ((ReadProperty<decimal>(QtyProperty) != (ReadProperty<decimal>(TotalReturnToInventoryQtyProperty) + ReadProperty<decimal>(CurrentReturnToInventoryQtyProperty) + ReadProperty<decimal>(TotalReturnToVendorQtyProperty)
            + ReadProperty<decimal>(CurrentReturnToVendorQtyProperty))))
            {
                PartIssueOtherChargeList newList = TransactionHelper.CreatePartIssueOtherChargeList(ReadProperty<int>(PartIDProperty),
                    ReadProperty<int>(PartsIssueIDProperty), AdjustmentDocumentType.PartsIssue);

                TransactionHelper.UpdateExistingPartsIssueOtherCharge(PartIssueOtherChargeList, newList);
                this.PartIssueOtherChargeList.Save();
            }
            else
            {
                this.PartIssueOtherChargeList.Clear();
                this.PartIssueOtherChargeList.Save();
            }
        }
        /// <summary>
        /// Returns true as soon as any charge is marked as a core deposit; an empty list gives
        /// false.
        /// </summary>
        public bool IsCoreDeposit()
        {
            foreach (var item in PartIssueOtherChargeList)
            {
                if (item.IsCoreDeposit)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Recomputes cost from the PartIssue transaction layers that still have quantity left.
        /// Unit cost is the weighted average, and tax and shipping are each layer's per-unit amount
        /// times its remaining quantity. Example: layer A has QtyLeft 2 at 10 and layer B has
        /// QtyLeft 3 at 15, so UnitCost = (20 + 45) / 5 = 13; layer A with Qty 4, Shipping 8 and
        /// QtyLeft 2 adds 4 to shipping.
        /// </summary>
        private void UpdateIssueCost()
        {
            decimal qtyTotal = 0;
            decimal unitTotal = 0;
            decimal shippingTotal = 0;
            decimal taxTotal = 0;
            foreach (PartInfo.TransactionInfo info in PartInfo.TransactionInfoList.GetInfoList(ReadProperty<int>(PartIDProperty), ReadProperty<int>(PartsIssueIDProperty), (int)InventoryTransactionType.PartIssue))
            {
                qtyTotal += info.QtyLeft;
                unitTotal += info.UnitCost * info.QtyLeft;
                shippingTotal += (info.Shipping / info.Qty) * info.QtyLeft;
                taxTotal += (info.TaxCost / info.Qty) * info.QtyLeft;
            }
            // With nothing left, all three costs are set to 0 through the setters, with property
            // checks bypassed.
            if (qtyTotal != 0)
            {
                LoadProperty<decimal>(UnitCostProperty, unitTotal / qtyTotal);
                LoadProperty<decimal>(ShippingCostProperty, shippingTotal);
                LoadProperty<decimal>(TaxCostProperty, taxTotal);
            }
            else
            {
                using (BypassPropertyChecks)
                {
                    this.UnitCost = 0;
                    this.ShippingCost = 0;
                    this.TaxCost = 0;
                }
            }
        }

       
        /// <summary>
        /// Chooses the inventory moves from this save's return quantities. A pending inventory
        /// return takes the first branch and ignores vendor quantities. Otherwise a shipped line
        /// updates the return bin, and an unshipped line with a vendor return moves issue quantity
        /// to waiting-for-return-ship. When both current quantities are zero and the line is not
        /// shipped, nothing happens. Each branch that moves issue quantity also refreshes core
        /// returns and cost.
        /// </summary>
        private void UpdateIssueQty()
        {
            if (ReadProperty<decimal>(CurrentReturnToInventoryQtyProperty) > 0)
            {
                // Units coming back from a vendor return are moved from the return bin
                // (ReturnCreated, Complete) instead of from the issue transaction, and core
                // returns are not refreshed in this case.
                if (ReadProperty<bool>(IsReturnedToInventoryFromVendorReturnProperty))
                {
                    TransactionHelper.UpdateReturnBinTransactionQty(ReadProperty<int>(ReturnIDProperty), ReadProperty<int>(PartIDProperty),
                         ReadProperty<decimal>(CurrentReturnToInventoryQtyProperty), InventoryTransactionType.ReturnCreated,
                         InventoryTransactionStatus.Complete, ReadProperty<DateTime>(ReturnedDateProperty));
                }
                else
                {
                    // for VendorReturn we set ReturnID Instead of RepairId
                    if (ReadProperty<int>(ReturnIDProperty) > 0)
                    {
                        // This branch moves CurrentReturnToInventoryQty and records the ReturnID.
                        TransactionHelper.UpdateOutTransactionQty(ReadProperty<int>(PartsIssueIDProperty), ReadProperty<int>(PartIDProperty),
                    ReadProperty<decimal>(CurrentReturnToInventoryQtyProperty), InventoryTransactionType.PartIssue, InventoryTransactionType.PartIssueReturned,
                    InventoryTransactionStatus.Complete, ReadProperty<DateTime>(ReturnedDateProperty),
                    ReadProperty<int>(ReturnIDProperty));
                    }
                    else
                    {
                        TransactionHelper.UpdateOutTransactionQty(ReadProperty<int>(PartsIssueIDProperty), ReadProperty<int>(PartIDProperty),
                            ReadProperty<decimal>(CurrentReturnToInventoryQtyProperty), InventoryTransactionType.PartIssue, InventoryTransactionType.PartIssueReturned,
                            InventoryTransactionStatus.Complete, ReadProperty<DateTime>(ReturnedDateProperty));
                    }

                    UpdateReturnCoreQty();
                }
                UpdateIssueCost();
            }
            else
            {
                if (ReadProperty<bool>(IsShippedProperty))
                {
                    // An already-shipped line changed to shipped only moves the vendor quantity in
                    // the return bin to Shipped, dated with ShippedDate.
                    if (ReadProperty<bool>(IsChangedToShippedProperty))
                    {
                        TransactionHelper.UpdateReturnBinTransactionQty(ReadProperty<int>(ReturnIDProperty), ReadProperty<int>(PartIDProperty),
                             ReadProperty<decimal>(CurrentReturnToVendorQtyProperty), InventoryTransactionType.ReturnReadyToShip,
                             InventoryTransactionStatus.Shipped, Convert.ToDateTime(ReadProperty<DateTime?>(ShippedDateProperty)));
                    }
                    else
                    {
                        if (ReadProperty<int>(ReturnIDProperty) > 0)
                        {
                            TransactionHelper.UpdateOutTransactionQty(ReadProperty<int>(PartsIssueIDProperty), ReadProperty<int>(PartIDProperty),
                              ReadProperty<decimal>(CurrentReturnToVendorQtyProperty), InventoryTransactionType.PartIssue,
                              InventoryTransactionType.PartIssueWaitingForReturnShip, InventoryTransactionStatus.WaitingForReturnShip,
                              ReadProperty<DateTime>(ReturnedDateProperty), ReadProperty<int>(ReturnIDProperty));
                        }
                        else
                        {
                            TransactionHelper.UpdateOutTransactionQty(ReadProperty<int>(PartsIssueIDProperty), ReadProperty<int>(PartIDProperty),
                              ReadProperty<decimal>(CurrentReturnToVendorQtyProperty), InventoryTransactionType.PartIssue,
                              InventoryTransactionType.PartIssueWaitingForReturnShip, InventoryTransactionStatus.WaitingForReturnShip,
                              ReadProperty<DateTime>(ReturnedDateProperty));
                        }
                        // Non-changed shipped lines first move issue quantity to
                        // waiting-for-return-ship and then mark the same quantity shipped in the
                        // return bin.
                        TransactionHelper.UpdateReturnBinTransactionQty(ReadProperty<int>(ReturnIDProperty), ReadProperty<int>(PartIDProperty),
                             ReadProperty<decimal>(CurrentReturnToVendorQtyProperty), InventoryTransactionType.ReturnReadyToShip,
                             InventoryTransactionStatus.Shipped, Convert.ToDateTime(ReadProperty<DateTime?>(ShippedDateProperty)));
                        UpdateReturnCoreQty();
                    }
                    UpdateIssueCost();
                }
                else
                {
                    if (ReadProperty<decimal>(CurrentReturnToVendorQtyProperty) > 0)
                    {
                        if (ReadProperty<int>(ReturnIDProperty) > 0)
                        {
                            TransactionHelper.UpdateOutTransactionQty(ReadProperty<int>(PartsIssueIDProperty), ReadProperty<int>(PartIDProperty),
                               ReadProperty<decimal>(CurrentReturnToVendorQtyProperty), InventoryTransactionType.PartIssue,
                               InventoryTransactionType.PartIssueWaitingForReturnShip, InventoryTransactionStatus.WaitingForReturnShip,
                               ReadProperty<DateTime>(ReturnedDateProperty), ReadProperty<int>(ReturnIDProperty));
                        }
                        else
                        {
                            TransactionHelper.UpdateOutTransactionQty(ReadProperty<int>(PartsIssueIDProperty), ReadProperty<int>(PartIDProperty),
                                 ReadProperty<decimal>(CurrentReturnToVendorQtyProperty), InventoryTransactionType.PartIssue,
                                 InventoryTransactionType.PartIssueWaitingForReturnShip, InventoryTransactionStatus.WaitingForReturnShip,
                                 ReadProperty<DateTime>(ReturnedDateProperty));
                        }

                        UpdateReturnCoreQty();
                        UpdateIssueCost();
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when a vendor return quantity and a ReturnID are both present. It then updates
        /// the ReturnReadyToShip return-bin quantity, passing 0 as the fourth argument.
        /// </summary>
        public void UpdateReturnPartIssueQty()
        {
            // Update Return Qty ..
            if (ReadProperty<decimal>(CurrentReturnToVendorQtyProperty) > 0)
            {
                if (ReadProperty<int>(ReturnIDProperty) > 0)
                {
                    TransactionHelper.UpdateReturnBinTransactionQty(ReadProperty<int>(ReturnIDProperty),
                         ReadProperty<int>(PartIDProperty), ReadProperty<decimal>(CurrentReturnToVendorQtyProperty), 0m,
                         InventoryTransactionType.ReturnReadyToShip);
                }
            }
        }

        /// <summary>
        /// Keeps core returns for this issue in line with its core-deposit charges. A full return
        /// clears the core list. Otherwise the charges are rebuilt, and each core takes its unit
        /// price, tax and quantity from the matching core-deposit charge. A core with no matching
        /// charge and no CreditID is removed. The list is saved in both cases.
        /// </summary>
        private void UpdateReturnCoreQty()
        {
            if (ReturnCore.IsExist(ReadProperty<int>(PartsIssueIDProperty), true))
            {
                ReturnCoreList returnCoreList = ReturnCoreList.GetPartIssueReturnCoreList(ReadProperty<int>(PartsIssueIDProperty), true);
                if (returnCoreList != null && returnCoreList.Count > 0)
                {
                    // if all returned then delete otherwise update qty
                    if (ReadProperty<decimal>(QtyProperty) == (ReadProperty<decimal>(TotalReturnToInventoryQtyProperty) +
                        ReadProperty<decimal>(CurrentReturnToInventoryQtyProperty) + ReadProperty<decimal>(TotalReturnToVendorQtyProperty)
                        + ReadProperty<decimal>(CurrentReturnToVendorQtyProperty)))
                    {
                        returnCoreList.Clear();
                    }
                    else
                    {
                        PartIssueOtherChargeList otherChargeList =
                                TransactionHelper.CreatePartIssueOtherChargeList(ReadProperty<int>(PartIDProperty),
                                ReadProperty<int>(PartsIssueIDProperty), AdjustmentDocumentType.PartsIssue);

                        TransactionHelper.UpdateExistingPartsIssueOtherCharge(PartIssueOtherChargeList, otherChargeList);
                        if (this.PartIssueOtherChargeList != null)
                        {
                            IEnumerable<PartIssueOtherCharge> coreDepositCharges =
                                PartIssueOtherChargeList.Where(otherCharge => otherCharge.IsCoreDeposit);

                            // Iterates a ToList copy so that Remove inside the loop does not
                            // change the list being enumerated. The Where filter is re-evaluated
                            // on each FirstOrDefault call.
                            foreach (var core in returnCoreList.ToList())
                            {
                                var foundCharge = coreDepositCharges.FirstOrDefault(x => x.PartIssueOtherChargeID == core.PartIssueOtherChargeID.Value);
                                if (foundCharge != null)
                                {
                                    core.UnitPrice = foundCharge.UnitCost;
                                    core.TaxCost = foundCharge.TaxCost;
                                    core.ReturnQuantity = foundCharge.Qty;
                                }
                                if (foundCharge == null)
                                {
                                    if (!core.CreditID.HasValue)
                                    {
                                        returnCoreList.Remove(core);
                                    }
                                }
                            }
                        }
                    }
                    returnCoreList.Save();
                }
            }
        }

        /// <summary>
        /// Needs the saved row, because it fetches the PartsIssue by ID to read its Markup and
        /// CalculateCost reads PartsIssueInfo. History is written only when the repair has a
        /// non-zero asset and a non-zero repair reason.
        /// </summary>
        private void HistoryTransaction(bool isEdit)
        {
            int assetId = 0;

            DirectChargeRepair repair = DirectChargeRepair.GetRepair(ReadProperty<int>(RepairIDProperty), true);

            PartsIssue partsIssue = PartsIssue.GetPartsIssue(PartsIssueID);
            if (repair.AssetID != null)
            {
                assetId = repair.AssetID.Value;
            }
            if ((assetId != 0) && (repair.RepairReasonID != 0))
            {
                Asset.AssetHistory.CreateWorkOrderHistory(assetId, ReadProperty<DateTime>(TransactionDateProperty), repair.RepairReasonID,
                    CalculateCost(), AssetHistoryCostType.PartsIssues, ReadProperty<Int32>(PartsIssueIDProperty), isEdit,
                    partsIssue.Markup, true);
            }
        }

        /// <summary>
        /// Follows the same asset and repair-reason test as HistoryTransaction, so history is
        /// removed only where it could have been created.
        /// </summary>
        private void DeleteHistoryTransaction()
        {
            int assetId = 0;
            DirectChargeRepair repair = DirectChargeRepair.GetRepair(ReadProperty<int>(RepairIDProperty), true);
            if (repair.AssetID != null)
            {
                assetId = repair.AssetID.Value;
            }
            if ((assetId != 0) && (repair.RepairReasonID != 0))
            {
                Asset.AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.PartsIssues, ReadProperty<Int32>(PartsIssueIDProperty), true);
            }
        }

        /// <summary>
        /// Works from the saved PartsIssueInfo, not from this object's properties. Other charges
        /// add Qty × UnitCost + TaxCost, rounded to 3 places after each step. Example: NetIssuedQty
        /// 3, UnitCost 12.5, shipping 4, tax 2.1 and one charge of 2 × 5 + 0.75 give 37.5 + 4 + 2.1
        /// + 10.75 = 54.35. MidpointRounding.AwayFromZero turns 1.2345 into 1.235.
        /// </summary>
        private decimal CalculateCost()
        {
            using (BypassPropertyChecks)
            {
                decimal otherCostAmount = 0;
                PartsIssueInfo partIssue = PartsIssueInfo.GetInfo(PartsIssueID);
                foreach (PartIssueOtherChargeInfo otherChargeInfo in partIssue.PartIssueOtherChargeInfoList)
                {
                    otherCostAmount = Math.Round(otherCostAmount + (otherChargeInfo.Qty * otherChargeInfo.UnitCost)
                        + otherChargeInfo.TaxCost, 3, MidpointRounding.AwayFromZero);
                }
                return Math.Round(((partIssue.NetIssuedQty * partIssue.UnitCost) + partIssue.ShippingCost +
                    partIssue.TaxCost + otherCostAmount), 3, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Recalculates the capitalized acquisition cost for the repair after each insert or update
        /// that reaches this step; the early returns in DataPortal_Update skip it.
        /// </summary>
        private void UpdateAssetAcquireCapitalizedCost()
        {
            using (BypassPropertyChecks)
            {
                Asset.AssetAcquire.AssetAcquireCapitalizedCostUpdate(RepairID, false);
            }
        }

        #endregion

        #endregion
    }
}
