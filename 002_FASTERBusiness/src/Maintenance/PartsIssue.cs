/*
 * Holds one issue of a part to a repair as a CSLA editable business object, and keeps stock
 * layers, other charges, warranties, part requests, part fills, return cores, asset history and
 * part history in step with it. Fetch loads the row and its child lists and stamps a checksum that
 * CheckConcurrency compares against a fresh read before every update or delete. DataPortal_Insert
 * prices the issue, runs the insert procedure and then posts the stock and history side effects.
 * DataPortal_Update and DataPortal_Delete apply return quantities held in the Current* properties,
 * push them into the stock transactions through UpdateIssueQty, and then refresh the issue row and
 * the records that depend on it. Dates are stored in UTC and shown in local time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Security;
using System.Text;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.BusinessInfo;
using FASTER.Business.Inventory;
using FASTER.Business.Asset;
using FASTER.Business.Parts;
using FASTER.Business.Helper;
using FASTER.BusinessInfo.Parts;
using FASTER.BusinessInfo.Helper;
using FASTER.BusinessInfo.Part;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Maintenance
{
    #region PartsIssue

    /// <summary>
    /// PartsIssue
    /// </summary>
    [Serializable]
    public class PartsIssue : BusinessBase<PartsIssue>
    {
        #region Business Methods

        #region FieldManager

        /// <summary>
        /// Database key of the issue; it is loaded by Fetch or read back from the insert
        /// procedure's output parameter, never set by callers.
        /// </summary>
        public static readonly PropertyInfo<int> PartsIssueIDProperty = RegisterProperty<int>(c => c.PartsIssueID);
        /// <summary>
        /// PartsIssueID
        /// </summary>
        /// <value>The PartsIssueID value.</value>
        public int PartsIssueID
        {
            get { return GetProperty(PartsIssueIDProperty); }
            private set { LoadProperty(PartsIssueIDProperty, value); }
        }

        /// <summary>
        /// Set only by the constructors that take a receipt transaction ID, before Fetch runs;
        /// Fetch and CheckConcurrency load TransactionList only when this is nonzero, and
        /// DataPortal_Update returns early for fully returned issues only when it is nonzero.
        /// </summary>
        public static readonly PropertyInfo<int> ReceiptTransactionIDProperty = RegisterProperty<int>(c => c.ReceiptTransactionID);
        public int ReceiptTransactionID
        {
            get { return GetProperty(ReceiptTransactionIDProperty); }
            private set { LoadProperty(ReceiptTransactionIDProperty, value); }
        }

        public static readonly PropertyInfo<int> PartsIDProperty = RegisterProperty<int>(c => c.PartsID);
        /// <summary>
        /// PartsID
        /// </summary>
        /// <value>The PartsID value.</value>
        public int PartsID
        {
            get { return GetProperty(PartsIDProperty); }
            set { SetProperty(PartsIDProperty, value); }
        }

        /// <summary>
        /// Return record that UpdateIssueQty and UpdateReturnPartIssueQty pass to the transaction
        /// helpers; a value above zero makes them use the overloads that carry the return ID.
        /// </summary>
        public static readonly PropertyInfo<int> ReturnIDProperty = RegisterProperty<int>(c => c.ReturnID);
        /// <summary>
        /// ReturnID
        /// </summary>
        /// <value>The ReturnID value.</value>
        public int ReturnID
        {
            get { return GetProperty(ReturnIDProperty); }
            set { SetProperty(ReturnIDProperty, value); }
        }

        public static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        /// <summary>
        /// RepairID
        /// </summary>
        /// <value>The RepairID value.</value>
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            set { SetProperty(RepairIDProperty, value); }
        }

        /// <summary>
        /// Quantity issued; AddBusinessRules keeps it within 0 to 9999999.999, and update code
        /// treats the issue as fully returned when it equals the sum of the four return quantities.
        /// </summary>
        public static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(c => c.Qty);
        /// <summary>
        /// Qty
        /// </summary>
        /// <value>The Qty value.</value>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Copy of Qty taken in Fetch, so it holds the quantity last read from the database even
        /// after Qty is edited.
        /// </summary>
        public static readonly PropertyInfo<decimal> OriginalQtyProperty = RegisterProperty<decimal>(c => c.OriginalQty);
        public decimal OriginalQty
        {
            get { return GetProperty(OriginalQtyProperty); }
            set { SetProperty(OriginalQtyProperty, value); }
        }

        public static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        /// <summary>
        /// TechnicianID
        /// </summary>
        /// <value>The TechnicianID value.</value>
        public int? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// Snapshot of TransactionDate taken in Fetch; DataPortal_Update compares the two stored
        /// values to decide whether the inventory transaction dates must be moved.
        /// </summary>
        public static readonly PropertyInfo<DateTime> OriginalTransactionDateProperty = RegisterProperty<DateTime>(c => c.OriginalTransactionDate);
        public DateTime OriginalTransactionDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(OriginalTransactionDateProperty)); }
            private set { LoadProperty(OriginalTransactionDateProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Stored in UTC through the setter and converted to local time by the getter, so code that
        /// calls ReadProperty sees the UTC value, not what the getter returns.
        /// </summary>
        public static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        /// <summary>
        /// TransactionDate
        /// </summary>
        /// <value>The TransactionDate value.</value>
        public DateTime TransactionDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
            set { SetProperty(TransactionDateProperty, value.ToUtc()); }
        }

        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        /// <summary>
        /// MaintShopID
        /// </summary>
        /// <value>The MaintShopID value.</value>
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        /// <summary>
        /// After insert pricing this holds the tax for the whole issued quantity, not per unit; for
        /// example, a passed unit tax of 0.50 on a Qty of 4 stores 2.00.
        /// </summary>
        public static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        /// <summary>
        /// TaxCost
        /// </summary>
        /// <value>The TaxCost value.</value>
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        /// <summary>
        /// Like TaxCost, a total for the issue: passed unit shipping times Qty on a cost override,
        /// or the sum over remaining layers in UpdateIssueCost.
        /// </summary>
        public static readonly PropertyInfo<decimal> ShippingCostProperty = RegisterProperty<decimal>(c => c.ShippingCost);
        /// <summary>
        /// ShippingCost
        /// </summary>
        /// <value>The ShippingCost value.</value>
        public decimal ShippingCost
        {
            get { return GetProperty(ShippingCostProperty); }
            set { SetProperty(ShippingCostProperty, value); }
        }

        /// <summary>
        /// Per-unit cost, unlike TaxCost and ShippingCost, which hold totals.
        /// </summary>
        public static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(c => c.UnitCost);
        /// <summary>
        /// UnitCost
        /// </summary>
        /// <value>The UnitCost value.</value>
        public decimal UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
            set { SetProperty(UnitCostProperty, value); }
        }

        public static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(c => c.Markup);
        /// <summary>
        /// Markup
        /// </summary>
        /// <value>The Markup value.</value>
        public decimal Markup
        {
            get { return GetProperty(MarkupProperty); }
            set { SetProperty(MarkupProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
            private set { LoadProperty(CreatedDateProperty, value.ToUtc()); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
            private set { LoadProperty(ModifiedDateProperty, value.ToUtc()); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsBilledProperty = RegisterProperty<bool>(c => c.IsBilled);
        /// <summary>
        /// IsBilled
        /// </summary>
        /// <value>The IsBilled value.</value>
        public bool IsBilled
        {
            get { return GetProperty(IsBilledProperty); }
            set { SetProperty(IsBilledProperty, value); }
        }

        public static readonly PropertyInfo<int?> IssueWarrantyIDProperty = RegisterProperty<int?>(c => c.IssueWarrantyID);
        /// <summary>
        /// IssueWarrantyID
        /// </summary>
        /// <value>The IssueWarrantyID value.</value>
        public int? IssueWarrantyID
        {
            get { return GetProperty(IssueWarrantyIDProperty); }
            set { SetProperty(IssueWarrantyIDProperty, value); }
        }

        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        /// <summary>
        /// DocumentID
        /// </summary>
        /// <value>The DocumentID value.</value>
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        public static readonly PropertyInfo<int?> StatementIDProperty = RegisterProperty<int?>(c => c.StatementID);
        /// <summary>
        /// StatementID
        /// </summary>
        /// <value>The StatementID value.</value>
        public int? StatementID
        {
            get { return GetProperty(StatementIDProperty); }
            private set { LoadProperty(StatementIDProperty, value); }
        }

        /// <summary>
        /// Child warranty object; the create paths give it a new instance, and Fetch replaces it
        /// only when the row has an IssueWarrantyID, so a fetched issue without one leaves it
        /// unset.
        /// </summary>
        public static readonly PropertyInfo<IssueWarranty> IssueWarrantyProperty = RegisterProperty<IssueWarranty>(c => c.IssueWarranty);
        public IssueWarranty IssueWarranty
        {
            get { return GetProperty(IssueWarrantyProperty); }
            set { SetProperty(IssueWarrantyProperty, value); }
        }

        /// <summary>
        /// Issue transactions tied to the receipt transaction; loaded only when
        /// ReceiptTransactionID is nonzero and saved as a child by UpdateTransaction.
        /// </summary>
        public static readonly PropertyInfo<TransactionList> TransactionListProperty = RegisterProperty<TransactionList>(c => c.TransactionList);
        public TransactionList TransactionList
        {
            get { return GetProperty(TransactionListProperty); }
            private set { LoadProperty(TransactionListProperty, value); }
        }

        public static readonly PropertyInfo<PartIssueOtherChargeList> PartIssueOtherChargeListProperty = RegisterProperty<PartIssueOtherChargeList>(c => c.PartIssueOtherChargeList);
        public PartIssueOtherChargeList PartIssueOtherChargeList
        {
            get { return GetProperty(PartIssueOtherChargeListProperty); }
            private set { LoadProperty(PartIssueOtherChargeListProperty, value); }
        }

        /// <summary>
        /// Total* quantities are the return quantities already recorded on the row, while the
        /// Current* quantities that follow are the returns being applied in this save;
        /// SetParameters adds the two before writing them back.
        /// </summary>
        public static readonly PropertyInfo<decimal> TotalReturnToInventoryQtyProperty = RegisterProperty<decimal>(c => c.TotalReturnToInventoryQty);
        public decimal TotalReturnToInventoryQty
        {
            get { return GetProperty(TotalReturnToInventoryQtyProperty); }
            set { SetProperty(TotalReturnToInventoryQtyProperty, value); }
        }

        /// <summary>
        /// Quantity returned to inventory in this save; it drives the first branch of
        /// UpdateIssueQty and reduces the warranty, part request and part fill quantities.
        /// </summary>
        public static readonly PropertyInfo<decimal> CurrentReturnToInventoryQtyProperty = RegisterProperty<decimal>(c => c.CurrentReturnToInventoryQty);
        public decimal CurrentReturnToInventoryQty
        {
            get { return GetProperty(CurrentReturnToInventoryQtyProperty); }
            set { SetProperty(CurrentReturnToInventoryQtyProperty, value); }
        }

        public static readonly PropertyInfo<decimal> TotalReturnToVendorQtyProperty = RegisterProperty<decimal>(c => c.TotalReturnToVendorQty);
        public decimal TotalReturnToVendorQty
        {
            get { return GetProperty(TotalReturnToVendorQtyProperty); }
            set { SetProperty(TotalReturnToVendorQtyProperty, value); }
        }

        /// <summary>
        /// Quantity returned to the vendor in this save; also added to PartHistory.IssuedReturn for
        /// outsourced parts.
        /// </summary>
        public static readonly PropertyInfo<decimal> CurrentReturnToVendorQtyProperty = RegisterProperty<decimal>(c => c.CurrentReturnToVendorQty);
        public decimal CurrentReturnToVendorQty
        {
            get { return GetProperty(CurrentReturnToVendorQtyProperty); }
            set { SetProperty(CurrentReturnToVendorQtyProperty, value); }
        }

        /// <summary>
        /// Computed only in Fetch as Qty minus both Total return quantities; for example, Qty 10
        /// with 3 returned to inventory and 2 to the vendor gives 5. Later edits to the quantities
        /// do not recompute it.
        /// </summary>
        public static readonly PropertyInfo<decimal> NetIssuedQtyProperty = RegisterProperty<decimal>(c => c.NetIssuedQty);
        public decimal NetIssuedQty
        {
            get { return GetProperty(NetIssuedQtyProperty); }
            private set { LoadProperty(NetIssuedQtyProperty, value); }
        }

        /// <summary>
        /// When true and no inventory return is pending, UpdateIssueQty posts the vendor return as
        /// shipped using ShippedDate.
        /// </summary>
        public static readonly PropertyInfo<bool> IsShippedProperty = RegisterProperty<bool>(c => c.IsShipped);
        public bool IsShipped
        {
            get { return GetProperty(IsShippedProperty); }
            set { SetProperty(IsShippedProperty, value); }
        }

        /// <summary>
        /// Marks a save that only changes an existing vendor return to shipped; UpdateIssueQty then
        /// touches just the return bin, and DataPortal_Update returns before running the update
        /// procedure.
        /// </summary>
        public static readonly PropertyInfo<bool> IsChangedToShippedProperty = RegisterProperty<bool>(c => c.IsChangedToShipped);
        public bool IsChangedToShipped
        {
            get { return GetProperty(IsChangedToShippedProperty); }
            set { SetProperty(IsChangedToShippedProperty, value); }
        }

        /// <summary>
        /// Marks a return coming back to inventory from a vendor return; it limits the inventory
        /// return written by SetParameters to the stored total and skips other-charge, part request
        /// and part fill updates.
        /// </summary>
        public static readonly PropertyInfo<bool> IsReturnedToInventoryFromVendorReturnProperty = RegisterProperty<bool>(c => c.IsReturnedToInventoryFromVendorReturn);
        public bool IsReturnedToInventoryFromVendorReturn
        {
            get { return GetProperty(IsReturnedToInventoryFromVendorReturnProperty); }
            set { SetProperty(IsReturnedToInventoryFromVendorReturnProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ReturnedDateProperty = RegisterProperty<DateTime>(c => c.ReturnedDate);
        public DateTime ReturnedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ReturnedDateProperty)); }
            set { SetProperty(ReturnedDateProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Nullable and stored in UTC; UpdateIssueQty converts it with Convert.ToDateTime, and the
        /// outsourced update path reads .Value, so that path needs it set.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> ShippedDateProperty = RegisterProperty<DateTime?>(c => c.ShippedDate);
        public DateTime? ShippedDate
        {
            get { return GetProperty(ShippedDateProperty).ToLocalTime(); }
            set { SetProperty(ShippedDateProperty, value.ToUtc()); }
        }

        public static readonly PropertyInfo<int?> PartRequestIDProperty = RegisterProperty<int?>(c => c.PartRequestID);
        /// <summary>
        /// PartRequestID
        /// </summary>
        /// <value>The PartRequestID value.</value>
        public int? PartRequestID
        {
            get { return GetProperty(PartRequestIDProperty); }
            set { SetProperty(PartRequestIDProperty, value); }
        }

        /// <summary>
        /// Part fill this issue draws from; zero means none, which selects
        /// CreateInventoryOutTransaction in AddPerpetualLayer and leaves the fill off the
        /// PartRequestIssue link.
        /// </summary>
        public static readonly PropertyInfo<int> PartFillIDProperty = RegisterProperty<int>(c => c.PartFillID);
        public int PartFillID
        {
            get { return GetProperty(PartFillIDProperty); }
            set { SetProperty(PartFillIDProperty, value); }
        }

        /// <summary>
        /// Used in the Merge PartsIssue case. Do not set inside this class.
        /// </summary>
        public static readonly PropertyInfo<bool> IsBeingMergedProperty = RegisterProperty<bool>(c => c.IsBeingMerged);
        public bool IsBeingMerged
        {
            get { return GetProperty(IsBeingMergedProperty); }
            set { SetProperty(IsBeingMergedProperty, value); }
        }

        /// <summary>
        /// Outsourced issues skip stock layers, other charges and asset history, and instead adjust
        /// PartHistory month totals.
        /// </summary>
        public static readonly PropertyInfo<bool> IsOutSourcedProperty = RegisterProperty<bool>(c => c.IsOutSourced);
        public bool IsOutSourced
        {
            get { return GetProperty(IsOutSourcedProperty); }
            set { SetProperty(IsOutSourcedProperty, value); }
        }

        /// <summary>
        /// Checksum that GetChecksum computes over the field manager at the end of Fetch, Insert
        /// and Update; NotUndoable keeps undo from rolling it back, so it keeps matching the
        /// database after a cancelled edit.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        //Extended Properties
        public static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        /// <summary>
        /// Display-only value from the PartsIssueGet result; Fetch loads it after the checksum is
        /// taken.
        /// </summary>
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
            private set { LoadProperty(PartNumberProperty, value); }
        }

        /// <summary>
        /// When true, DataPortal_Update only calls UpdateReturnPartIssueQty and returns, with no
        /// stored procedure call and no checksum refresh.
        /// </summary>
        public static readonly PropertyInfo<bool> IsChangeWaitingToBeShippedToShippedProperty = RegisterProperty<bool>(c => c.IsChangeWaitingToBeShippedToShipped);
        public bool IsChangeWaitingToBeShippedToShipped
        {
            get { return GetProperty(IsChangeWaitingToBeShippedToShippedProperty); }
            set { SetProperty(IsChangeWaitingToBeShippedToShippedProperty, value); }
        }

        /// <summary>
        /// Per-unit cost, tax and shipping the caller supplies when IsCostOverridden is true;
        /// DataPortal_Insert moves the part price to these values and back around the issue.
        /// </summary>
        public static readonly PropertyInfo<decimal> PassedUnitCostProperty = RegisterProperty<decimal>(c => c.PassedUnitCost);
        public decimal PassedUnitCost
        {
            get { return GetProperty(PassedUnitCostProperty); }
            set { SetProperty(PassedUnitCostProperty, value); }
        }

        public static readonly PropertyInfo<decimal> PassedUnitTaxCostProperty = RegisterProperty<decimal>(c => c.PassedUnitTaxCost);
        public decimal PassedUnitTaxCost
        {
            get { return GetProperty(PassedUnitTaxCostProperty); }
            set { SetProperty(PassedUnitTaxCostProperty, value); }
        }

        public static readonly PropertyInfo<decimal> PassedUnitShippingCostProperty = RegisterProperty<decimal>(c => c.PassedUnitShippingCost);
        public decimal PassedUnitShippingCost
        {
            get { return GetProperty(PassedUnitShippingCostProperty); }
            set { SetProperty(PassedUnitShippingCostProperty, value); }
        }

        /// <summary>
        /// Makes DataPortal_Insert keep the caller's cost values, set the IsCostOverridden
        /// parameter, and run the part price adjustments.
        /// </summary>
        public static readonly PropertyInfo<bool> IsCostOverriddenProperty = RegisterProperty<bool>(c => c.IsCostOverridden);
        public bool IsCostOverridden
        {
            get { return GetProperty(IsCostOverriddenProperty); }
            set { SetProperty(IsCostOverriddenProperty, value); }
        }

        /// <summary>
        /// When true, DataPortal_Insert keeps whatever UnitCost, ShippingCost and TaxCost the
        /// caller set instead of loading the computed part cost.
        /// </summary>
        public static readonly PropertyInfo<bool> IsPartCostAsPassedProperty = RegisterProperty<bool>(c => c.IsPartCostAsPassed);
        public bool IsPartCostAsPassed
        {
            get { return GetProperty(IsPartCostAsPassedProperty); }
            set { SetProperty(IsPartCostAsPassedProperty, value); }
        }

        #endregion //FieldManager

        #region AddBusinessRules

        /// <summary>
        /// Add business rules
        /// </summary>
        /// <seealso cref="Csla.Rules"/>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Zero is the default for these IDs, so a freshly created issue is invalid until a
            // part, repair and shop are assigned.
            BusinessRules.AddRule(new MinValue<int>(PartsIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(RepairIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(MaintShopIDProperty, 1));
            BusinessRules.AddRule(new MinValue<Decimal>(QtyProperty, 0.000M));
            BusinessRules.AddRule(new MaxValue<Decimal>(QtyProperty, 9999999.999M));

            // Checks TransactionDate together with DocumentID; the last two arguments are passed
            // to the rule as they stand.
            BusinessRules.AddRule(new IssueTransactionDateIsValid(TransactionDateProperty, DocumentIDProperty, true, 2));
        }

        #endregion

        #region Initialize

        #region New Methods

        /// <summary>
        /// Constructor for the <see cref="PartsIssue"/> class.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1053", Justification = "Not intended for direct use")]
        protected PartsIssue()
        {
            /* force use of factory methods */

        }

        /// <summary>
        /// Initialize business custom attribute
        /// </summary>
        /// <param name="rdr">rdr</param>
        internal PartsIssue(NullableDataReader rdr)
        {
            // The reader already holds a database row, so the object is marked old before loading
            // to make a later save an update rather than an insert.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Initialize business custom attribute
        /// </summary>
        /// <param name="rdr">rdr</param>
        /// <param name="receiptTransactionID">receiptTransactionID</param>
        internal PartsIssue(NullableDataReader rdr, int receiptTransactionID)
        {
            MarkOld();
            // Loaded before Fetch because Fetch reads ReceiptTransactionID to decide whether to
            // load TransactionList.
            LoadProperty(ReceiptTransactionIDProperty, receiptTransactionID);
            Fetch(rdr);
        }

        /// <summary>
        /// Initialize business custom attribute
        /// </summary>
        /// <param name="rdr">rdr</param>
        /// <param name="receiptTransactionID">receiptTransactionID</param>
        /// <param name="isChild">isChild</param>
        internal PartsIssue(NullableDataReader rdr, int receiptTransactionID, bool isChild)
        {
            // Same as the two-argument constructor, but can also mark the object as a child so it
            // is saved through its parent list.
            MarkOld();
            if (isChild.Equals(true))
                MarkAsChild();
            LoadProperty(ReceiptTransactionIDProperty, receiptTransactionID);
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Object Authorization

        /// <summary>
        /// Determine if a new object can be created.
        /// </summary>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062")]
        public static bool CanAddObject()
        {
            // As written, each of these authorization methods returns true, so the security checks
            // in the factory methods and Save never throw.
            return true;
        }

        /// <summary>
        /// Determine if a read-only object can be retrieved.
        /// </summary>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062")]
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determine if an editable object can be deleted.
        /// </summary>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062")]
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determine if an editable object can be edited.
        /// </summary>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062")]
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="PartsIssue"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="PartsIssue"/> object.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1000", Justification = "Factory Methods")]
        public static PartsIssue NewPartsIssue()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartsIssue"));
            // Runs DataPortal_Create, which attaches a new warranty, records the current user as
            // creator and checks rules.
            return DataPortal.Create<PartsIssue>();
        }

        /// <summary>
        /// Create child object
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1000", Justification = "Factory Methods")]
        public static PartsIssue NewChildPartsIssue()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartsIssue"));
            return DataPortal.CreateChild<PartsIssue>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PartsIssue"/> object, based on given parameters.
        /// </summary>
        /// <param name="partsIssueID">The PartsIssueID parameter of the PartsIssue to fetch.</param>
        /// <returns>A reference to the fetched <see cref="PartsIssue"/> object.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1000", Justification = "Factory Methods")]
        public static PartsIssue GetPartsIssue(int partsIssueID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartsIssue"));
            // Goes through DataPortal_Fetch, which never sets ReceiptTransactionID, so the
            // returned object has no TransactionList.
            return DataPortal.Fetch<PartsIssue>(partsIssueID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="PartsIssue"/> object, based on given parameters.
        /// </summary>
        /// <param name="partsIssueID">The PartsIssueID of the PartsIssue to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeletePartsIssue(int partsIssueID)
        {
            // Marked obsolete with the error flag, so any call to this method fails to compile;
            // deletes go through DataPortal_DeleteSelf.
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartsIssue"));
            DataPortal.Delete<PartsIssue>(new SingleCriteria<PartsIssue, int>(partsIssueID));
        }

        #endregion

        #endregion //Initialize

        #region Save

        /// <summary>
        /// Saves the Parts.
        /// </summary>
        /// <returns>The partsIssue.</returns>
        public PartsIssue Save()
        {
            // Checks run in this order: delete rights for a deleted object, add rights for a new
            // one, then edit rights for any object.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartsIssue"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartsIssue"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartsIssue"));

            return base.Save();
        }

        /// <summary>
        /// Saves the specified rule set.
        /// </summary>
        /// <param name="ruleSet">The rule set.</param>
        /// <returns></returns>
        public PartsIssue Save(string ruleSet)
        {
            // The rule set stays assigned after this call, so later rule checks on the object keep
            // using it.
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return Save();
        }

        #endregion //Save

        #region Data Access

        #region Create

        /// <summary>
        /// Creates a new object in the database.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062")]

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs on the client because of RunLocal; the rules checked next report the zero
            // PartsID, RepairID and MaintShopID right away.
            LoadProperty(IssueWarrantyProperty, IssueWarranty.NewIssueWarranty());
            LoadProperty(CreatedUserIDProperty, FASTER.Application.Common.Function.GetCurrentUserID());
            // call business rules
            CheckObjectRules();
        }

        /// <summary>
        /// Cretes a new child object in the database.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062")]

        [RunLocal]
        protected override void Child_Create()
        {
            // Child version of DataPortal_Create with the same defaults.
            LoadProperty(IssueWarrantyProperty, IssueWarranty.NewIssueWarranty());
            LoadProperty(CreatedUserIDProperty, FASTER.Application.Common.Function.GetCurrentUserID());
            // call business rules
            CheckObjectRules();
        }

        #endregion

        #region Fetch

        /// <summary>
        /// Fetch business object
        /// </summary>
        /// <param name="criteria">criteria</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Loads by PartsIssueID and throws a DataPortalException when the procedure returns no
            // row.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", criteria));
                using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    if (rdr.Read())
                        Fetch(rdr);
                    else
                        throw new DataPortalException(ExceptionResources.PartsIssueGet, this);
                }
            }
        }

        /// <summary>
        /// Fetch business object
        /// </summary>
        /// <param name="rdr">rdr</param>
        private void Fetch(NullableDataReader rdr)
        {
            // The reader column PartID feeds PartsIDProperty; the column names here must match the
            // PartsIssueGet result set, which CheckConcurrency also reads.
            LoadProperty(PartsIssueIDProperty, rdr.GetInt32("PartsIssueID"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(PartsIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(QtyProperty, rdr.GetDecimal("Qty"));
            // The same column fills both Qty and OriginalQty so later code can tell whether the
            // quantity changed.
            LoadProperty(OriginalQtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            // Copies the stored value that LoadProperty wrote just above, without the local-time
            // conversion of the getter.
            LoadProperty(OriginalTransactionDateProperty, ReadProperty(TransactionDateProperty));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty(UnitCostProperty, rdr.GetDecimal("UnitCost"));
            LoadProperty(ShippingCostProperty, rdr.GetDecimal("ShippingCost"));
            LoadProperty(MarkupProperty, rdr.GetDecimal("Markup"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(IsBilledProperty, rdr.GetBoolean("IsBilled"));
            LoadProperty(IssueWarrantyIDProperty, rdr.GetNullableInt32("IssueWarrantyID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(TotalReturnToInventoryQtyProperty, rdr.GetDecimal("ReturnToInventory"));
            LoadProperty(TotalReturnToVendorQtyProperty, rdr.GetDecimal("ReturnToVendor"));
            LoadProperty(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
            LoadProperty(PartRequestIDProperty, rdr.GetNullableInt32("PartRequestID"));

            // Must follow the loads of Qty and both Total return quantities, which it reads.
            LoadProperty(NetIssuedQtyProperty, ReadProperty(QtyProperty)
                - (ReadProperty(TotalReturnToInventoryQtyProperty) + ReadProperty(TotalReturnToVendorQtyProperty)));

            // GetIssueWarranty makes a separate data portal call for each fetched issue that has a
            // warranty.
            if (rdr.GetNullableInt32("IssueWarrantyID").HasValue)
                LoadProperty(IssueWarrantyProperty, FASTER.Business.Maintenance.IssueWarranty.GetIssueWarranty(Convert.ToInt32((rdr.GetNullableInt32("IssueWarrantyID")))));

            // ReceiptTransactionID is already set by the constructor at this point; on the
            // GetPartsIssue path it is zero and this step is skipped.
            if (ReadProperty(ReceiptTransactionIDProperty) != 0)
                LoadProperty(TransactionListProperty, FASTER.Business.Inventory.TransactionList.GetPartIssueTransactionList(ReadProperty(PartsIssueIDProperty), ReadProperty(ReceiptTransactionIDProperty)));

            LoadProperty(PartIssueOtherChargeListProperty, PartIssueOtherChargeList.GetPartIssueOtherChargeList(ReadProperty(PartsIssueIDProperty)));
            // The checksum is taken after the child lists are loaded and before PartNumber;
            // CheckConcurrency compares it with one taken at the same point in a fresh Fetch.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));

            using (BypassPropertyChecks)
            {
                PartNumber = rdr.GetString("PartNumber");
            }
        }

        #endregion

        #region Insert

        /// <summary>
        /// Insert business object
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062")]
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The insert procedure runs inside a TransactionScope, so the side effects posted
            // after it share its transaction where their own calls take part.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueInsert"))
            {
                // Saves the warranty child before the issue row is written, passing this object as
                // the parent.
                UpdateChildren();
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartsIssueID", System.Data.DbType.Int32));
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                // Asks the transaction helper for the cost of Qty units of the part, taking
                // PartFillID into account; the result is used both for default pricing and as the
                // baseline for a cost override.
                PartCost cost = TransactionHelper.GetPartCost(ReadProperty(PartsIDProperty),
                    ReadProperty(QtyProperty), ReadProperty(PartFillIDProperty));

                // The computed cost is loaded only when the issue is not outsourced and the caller
                // supplied no cost of their own through either flag.
                if (!ReadProperty(IsOutSourcedProperty) && !ReadProperty(IsCostOverriddenProperty) && !ReadProperty(IsPartCostAsPassedProperty))
                {
                    LoadProperty(UnitCostProperty, cost.UnitCost);
                    LoadProperty(ShippingCostProperty, cost.ShippingCost);
                    LoadProperty(TaxCostProperty, cost.TaxCost);
                }

               // These locals receive the part's current price and stock figures from
               // GetTransactionQty; only onHandQty is used afterwards, to size the price
               // adjustments.
               decimal oldPrice, oldShipping, oldTax, oldStaging, newPrice, newShipping, newTax;
                oldPrice = 0;
                oldShipping = 0;
                oldTax = 0;
                oldStaging = 0;
                newPrice = 0;
                newShipping = 0;
                newTax = 0;
                var reasonID = 0;
                Decimal onHandQty = 0;

                // Cost override: first move the part's price from the computed cost to the passed
                // cost across all onHandQty units so the issue is drawn at the passed price, then
                // store the passed values on the issue.
                if (ReadProperty(IsCostOverriddenProperty))
                {
                    reasonID = TLPartPriceAdjustmentReasonInfo.GetInfo(StringResources.DefaultPriceAdjustmentReason).PartPriceAdjustmentReasonID;

                       FASTER.BusinessInfo.Part.TransactionInfo.GetTransactionQty(PartsID, ref oldPrice, ref oldShipping,
                           ref oldTax, ref oldStaging, ref onHandQty,
                           ref newPrice, ref newShipping, ref newTax);

                       // Per-unit tax and shipping come from dividing the computed totals by Qty,
                       // so a zero Qty throws DivideByZeroException here.
                       BusinessHelper.AdjustPartPrice(new PartPriceAdjustmentCriteria(PartsID, cost.UnitCost,
                           cost.TaxCost / ReadProperty(QtyProperty), cost.ShippingCost / ReadProperty(QtyProperty),
                           ReadProperty(PassedUnitCostProperty), ReadProperty(PassedUnitTaxCostProperty), ReadProperty(PassedUnitShippingCostProperty),
                           onHandQty, reasonID, string.Empty, false));

                       LoadProperty(UnitCostProperty, ReadProperty(PassedUnitCostProperty));
                       // Converts the passed per-unit shipping and tax into totals; for example,
                       // unit shipping 2.00 with Qty 5 stores 10.00.
                       LoadProperty(ShippingCostProperty, ReadProperty(PassedUnitShippingCostProperty) * ReadProperty(QtyProperty));
                       LoadProperty(TaxCostProperty, ReadProperty(PassedUnitTaxCostProperty) * ReadProperty(QtyProperty));
                   
                }
                
                // SetParameters also adds the @p_ModifiedDate output parameter that is read back a
                // few lines below.
                SetParameters(ctx, cmd);
                FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartsIssueNew, this);

                // Output parameters give the new key and the server timestamps; the checksum is
                // then recomputed so a later update passes CheckConcurrency.
                LoadProperty(PartsIssueIDProperty, (int)cmd.Parameters["@p_PartsIssueID"].Value);
                LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));

                // Stock side effects need the new PartsIssueID, so they run only after the insert:
                // an out transaction or a part-fill move, other charges, then asset history.
                if (!ReadProperty(IsOutSourcedProperty))
                {
                    AddPerpetualLayer();
                    InsertPartIssueOtherCharge();
                    CreateHistoryTransaction();
                }
                else
                {
                    FASTER.Business.Part.PartHistory partHistory = null;
                    // Year and month come from the stored UTC value, not from the local-time
                    // getter, so an issue near midnight can land in the neighbouring month.
                    int year = ReadProperty(TransactionDateProperty).Year;
                    int month = ReadProperty(TransactionDateProperty).Month;
                    int partID = ReadProperty(PartsIDProperty);
                    if (FASTER.Business.Part.PartHistory.IsExist(partID, year, month))
                    {
                        partHistory = FASTER.Business.Part.PartHistory.Get(partID, year, month);
                    }
                    else
                    {
                        // A new month record takes this issue's UnitCost; an existing one keeps
                        // its own.
                        partHistory = FASTER.Business.Part.PartHistory.NewPartHistory();
                        partHistory.PartID = partID;
                        partHistory.Year = year;
                        partHistory.Month = month;
                        partHistory.UnitCost = ReadProperty(UnitCostProperty);
                    }
                    // A null Issued count is treated as zero before adding; for example, null plus
                    // Qty 3 saves 3.
                    if (!partHistory.Issued.HasValue)
                        partHistory.Issued = 0;
                    partHistory.Issued = partHistory.Issued + ReadProperty(QtyProperty);
                    partHistory.Save();
                }
                // Part request updates run only for a positive request ID; exactly one of the two
                // request methods runs, depending on IsOutSourced, and then the issue is linked to
                // the request.
                if (ReadProperty(PartRequestIDProperty).HasValue)
                {
                    if (ReadProperty(PartRequestIDProperty).Value > 0)
                    {
                        if (!ReadProperty(IsOutSourcedProperty))
                        {
                            UpdatePartRequestFromTechnician();
                        }

                        if (ReadProperty(IsOutSourcedProperty))
                        {
                            UpdatePartRequestFromTechnicianForOutSourcePart();
                        }

                        UpdatePartRequestIssue();
                    }
                }

                // Runs for every insert, then recalculates the work order's other costs for
                // DocumentID.
                UpdateAssetAcquireCapitalizedCost();

                BusinessHelper.CalculateAndUpdateOtherCost(ReadProperty(DocumentIDProperty), OtherCostCategory.WorkOrder);

                // Reverses the earlier override adjustment for the stock that stays on hand; for
                // example, onHandQty 8 and Qty 5 move the price of the remaining 3 units back to
                // the computed cost.
                if (ReadProperty(IsCostOverriddenProperty))
                {
                    if ((onHandQty - ReadProperty(QtyProperty)) > 0)
                    {
                        BusinessHelper.AdjustPartPrice(new PartPriceAdjustmentCriteria(PartsID,
                            ReadProperty(PassedUnitCostProperty), ReadProperty(PassedUnitTaxCostProperty) , ReadProperty(PassedUnitShippingCostProperty),
                            cost.UnitCost, cost.TaxCost / ReadProperty(QtyProperty), cost.ShippingCost / ReadProperty(QtyProperty),
                            onHandQty - ReadProperty(QtyProperty), reasonID, string.Empty, false));
                    }
                    else
                    {
                        // When the issue uses up all stock, nothing remains to reprice, so one
                        // unit is counted in, the price of that one unit is moved back, and the
                        // unit is counted out again. When onHandQty is below Qty, nothing is
                        // reversed.
                        if (onHandQty.Equals(ReadProperty(QtyProperty)))
                        {
                            PerformQuantityAdjustment(1, 1);
                            BusinessHelper.AdjustPartPrice(new PartPriceAdjustmentCriteria(PartsID,
                           ReadProperty(PassedUnitCostProperty), ReadProperty(PassedUnitTaxCostProperty), ReadProperty(PassedUnitShippingCostProperty),
                           cost.UnitCost, cost.TaxCost / ReadProperty(QtyProperty), cost.ShippingCost / ReadProperty(QtyProperty),
                           1, reasonID, string.Empty, false));
                            PerformQuantityAdjustment(0, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves a part count adjustment with the default adjustment reason and cycle number 0;
        /// DataPortal_Insert calls it with (1, 1) and then (0, -1) around a one-unit price
        /// adjustment.
        /// </summary>
        private void PerformQuantityAdjustment(int count, int variance)
        {
            var reasonID = TLAdjustmentReasonInfo.GetInfo(StringResources.DefaultAdjustmentReason).AdjustmentReasonID;
            FASTER.Business.Part.PartVariance newQuantityAdjustment;

            newQuantityAdjustment = FASTER.Business.Part.PartVariance.NewPartVariance();
            newQuantityAdjustment.PartID = PartsID;
            newQuantityAdjustment.Count = count;
            newQuantityAdjustment.AdjustmentReasonID = reasonID;
            newQuantityAdjustment.AdditionalComment = string.Empty;
            newQuantityAdjustment.Variance = variance;
            newQuantityAdjustment.CycleNumber = 0;

            newQuantityAdjustment.Save();
        }

        /// <summary>
        /// Links the saved issue to its part request; reading .Value needs PartRequestID to be set,
        /// which DataPortal_Insert checks first. A zero PartFillID is left off the link.
        /// </summary>
        private void UpdatePartRequestIssue()
        {
            PartRequestIssue newPartRequestIssue;
            newPartRequestIssue = PartRequestIssue.NewPartRequestIssue();

            newPartRequestIssue.PartRequestID = ReadProperty(PartRequestIDProperty).Value;
            newPartRequestIssue.PartsIssueID = ReadProperty(PartsIssueIDProperty);

            if (ReadProperty(PartFillIDProperty) != 0)
            {
                newPartRequestIssue.PartFillID = ReadProperty(PartFillIDProperty);
            }

            newPartRequestIssue.Save();
        }
        /// <summary>
        /// Update children
        /// </summary>

        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void UpdateChildren()
        {
            Logger.Info("WorkOrder UpdateChildren");
            // Passes this issue as the parent so the warranty child can be saved against it.
            Csla.DataPortal.UpdateChild(ReadProperty(IssueWarrantyProperty), this);
        }

        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void UpdateTransaction()
        {
            Logger.Info("UpdateChildren");
            // Saves TransactionList, which is loaded only when ReceiptTransactionID is nonzero.
            Csla.DataPortal.UpdateChild(ReadProperty(TransactionListProperty));
        }

        private void InsertPartIssueOtherCharge()
        {
            // Replaces the other-charge list with one the helper builds for the part and the new
            // issue ID, then saves it as a child of this issue.
            LoadProperty(PartIssueOtherChargeListProperty, FASTER.Business.Inventory.TransactionHelper.CreatePartIssueOtherChargeList(ReadProperty(PartsIDProperty), ReadProperty(PartsIssueIDProperty), AdjustmentDocumentType.WorkOrderWithIssueTransactionType));
            Csla.DataPortal.UpdateChild(ReadProperty(PartIssueOtherChargeListProperty), this);
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Sets the modifying user before the parameters are built, so the value written is the
            // current user on every insert and update.
            LoadProperty(ModifiedUserIDProperty, FASTER.Application.Common.Function.GetCurrentUserID());

            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartsIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", ReadProperty(RepairIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", ReadProperty(QtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", ReadProperty(TechnicianIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", ReadProperty(TransactionDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty(TaxCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingCost", ReadProperty(ShippingCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitCost", ReadProperty(UnitCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Markup", ReadProperty(MarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBilled", ReadProperty(IsBilledProperty)));
            // The cost-override flag is sent only on insert; the update procedure receives no such
            // parameter.
            if (IsNew)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsCostOverridden", ReadProperty(IsCostOverriddenProperty)));
            }
            cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", ReadProperty(IssueWarrantyIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            // A return coming back from a vendor writes only the stored inventory total; otherwise
            // the current return is added, so a total of 2 with a current return of 1 writes 3.
            if (ReadProperty(IsReturnedToInventoryFromVendorReturnProperty))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnToInventory", ReadProperty(TotalReturnToInventoryQtyProperty)));
            }
            else
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnToInventory", ReadProperty(TotalReturnToInventoryQtyProperty) + ReadProperty(CurrentReturnToInventoryQtyProperty)));               
            }
            // The vendor total always includes the current return, for example 1 stored plus 2
            // current writes 3.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnToVendor", ReadProperty(TotalReturnToVendorQtyProperty) + ReadProperty(CurrentReturnToVendorQtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

        }

        #endregion

        #region Update

        /// <summary>
        /// Update method updates the database with latest values
        /// </summary>

        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Update()
        {
            Logger.Info("PartsIssue DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Throws if the row is gone or its checksum differs, before any stock is touched.
                CheckConcurrency(ReadProperty(PartsIssueIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueUpdate"))
                {
                    if (!ReadProperty(IsOutSourcedProperty))
                    {

                        // Stock transactions are updated before the issue row, and two cases end
                        // the save here without running the update procedure.
                        UpdateTransaction();

                        if (ReadProperty(IsChangeWaitingToBeShippedToShippedProperty))
                        {
                            // A change from waiting-to-be-shipped to shipped only adjusts the
                            // return bin and leaves the row and checksum unchanged.
                            UpdateReturnPartIssueQty();
                            return;
                        }
                        else
                        {
                            // Applies the Current return quantities to the stock transactions and
                            // recomputes the issue costs from what remains.
                            UpdateIssueQty();

                            if (ReadProperty(IsChangedToShippedProperty))
                                return;
                        }
                    }

                    // Outsourced issues reach this point directly, with no stock transaction work.
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", ReadProperty(PartsIssueIDProperty)));
                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartsIssueUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));

                    if (!ReadProperty(IsOutSourcedProperty))
                    {
                        // Other charges are rebuilt for a partial return or cleared for a full
                        // one, except when stock is coming back from a vendor return.
                        if (!IsReturnedToInventoryFromVendorReturn)
                            EditPartIssueOtherCharge();

                        if (!ReadProperty(IsBeingMergedProperty))
                        {
                            if (!ReadProperty(IsReturnedToInventoryFromVendorReturnProperty) && !ReadProperty(IsChangedToShippedProperty))
                            {
                                if (ReadProperty(IssueWarrantyProperty) != null && ReadProperty(IssueWarrantyIDProperty) != null)
                                {
                                    // Full-return test: Qty equal to both totals plus both current
                                    // returns. For example, Qty 10, totals 3 and 2, current 4 and
                                    // 1 sum to 10, so the warranty and its date and meter cycles
                                    // are marked for deletion.
                                    if (ReadProperty(QtyProperty) == (ReadProperty(TotalReturnToInventoryQtyProperty) + ReadProperty(CurrentReturnToInventoryQtyProperty)
                                        + ReadProperty(TotalReturnToVendorQtyProperty) + ReadProperty(CurrentReturnToVendorQtyProperty)))
                                    {
                                        ReadProperty(IssueWarrantyProperty).Delete();

                                        if (ReadProperty(IssueWarrantyProperty).WarrantyDateCycle != null)
                                            ReadProperty(IssueWarrantyProperty).WarrantyDateCycle.Delete();

                                        if (ReadProperty(IssueWarrantyProperty).WarrantyMeterCycle != null)
                                            ReadProperty(IssueWarrantyProperty).WarrantyMeterCycle.Delete();
                                    }
                                    else
                                    {
                                        // On a partial return the warranty's InQty drops by this
                                        // save's returns, for example 6 minus (1 + 1) gives 4.
                                        ReadProperty(IssueWarrantyProperty).InQty = ReadProperty(IssueWarrantyProperty).InQty - (ReadProperty(CurrentReturnToInventoryQtyProperty) + ReadProperty(CurrentReturnToVendorQtyProperty));
                                    }
                                }

                                // A fully returned issue with a receipt transaction returns here,
                                // so the history, warranty save, date update, part request and
                                // asset cost steps below are skipped.
                                if (ReadProperty(ReceiptTransactionIDProperty) != 0)
                                {
                                    if (ReadProperty(QtyProperty).Equals(ReadProperty(TotalReturnToInventoryQtyProperty) + ReadProperty(CurrentReturnToInventoryQtyProperty)
                                        + ReadProperty(TotalReturnToVendorQtyProperty) + ReadProperty(CurrentReturnToVendorQtyProperty)))
                                        return;
                                }

                                // Asset history is re-posted with the new cost while some quantity
                                // remains issued, and deleted once all of it is returned.
                                if (!ReadProperty(QtyProperty).Equals(ReadProperty(TotalReturnToInventoryQtyProperty) + ReadProperty(CurrentReturnToInventoryQtyProperty)
                                    + ReadProperty(TotalReturnToVendorQtyProperty) + ReadProperty(CurrentReturnToVendorQtyProperty)))
                                {
                                    EditHistoryTransaction();
                                }
                                else
                                {
                                    DeleteHistoryTransaction();
                                }
                            }

                            // Saves the warranty child, including any deletion or InQty change
                            // made above.
                            UpdateChildren();
                        }
                    }
                    else
                    {
                        FASTER.Business.Part.PartHistory partHistory = null;
                        // The outsourced return is booked in the month of ShippedDate, which must
                        // have a value; nothing is recorded when that month has no part history
                        // record.
                        int year = ReadProperty(ShippedDateProperty).Value.Year;
                        int month = ReadProperty(ShippedDateProperty).Value.Month;
                        int partID = ReadProperty(PartsIDProperty);
                        if (FASTER.Business.Part.PartHistory.IsExist(partID, year, month))
                        {
                            partHistory = FASTER.Business.Part.PartHistory.Get(partID, year, month);
                            if (!partHistory.IssuedReturn.HasValue)
                                partHistory.IssuedReturn = 0;
                            partHistory.IssuedReturn = partHistory.IssuedReturn + ReadProperty(CurrentReturnToVendorQtyProperty);
                            partHistory.Save();
                        }
                    }

                    // Moves the issue's inventory transactions to the new date when the stored
                    // TransactionDate differs from the value Fetch read.
                    if (!ReadProperty(IsOutSourcedProperty)
                        && !ReadProperty(IsBeingMergedProperty) 
                        && ReadProperty(OriginalTransactionDateProperty) != ReadProperty(TransactionDateProperty))
                    {
                        FASTER.Business.Inventory.TransactionHelper.UpdateTransactionDate(ReadProperty(PartsIDProperty), InventoryTransactionType.IssueTransaction, ReadProperty(PartsIssueIDProperty), ReadProperty(TransactionDateProperty));
                    }

                    // Part request and part fill quantities are reduced by this save's returns,
                    // except for outsourced issues and vendor-return-to-inventory saves.
                    if (ReadProperty(PartRequestIDProperty).HasValue)
                    {
                        if (!ReadProperty(IsOutSourcedProperty) && !IsReturnedToInventoryFromVendorReturn)
                            UpdatePartRequestForReturn();
                    }

                    // The part fill is looked up from the request link stored at insert time, not
                    // from PartFillID.
                    var partFillID = PartRequestIssue.PartFillIDGet(ReadProperty(PartsIssueIDProperty));

                    if (partFillID != 0)
                    {
                        if (!ReadProperty(IsOutSourcedProperty) && !IsReturnedToInventoryFromVendorReturn)
                            UpdatePartFillForReturn(partFillID);
                    }

                    UpdateAssetAcquireCapitalizedCost();

                    BusinessHelper.CalculateAndUpdateOtherCost(ReadProperty(DocumentIDProperty), OtherCostCategory.WorkOrder);
                }
            }
        }

        private void Child_Insert()
        {
            // Child saves reuse the root data access code, so a child insert follows the same
            // pricing and posting steps.
            DataPortal_Insert();
        }


        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void Child_Update()
        {
            DataPortal_Update();
        }

        #endregion

        #region Delete

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062")]

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PartsIssue DataPortal_DeleteSelf");
            // Deletes by the object's own key through the private criteria method.
            DataPortal_Delete(ReadProperty(PartsIssueIDProperty));
        }

        /// <summary>
        /// Delete self from the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // The concurrency check runs before the delete procedure, so a changed or missing
                // row stops the delete.
                CheckConcurrency(criteria);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartsIssueDelete, this);

                    // After the row is deleted, pending Current return quantities are still
                    // applied to the stock transactions, then the warranty is saved and the asset
                    // history entry removed.
                    UpdateIssueQty();

                    UpdateChildren();
                    DeleteHistoryTransaction();
                }
            }
        }

        #endregion
        #endregion //Data Access

        /// <summary>
        /// Re-reads the row into a fresh object through the same constructor path, so
        /// TransactionList is loaded only when this object has a ReceiptTransactionID, and the two
        /// checksums are comparable.
        /// </summary>
        private void CheckConcurrency(int partsIssueID)
        {
            PartsIssue partsIssueObject = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartsIssueID", partsIssueID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            if (ReadProperty(ReceiptTransactionIDProperty) == 0)
                                partsIssueObject = new PartsIssue(rdr);
                            else
                                partsIssueObject = new PartsIssue(rdr, ReadProperty(ReceiptTransactionIDProperty));
                        }
                    }
                }
            }

            // No row means the issue was deleted elsewhere; a different checksum means it was
            // changed since it was loaded.
            if (object.Equals(partsIssueObject, null))
                throw new Csla.DataPortalException(string.Format(StringResources.EntityNotExist, "PartsIssue"), this);

            if (ReadProperty(Crc32Property).Equals(partsIssueObject.Crc32).Equals(false))
                throw new Csla.DataPortalException(string.Format(StringResources.ConcurrencyException, "PartsIssue"), this);
        }

        private void AddPerpetualLayer()
        {
            // Without a part fill a new out transaction is posted for Qty; with one, the fill's
            // transaction is moved from the part-fill posting to a work-order issue posting.
            if (ReadProperty(PartFillIDProperty) == 0)
            {
                FASTER.Business.Inventory.TransactionHelper.CreateInventoryOutTransaction(InventoryTransactionType.IssueTransaction,
                    ReadProperty(PartsIDProperty), ReadProperty(PartsIssueIDProperty), ReadProperty(QtyProperty), ReadProperty(TransactionDateProperty));
            }
            else
            {
                FASTER.Business.Inventory.TransactionHelper.UpdateTransactionQty(ReadProperty(PartFillIDProperty), ReadProperty(PartsIssueIDProperty), ReadProperty(PartsIDProperty),
                    ReadProperty(QtyProperty), InventoryTransactionType.PartFillTransaction, InventoryTransactionType.IssueTransaction,
                    InventoryTransactionStatus.PostedToPartsFill, InventoryTransactionStatus.PostedToWo,
                    ReadProperty(TransactionDateProperty));
            }
        }

        private void EditPartIssueOtherCharge()
        {
            // Partial return: build a fresh charge list from the helper and merge it into the
            // existing list. Full return: clear all charges. Both save the existing list.
            if (ReadProperty(QtyProperty) != (ReadProperty(TotalReturnToInventoryQtyProperty) + ReadProperty(CurrentReturnToInventoryQtyProperty) + ReadProperty(TotalReturnToVendorQtyProperty) + ReadProperty(CurrentReturnToVendorQtyProperty)))
            {
                PartIssueOtherChargeList newPartIssueOtherChargeList = FASTER.Business.Inventory.TransactionHelper.CreatePartIssueOtherChargeList(ReadProperty(PartsIDProperty), ReadProperty(PartsIssueIDProperty), AdjustmentDocumentType.WorkOrderWithIssueTransactionType);
                FASTER.Business.Inventory.TransactionHelper.UpdateExistingPartsIssueOtherCharge(PartIssueOtherChargeList, newPartIssueOtherChargeList);
                PartIssueOtherChargeList.Save();
            }

            else
            {
                PartIssueOtherChargeList.Clear();
                PartIssueOtherChargeList.Save();
            }
        }

        /// <summary>
        /// Returns true as soon as one charge is a core deposit, and false for an empty list.
        /// </summary>
        public bool IsCoreDeposit()
        {
            foreach (PartIssueOtherCharge partIssueOtherCharge in PartIssueOtherChargeList)
            {
                if (partIssueOtherCharge.IsCoreDeposit)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Recomputes costs from the quantity still left on the issue's transactions. For example,
        /// layers (Qty 4, left 2, unit 10, shipping 8) and (Qty 5, left 3, unit 20, shipping 10)
        /// give UnitCost (20 + 60) / 5 = 16 and ShippingCost 4 + 6 = 10. Each transaction needs a
        /// nonzero Qty for the division.
        /// </summary>
        private void UpdateIssueCost()
        {
            decimal total = 0;
            decimal unitCost = 0;
            decimal unitShipping = 0;
            decimal unitTaxCost = 0;

            foreach (FASTER.BusinessInfo.Part.TransactionInfo t in FASTER.BusinessInfo.Part.TransactionInfoList.GetInfoList(ReadProperty(PartsIDProperty), ReadProperty(PartsIssueIDProperty), (int)InventoryTransactionType.IssueTransaction))
            {
                total = total + t.QtyLeft;
                unitCost = unitCost + (t.UnitCost * t.QtyLeft);
                unitShipping = unitShipping + ((t.Shipping / t.Qty) * t.QtyLeft);
                unitTaxCost = unitTaxCost + ((t.TaxCost / t.Qty) * t.QtyLeft);
            }

            // When nothing is left, all three costs become zero; the else branch goes through the
            // public setters inside BypassPropertyChecks.
            if (total != 0)
            {
                LoadProperty(UnitCostProperty, (unitCost / total));
                LoadProperty(ShippingCostProperty, unitShipping);
                LoadProperty(TaxCostProperty, unitTaxCost);
            }
            else
            {
                using (BypassPropertyChecks)
                {
                    UnitCost = 0.00M;
                    ShippingCost = 0.00M;
                    TaxCost = 0.00M;
                }
            }
        }

        /// <summary>
        /// Branches are checked in order, so an inventory return takes priority over a shipped
        /// flag, which takes priority over a vendor return; each branch ends with UpdateIssueCost,
        /// and nothing happens when none applies.
        /// </summary>
        private void UpdateIssueQty()
        {
            if (ReadProperty(CurrentReturnToInventoryQtyProperty) > 0)
            {
                // Stock coming back from a vendor return only updates the return bin and skips the
                // core update.
                if (ReadProperty(IsReturnedToInventoryFromVendorReturnProperty))
                {
                    FASTER.Business.Inventory.TransactionHelper.UpdateReturnBinTransactionQty(ReadProperty(ReturnIDProperty), ReadProperty(PartsIDProperty), 
                        ReadProperty(CurrentReturnToInventoryQtyProperty), InventoryTransactionType.ReturnFromVendorToInventory, InventoryTransactionStatus.PartReturned, 
                        ReadProperty(ReturnedDateProperty));
                }
                else
                {
                    // A ReturnID above zero selects the overload that carries it; otherwise the
                    // return is posted without one.
                    if (ReadProperty(ReturnIDProperty) > 0)
                    {
                        FASTER.Business.Inventory.TransactionHelper.UpdateOutTransactionQty(ReadProperty(PartsIssueIDProperty), ReadProperty(PartsIDProperty), ReadProperty(CurrentReturnToInventoryQtyProperty), InventoryTransactionType.IssueTransaction, InventoryTransactionType.ReturnFromInventory, 
                                InventoryTransactionStatus.PartReturned, ReadProperty(ReturnedDateProperty), ReadProperty(ReturnIDProperty));
                    }
                    else
                    {
                        FASTER.Business.Inventory.TransactionHelper.UpdateOutTransactionQty(ReadProperty(PartsIssueIDProperty), ReadProperty(PartsIDProperty), ReadProperty(CurrentReturnToInventoryQtyProperty), InventoryTransactionType.IssueTransaction, InventoryTransactionType.ReturnFromInventory, 
                            InventoryTransactionStatus.PartReturned, ReadProperty(ReturnedDateProperty));
                    }

                    UpdateReturnCoreQty();
                }

                UpdateIssueCost();
            }
            else if (ReadProperty(IsShippedProperty))
            {
                // For a change to shipped, only the return bin is updated, using ShippedDate; the
                // issue transactions and return cores are left alone.
                if (ReadProperty(IsChangedToShippedProperty))
                {
                    FASTER.Business.Inventory.TransactionHelper.UpdateReturnBinTransactionQty(ReadProperty(ReturnIDProperty), ReadProperty(PartsIDProperty), 
                        ReadProperty(CurrentReturnToVendorQtyProperty), InventoryTransactionType.ReturnToVendor, InventoryTransactionStatus.Shipped, 
                        Convert.ToDateTime(ReadProperty(ShippedDateProperty)));
                }
                else
                {
                    if (ReadProperty(ReturnIDProperty) > 0)
                    {
                         FASTER.Business.Inventory.TransactionHelper.UpdateOutTransactionQty(ReadProperty(PartsIssueIDProperty), ReadProperty(PartsIDProperty), ReadProperty(CurrentReturnToVendorQtyProperty), InventoryTransactionType.IssueTransaction, InventoryTransactionType.ReturnFromVendor,
                                InventoryTransactionStatus.PendingOnVendor, ReadProperty(ReturnedDateProperty), ReadProperty(ReturnIDProperty));
                    }
                    else
                    {
                        FASTER.Business.Inventory.TransactionHelper.UpdateOutTransactionQty(ReadProperty(PartsIssueIDProperty), ReadProperty(PartsIDProperty), ReadProperty(CurrentReturnToVendorQtyProperty), InventoryTransactionType.IssueTransaction, InventoryTransactionType.ReturnFromVendor, 
                            InventoryTransactionStatus.PendingOnVendor, ReadProperty(ReturnedDateProperty));
                    }
                    
                    // A direct shipped return first posts the pending vendor return from the issue
                    // and then marks the return bin shipped, so both postings carry the same
                    // quantity.
                    FASTER.Business.Inventory.TransactionHelper.UpdateReturnBinTransactionQty(ReadProperty(ReturnIDProperty), ReadProperty(PartsIDProperty), 
                        ReadProperty(CurrentReturnToVendorQtyProperty), InventoryTransactionType.ReturnToVendor, InventoryTransactionStatus.Shipped, 
                        Convert.ToDateTime(ReadProperty(ShippedDateProperty)));

                    UpdateReturnCoreQty();
                }

                UpdateIssueCost();
            }
            else if (ReadProperty(CurrentReturnToVendorQtyProperty) > 0)
            {
                if (ReadProperty(ReturnIDProperty) > 0)
                {
                     FASTER.Business.Inventory.TransactionHelper.UpdateOutTransactionQty(ReadProperty(PartsIssueIDProperty), ReadProperty(PartsIDProperty), ReadProperty(CurrentReturnToVendorQtyProperty), InventoryTransactionType.IssueTransaction, InventoryTransactionType.ReturnFromVendor,
                                InventoryTransactionStatus.PendingOnVendor, ReadProperty(ReturnedDateProperty), ReadProperty(ReturnIDProperty));
                }
                else
                {
                    FASTER.Business.Inventory.TransactionHelper.UpdateOutTransactionQty(ReadProperty(PartsIssueIDProperty), ReadProperty(PartsIDProperty), ReadProperty(CurrentReturnToVendorQtyProperty), InventoryTransactionType.IssueTransaction, InventoryTransactionType.ReturnFromVendor,
                        InventoryTransactionStatus.PendingOnVendor, ReadProperty(ReturnedDateProperty));
                }

                UpdateReturnCoreQty();
                UpdateIssueCost();
            }
        }

        /// <summary>
        /// Called from DataPortal_Update for the waiting-to-be-shipped-to-shipped change; it acts
        /// only when there is a current vendor return and a ReturnID above zero.
        /// </summary>
        public void UpdateReturnPartIssueQty()
        {
            if (ReadProperty(CurrentReturnToVendorQtyProperty) > 0)
            {
                if (ReadProperty(ReturnIDProperty) > 0)
                    FASTER.Business.Inventory.TransactionHelper.UpdateReturnBinTransactionQty(ReadProperty(ReturnIDProperty), ReadProperty(PartsIDProperty),
                        ReadProperty(CurrentReturnToVendorQtyProperty), 0, InventoryTransactionType.ReturnToVendor);
            }
        }

        /// <summary>
        /// Adds Qty to the request's issued quantity, fills in the part and storeroom if the
        /// request has none, and sets the status; for example, requested 10 with 6 issued plus 3
        /// gives 9, so PartiallyFilled.
        /// </summary>
        private void UpdatePartRequestFromTechnician()
        {
            PartRequest partRequest;

            partRequest = PartRequest.GetPartRequest(ReadProperty(PartRequestIDProperty).Value);
            partRequest.IssuedQty = partRequest.IssuedQty + ReadProperty(QtyProperty);

            if (partRequest.PartID == null)
            {
                FASTER.BusinessInfo.Part.PartIdentificationInfo partInfo;

                partInfo = FASTER.BusinessInfo.Part.PartIdentificationInfo.GetInfo(PartsID);
                partRequest.PartID = PartsID;
                partRequest.Storeroom = partInfo.Storeroom;
            }

            if (partRequest.IssuedQty >= partRequest.RequestedQty)
            {
                partRequest.RequestPartStatusID = (int)RequestPartStatus.Filled;
            }
            else if (partRequest.IssuedQty < partRequest.RequestedQty)
            {
                partRequest.RequestPartStatusID = (int)RequestPartStatus.PartiallyFilled;
            }

            partRequest.Save();

            // With a part fill, a fill that still has a positive FillQty gets Qty added to its
            // issued amount; while the request is still short, Qty is also taken off FillQty and
            // the fill is marked Filled.
            if (ReadProperty(PartFillIDProperty) > 0)
            {
                PartFill partFill;
                if (FASTER.BusinessInfo.Parts.PartFillInfo.IsPartFillExist(ReadProperty(PartRequestIDProperty).Value, ReadProperty(PartsIDProperty)))
                {
                    partFill = PartFill.Get(ReadProperty(PartRequestIDProperty).Value, ReadProperty(PartsIDProperty));

                    if (partFill.FillQty > 0)
                    {
                        partFill.IssuedQty += ReadProperty(QtyProperty);

                        if (partRequest.IssuedQty < partRequest.RequestedQty)
                        {
                            partFill.FillQty -= ReadProperty(QtyProperty);
                            partFill.FillPartStatusID = (int)RequestPartStatus.Filled;
                        }
                        

                        partFill.Save();
                    }
                }
            }
        }

        /// <summary>
        /// The status is chosen before IssuedQty is reduced, so it reads NetIssuedQty as loaded.
        /// Order: returns against a positive net issue give PartiallyFilled; otherwise a fill equal
        /// to the requested quantity gives ChangedToWaitingToBeShipped, any other positive fill
        /// gives ChangedToPartiallyWaitingToBeShipped, and anything else gives NoStatus.
        /// </summary>
        private void UpdatePartRequestForReturn()
        {
            using (BypassPropertyChecks)
            {
                PartRequest partRequest = PartRequest.GetPartRequest(PartRequestID.Value);
                decimal returnQty = CurrentReturnToInventoryQty + CurrentReturnToVendorQty;
                PartFill partFill = null;

                // The fill is looked up only when the request has a part.
                if(partRequest.PartID.HasValue && FASTER.BusinessInfo.Parts.PartFillInfo.IsPartFillExist(partRequest.PartRequestID, Convert.ToInt32(partRequest.PartID)))
                    partFill = PartFill.Get(partRequest.PartRequestID, Convert.ToInt32(partRequest.PartID));

                if (partRequest.NetIssuedQty > 0 && returnQty > 0)
                {
                    partRequest.RequestPartStatusID = (int)RequestPartStatus.PartiallyFilled;
                }
                else if (partFill != null && partFill.FillQty > 0 && partFill.FillQty == partRequest.RequestedQty)
                {
                    partRequest.RequestPartStatusID = (int)RequestPartStatus.ChangedToWaitingToBeShipped;
                }
                else if (partFill != null && partFill.FillQty > 0)
                {
                    partRequest.RequestPartStatusID = (int)RequestPartStatus.ChangedToPartiallyWaitingToBeShipped;
                }
                else
                {
                    partRequest.RequestPartStatusID = (int)RequestPartStatus.NoStatus;
                }
                partRequest.IssuedQty = partRequest.IssuedQty - returnQty;

                partRequest.Save();
            }
        }

        private void UpdatePartFillForReturn(int partFillID)
        {
            using (BypassPropertyChecks)
            {
                PartFill partFill = PartFill.Get(partFillID);

                // Takes both current return quantities off the fill's issued amount; for example,
                // 5 issued minus (2 + 1) leaves 2.
                partFill.IssuedQty = partFill.IssuedQty - (CurrentReturnToInventoryQty + CurrentReturnToVendorQty);
                partFill.Save();
            }
                
        }

        private void UpdatePartRequestFromTechnicianForOutSourcePart()
        {
            PartRequest partRequest;

            partRequest = PartRequest.GetPartRequest(ReadProperty(PartRequestIDProperty).Value);
            // IssuedQty is set from NetIssuedQty plus Qty rather than added to the stored
            // IssuedQty. Equal to the requested quantity saves Filled; below it saves
            // PartiallyFilled; above it leaves the request unsaved.
            partRequest.IssuedQty = partRequest.NetIssuedQty + ReadProperty(QtyProperty);

            if (partRequest.IssuedQty == partRequest.RequestedQty)
            {
                partRequest.RequestPartStatusID = (int)RequestPartStatus.Filled;
                partRequest.Save();
            }
            else if (partRequest.IssuedQty < partRequest.RequestedQty)
            {
                decimal issueQty;

                issueQty = ReadProperty(QtyProperty);
                partRequest.RequestPartStatusID = (int)RequestPartStatus.PartiallyFilled;
                partRequest.Save();

                if (FASTER.BusinessInfo.Parts.PartFillInfo.IsPartFillExist(ReadProperty(PartRequestIDProperty).Value, ReadProperty(PartsIDProperty)))
                {
                    PartFill partFill = PartFill.Get(ReadProperty(PartRequestIDProperty).Value, ReadProperty(PartsIDProperty));
                    if (partFill.FillQty != partFill.IssuedQty)
                    {
                        // The fill's issued amount is capped at FillQty; for example, FillQty 5,
                        // issued 3 and Qty 4 gives 7, so IssuedQty becomes 5. Both branches mark
                        // the fill Filled.
                        if (partFill.IssuedQty + issueQty >= partFill.FillQty)
                        {
                            partFill.IssuedQty = partFill.FillQty;
                            partFill.FillPartStatusID = (int)RequestPartStatus.Filled;
                            partFill.Save();
                        }
                        else if (partFill.IssuedQty + issueQty < partFill.FillQty)
                        {
                            partFill.IssuedQty = partFill.IssuedQty + issueQty;
                            partFill.FillPartStatusID = (int)RequestPartStatus.Filled;
                            partFill.Save();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when return cores exist for this issue. A full return clears every core; a
        /// partial return syncs each core to its matching core-deposit charge.
        /// </summary>
        private void UpdateReturnCoreQty()
        {
            if (FASTER.Business.Part.ReturnCore.IsExist(ReadProperty(PartsIssueIDProperty), true))
            {
                FASTER.Business.Part.ReturnCoreList returnCoreList;

                returnCoreList = FASTER.Business.Part.ReturnCoreList.GetPartIssueReturnCoreList(ReadProperty(PartsIssueIDProperty), true);
                if (returnCoreList != null && returnCoreList.Count > 0)
                {
                    if (ReadProperty(QtyProperty).Equals(ReadProperty(TotalReturnToInventoryQtyProperty) + ReadProperty(CurrentReturnToInventoryQtyProperty) + ReadProperty(TotalReturnToVendorQtyProperty) + ReadProperty(CurrentReturnToVendorQtyProperty)))
                    {
                        returnCoreList.Clear();
                    }
                    else
                    {
                        //If a transaction has been partially deleted, then get the updated core list and remove the deleted deposits to sync the screen
                        PartIssueOtherChargeList newPartIssueOtherChargeList = FASTER.Business.Inventory.TransactionHelper.CreatePartIssueOtherChargeList(ReadProperty(PartsIDProperty), ReadProperty(PartsIssueIDProperty), AdjustmentDocumentType.WorkOrderWithIssueTransactionType);
                        FASTER.Business.Inventory.TransactionHelper.UpdateExistingPartsIssueOtherCharge(PartIssueOtherChargeList, newPartIssueOtherChargeList);

                        if (PartIssueOtherChargeList != null)
                        {
                            var partIssueDeposits = PartIssueOtherChargeList.Where(otherCharge => otherCharge.IsCoreDeposit);

                            // Loops over a copy of the list, so removing cores inside the loop is
                            // allowed; a core with no matching deposit is removed only if it has
                            // no CreditID.
                            foreach (var core in returnCoreList.ToList())
                            {
                                PartIssueOtherCharge correspondingCharge = partIssueDeposits.FirstOrDefault(x => x.PartIssueOtherChargeID == core.PartIssueOtherChargeID.Value);
                                if (correspondingCharge != null)
                                {
                                    core.UnitPrice = correspondingCharge.UnitCost;
                                    core.TaxCost = correspondingCharge.TaxCost;
                                    core.ReturnQuantity = correspondingCharge.Qty;
                                }
                                    
                                if(correspondingCharge == null)
                                {
                                    if(!core.CreditID.HasValue)
                                        returnCoreList.Remove(core);
                                }
                            }
                        }
                    }
                    // Saves the list whether it was cleared or synced.
                    returnCoreList.Save();
                }
            }
        }

        /// <summary>
        /// Reloads the saved issue to get its stored Markup, then reads the repair and the computed
        /// part cost; exceptions from those two calls go to the exception handler, and history is
        /// written only when the repair has an asset.
        /// </summary>
        private void CreateHistoryTransaction()
        {
            Repair repair = null;
            decimal cost = 0.00M;
            PartsIssue currentPartsIssue = GetPartsIssue(PartsIssueID);

            try
            {
                repair = GetRepair();
                cost = FASTER.BusinessInfo.Helper.BussinessInfoHelper.CalculatePartIssueCost(PartsIssueID);
            }
            catch (System.Security.SecurityException ex)
            {
                new FASTER.Application.Common.ExceptionHandler().HandleException(ex);
            }
            catch (Csla.DataPortalException ex)
            {
                new FASTER.Application.Common.ExceptionHandler().HandleException(ex);
            }
            catch (Exception ex)
            {
                new FASTER.Application.Common.ExceptionHandler().HandleException(ex, ExceptionResources.RepairGet, RepairID.ToString());
            }

            if (repair.AssetID.HasValue)
                FASTER.Business.Asset.AssetHistory.CreateWorkOrderHistory(repair.AssetID.Value, ReadProperty(TransactionDateProperty), repair.RepairReasonID,
                cost, AssetHistoryCostType.Part, ReadProperty(PartsIssueIDProperty), false, currentPartsIssue.Markup, true);
        }

        /// <summary>
        /// Same steps as CreateHistoryTransaction; the only difference in the
        /// CreateWorkOrderHistory call is true instead of false as its seventh argument.
        /// </summary>
        private void EditHistoryTransaction()
        {
            Repair repair = null;
            decimal cost = 0.00M;

            PartsIssue currentPartsIssue = GetPartsIssue(PartsIssueID);

            try
            {
                repair = GetRepair();
                cost = FASTER.BusinessInfo.Helper.BussinessInfoHelper.CalculatePartIssueCost(PartsIssueID);
            }
            catch (System.Security.SecurityException ex)
            {
                new FASTER.Application.Common.ExceptionHandler().HandleException(ex);
            }
            catch (Csla.DataPortalException ex)
            {
                new FASTER.Application.Common.ExceptionHandler().HandleException(ex);
            }
            catch (Exception ex)
            {
                new FASTER.Application.Common.ExceptionHandler().HandleException(ex, ExceptionResources.RepairGet, RepairID.ToString());
            }

            if (repair.AssetID.HasValue)
                FASTER.Business.Asset.AssetHistory.CreateWorkOrderHistory(repair.AssetID.Value, ReadProperty(TransactionDateProperty), repair.RepairReasonID,
                cost, AssetHistoryCostType.Part, ReadProperty(PartsIssueIDProperty), true, currentPartsIssue.Markup, true);
        }

        /// <summary>
        /// Removes the part-cost history entry for this issue; DataPortal_Update calls it once
        /// everything is returned, and DataPortal_Delete always calls it.
        /// </summary>
        private void DeleteHistoryTransaction()
        {
            FASTER.Business.Asset.AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.Part, ReadProperty(PartsIssueIDProperty), true);
        }

        private Repair GetRepair()
        {
            return Repair.GetRepair(ReadProperty(RepairIDProperty));
        }

        /// <summary>
        /// Refreshes the capitalized acquisition cost for the repair after each insert and update.
        /// </summary>
        private void UpdateAssetAcquireCapitalizedCost()
        {
            using(BypassPropertyChecks)
            {
                FASTER.Business.Asset.AssetAcquire.AssetAcquireCapitalizedCostUpdate(RepairID, false); 
            }
        }

        #endregion //Business Methods
    }
    #endregion //PartsIssue
}
