/*
 * Validates and saves one imported row that issues a part against a direct-charge document,
 * optionally followed by a return of part of that quantity. Each row is a CSLA business object
 * whose code columns are checked by rules registered under one named rule set, and several of
 * those rules are handed both a code property and its matching ID property. Save(string) picks the
 * rule set, checks the rules and saves, and CSLA routes that save of a new object to
 * DataPortal_Insert. Inside one transaction scope the insert checks dates and quantities, may
 * record a price adjustment or a negative-stock variance, picks the markup, attaches warranty data
 * and flags overridden costs. It then saves the issue, processes any return and records authorship
 * with the IDs it collected.
 */
using System;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Application.FieldConfiguration;
using FASTER.Business.Accounting;
using FASTER.Business.Helper;
using FASTER.Business.Inventory;
using FASTER.Business.Maintenance;
using FASTER.Business.Part;
using FASTER.BusinessInfo.Accounting;
using FASTER.BusinessInfo.Helper;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Part;
using FASTER.Application.TableLookup;
using System.Linq;


namespace FASTER.Business.Import
{
    /// <summary>
    /// Marked serializable because CSLA passes business objects through the data portal by
    /// serializing them.
    /// </summary>
    [Serializable]
    public class DirectChargePartIssue : BusinessBase<DirectChargePartIssue>
    {
        #region Business Properties and Methods

        /// <summary>
        /// Not read by the insert; it is handed only to TechnicianValidRule.
        /// </summary>
        private static readonly PropertyInfo<ImportMode> ImportBehaviourProperty = RegisterProperty<ImportMode>(c => c.ImportBehaviour);
        public ImportMode ImportBehaviour
        {
            get { return GetProperty(ImportBehaviourProperty); }
            set { SetProperty(ImportBehaviourProperty, value); }
        }

        /// <summary>
        /// The direct-charge document the part is issued against. The insert loads that document's
        /// info, and its InDate is the earliest allowed date for both the issue and the return.
        /// </summary>
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        private static readonly PropertyInfo<string> GroupCodeProperty = RegisterProperty<string>(c => c.GroupCode);
        public string GroupCode
        {
            get { return GetProperty(GroupCodeProperty); }
            set { SetProperty(GroupCodeProperty, value); }
        }

        /// <summary>
        /// Not set anywhere in this class; RepairGroupComponentActionValidRule takes it together
        /// with ComponentID and ActionID.
        /// </summary>
        private static readonly PropertyInfo<int> GroupIDProperty = RegisterProperty<int>(c => c.GroupID);
        public int GroupID
        {
            get { return GetProperty(GroupIDProperty); }
            set { SetProperty(GroupIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ComponentCodeProperty = RegisterProperty<string>(c => c.ComponentCode);
        public string ComponentCode
        {
            get { return GetProperty(ComponentCodeProperty); }
            set { SetProperty(ComponentCodeProperty, value); }
        }

        private static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(c => c.ComponentDesc);
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
            set { SetProperty(ComponentDescProperty, value); }
        }

        private static readonly PropertyInfo<int> ComponentIDProperty = RegisterProperty<int>(c => c.ComponentID);
        public int ComponentID
        {
            get { return GetProperty(ComponentIDProperty); }
            set { SetProperty(ComponentIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ActionCodeProperty = RegisterProperty<string>(c => c.ActionCode);
        public string ActionCode
        {
            get { return GetProperty(ActionCodeProperty); }
            set { SetProperty(ActionCodeProperty, value); }
        }

        private static readonly PropertyInfo<int> ActionIDProperty = RegisterProperty<int>(c => c.ActionID);
        public int ActionID
        {
            get { return GetProperty(ActionIDProperty); }
            set { SetProperty(ActionIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ReasonCodeProperty = RegisterProperty<string>(c => c.ReasonCode);
        public string ReasonCode
        {
            get { return GetProperty(ReasonCodeProperty); }
            set { SetProperty(ReasonCodeProperty, value); }
        }

        private static readonly PropertyInfo<int> ReasonIDProperty = RegisterProperty<int>(c => c.ReasonID);
        public int ReasonID
        {
            get { return GetProperty(ReasonIDProperty); }
            set { SetProperty(ReasonIDProperty, value); }
        }

        /// <summary>
        /// Copied onto the new parts issue. RepairValidRule receives this property along with
        /// RepairStatus and the reason, schedule, billable and combination IDs.
        /// </summary>
        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            set { SetProperty(RepairIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ScheduleCodeProperty = RegisterProperty<string>(c => c.ScheduleCode);
        public string ScheduleCode
        {
            get { return GetProperty(ScheduleCodeProperty); }
            set { SetProperty(ScheduleCodeProperty, value); }
        }

        private static readonly PropertyInfo<int> ScheduleIDProperty = RegisterProperty<int>(c => c.ScheduleID);
        public int ScheduleID
        {
            get { return GetProperty(ScheduleIDProperty); }
            set { SetProperty(ScheduleIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(c => c.IsBillable);
        public bool IsBillable
        {
            get { return GetProperty(IsBillableProperty); }
            set { SetProperty(IsBillableProperty, value); }
        }

        /// <summary>
        /// Passed to RepairGroupComponentActionValidRule alongside the group, component and action
        /// IDs, and then to RepairValidRule as an input.
        /// </summary>
        private static readonly PropertyInfo<int> GroupComponentActionIDProperty = RegisterProperty<int>(c => c.GroupComponentActionID);
        public int GroupComponentActionID
        {
            get { return GetProperty(GroupComponentActionIDProperty); }
            set { SetProperty(GroupComponentActionIDProperty, value); }
        }

        private static readonly PropertyInfo<string> RepairStatusProperty = RegisterProperty<string>(c => c.RepairStatus);
        public string RepairStatus
        {
            get { return GetProperty(RepairStatusProperty); }
            set { SetProperty(RepairStatusProperty, value); }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
            set { SetProperty(PartNumberProperty, value); }
        }

        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        private static readonly PropertyInfo<string> StoreroomCodeProperty = RegisterProperty<string>(c => c.StoreroomCode);
        public string StoreroomCode
        {
            get { return GetProperty(StoreroomCodeProperty); }
            set { SetProperty(StoreroomCodeProperty, value); }
        }

        /// <summary>
        /// StoreroomValidRule receives this alongside StoreroomCode. The insert itself looks the
        /// storeroom up again by code when it needs a storeroom-level markup.
        /// </summary>
        private static readonly PropertyInfo<int> StoreroomIDProperty = RegisterProperty<int>(c => c.StoreroomID);
        public int StoreroomID
        {
            get { return GetProperty(StoreroomIDProperty); }
            set { SetProperty(StoreroomIDProperty, value); }
        }

        /// <summary>
        /// The rules allow 0 through 999999999.999, but DataPortal_Insert rejects anything not
        /// above zero, so a row that is saved always issues a positive quantity.
        /// </summary>
        private static readonly PropertyInfo<decimal> IssueQtyProperty = RegisterProperty<decimal>(c => c.IssueQty);
        public decimal IssueQty
        {
            get { return GetProperty(IssueQtyProperty); }
            set { SetProperty(IssueQtyProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> IssueDateProperty = RegisterProperty<DateTime>(c => c.IssueDate);
        public DateTime IssueDate
        {
            get { return GetProperty(IssueDateProperty); }
            set { SetProperty(IssueDateProperty, value); }
        }

        /// <summary>
        /// Zero means no return is processed; a positive value is returned against the issue
        /// created by the same row.
        /// </summary>
        private static readonly PropertyInfo<decimal> ReturnQtyProperty = RegisterProperty<decimal>(c => c.ReturnQty);
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// Left at default(DateTime) when absent; the insert treats that value as missing whenever
        /// ReturnQty is positive.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ReturnDateProperty = RegisterProperty<DateTime>(c => c.ReturnDate);
        public DateTime ReturnDate
        {
            get { return GetProperty(ReturnDateProperty); }
            set { SetProperty(ReturnDateProperty, value); }
        }

        private static readonly PropertyInfo<string> MaintShopCodeProperty = RegisterProperty<string>(c => c.MaintShopCode);
        public string MaintShopCode
        {
            get { return GetProperty(MaintShopCodeProperty); }
            set { SetProperty(MaintShopCodeProperty, value); }
        }

        private static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        private static readonly PropertyInfo<string> TechnicianNameProperty = RegisterProperty<string>(c => c.TechnicianName);
        public string TechnicianName
        {
            get { return GetProperty(TechnicianNameProperty); }
            set { SetProperty(TechnicianNameProperty, value); }
        }

        private static readonly PropertyInfo<string> EmployeeNumberProperty = RegisterProperty<string>(c => c.EmployeeNumber);
        public string EmployeeNumber
        {
            get { return GetProperty(EmployeeNumberProperty); }
            set { SetProperty(EmployeeNumberProperty, value); }
        }

        /// <summary>
        /// Nullable and copied unchanged onto the parts issue. Only a length rule is registered for
        /// TechnicianName here, with no Required rule.
        /// </summary>
        private static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        public int? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// Must be at least 0.00001, so a zero cost fails validation. Under standard costing it is
        /// compared with the part's current cost to decide whether the issue overrides it.
        /// </summary>
        private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(c => c.UnitCost);
        public decimal UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
            set { SetProperty(UnitCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> ShippingCostProperty = RegisterProperty<decimal>(c => c.ShippingCost);
        public decimal ShippingCost
        {
            get { return GetProperty(ShippingCostProperty); }
            set { SetProperty(ShippingCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        /// <summary>
        /// Entered as a percentage. A positive value is rounded to three decimals and divided by
        /// 100, so 12.3456 becomes 12.346 and then 0.12346. Zero makes the insert fall back to the
        /// part's or the storeroom's markup.
        /// </summary>
        private static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(c => c.Markup);
        public decimal Markup
        {
            get { return GetProperty(MarkupProperty); }
            set { SetProperty(MarkupProperty, value); }
        }

        /// <summary>
        /// Optional, with only a length rule. VendorValidRule is given VendorCode, VendorName and
        /// PartVendorID together.
        /// </summary>
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
            set { SetProperty(VendorCodeProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }

        /// <summary>
        /// These four dates are not used by the issue or the return themselves; they are passed
        /// only to UpdateAuthorship at the end of the insert.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            set { SetProperty(CreatedDateProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            set { SetProperty(ModifiedDateProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> ReturnCreatedDateProperty = RegisterProperty<DateTime>(c => c.ReturnCreatedDate);
        public DateTime ReturnCreatedDate
        {
            get { return GetProperty(ReturnCreatedDateProperty); }
            set { SetProperty(ReturnCreatedDateProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> ReturnModifiedDateProperty = RegisterProperty<DateTime>(c => c.ReturnModifiedDate);
        public DateTime ReturnModifiedDate
        {
            get { return GetProperty(ReturnModifiedDateProperty); }
            set { SetProperty(ReturnModifiedDateProperty, value); }
        }

        /// <summary>
        /// When non-zero after validation, the insert requires a matching part warranty for this
        /// vendor and fills the issue's warranty section.
        /// </summary>
        private static readonly PropertyInfo<int> PartVendorIDProperty = RegisterProperty<int>(c => c.PartVendorID);
        public int PartVendorID
        {
            get { return GetProperty(PartVendorIDProperty); }
            set { SetProperty(PartVendorIDProperty, value); }
        }

        /// <summary>
        /// Used only for the variance that is created when the issue exceeds available stock.
        /// </summary>
        private static readonly PropertyInfo<int> AdjustmentReasonIDProperty = RegisterProperty<int>(c => c.AdjustmentReasonID);
        public int AdjustmentReasonID
        {
            get { return GetProperty(AdjustmentReasonIDProperty); }
            set { SetProperty(AdjustmentReasonIDProperty, value); }
        }

        /// <summary>
        /// Passed to DirectChargeValidRule with DocumentID. The warranty record takes its asset
        /// from the loaded direct-charge info, not from this property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Used only for the price adjustment recorded under standard costing for a part with no
        /// prior in-transaction.
        /// </summary>
        private static readonly PropertyInfo<int> PartPriceAdjustmentReasonIDProperty = RegisterProperty<int>(c => c.PartPriceAdjustmentReasonID);
        public int PartPriceAdjustmentReasonID
        {
            get { return GetProperty(PartPriceAdjustmentReasonIDProperty); }
            set { SetProperty(PartPriceAdjustmentReasonIDProperty, value); }
        }

        #endregion

        #region Business Rules

        /// <summary>
        /// Sets RuleSet before adding rules, so the rules below are registered under that name
        /// rather than the default set. Save(string) has to be called with the same name for these
        /// to be the rules that are checked.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.RuleSet = "DirectChargePartIssueImportRuleSet";
            DirectChargePartIssueImportRuleSet();
        }

        /// <summary>
        /// Each code column gets a Required rule, then a MaxLength rule, then a lookup rule that is
        /// also handed the matching ID property. The rules that combine IDs,
        /// RepairGroupComponentActionValidRule and RepairValidRule, take those ID properties as
        /// inputs and are added after the rules for the individual codes.
        /// </summary>
        private void DirectChargePartIssueImportRuleSet()
        {

            BusinessRules.AddRule(new Required(DocumentIDProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.DirectChargeColumnName)));
            BusinessRules.AddRule(new DirectChargeValidRule(DocumentIDProperty, AssetIDProperty, false));
            BusinessRules.AddRule(new Required(GroupCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairGroupColumnName)));
            BusinessRules.AddRule(new MaxLength(GroupCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairGroupColumnName)));
            BusinessRules.AddRule(new RepairGroupValidRule(GroupCodeProperty, GroupIDProperty));
            BusinessRules.AddRule(new Required(ComponentCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairComponentColumnName)));
            BusinessRules.AddRule(new MaxLength(ComponentCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairComponentColumnName)));
            BusinessRules.AddRule(new RepairComponentWithDescValidRule(ComponentCodeProperty, ComponentDescProperty, ComponentIDProperty));
            BusinessRules.AddRule(new Required(ActionCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairActionColumnName)));
            BusinessRules.AddRule(new MaxLength(ActionCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairActionColumnName)));
            BusinessRules.AddRule(new RepairActionValidRule(ActionCodeProperty, ActionIDProperty));
            // Checks group, component and action as a combination; it receives the three
            // individual IDs plus GroupComponentActionID.
            BusinessRules.AddRule(new RepairGroupComponentActionValidRule(GroupIDProperty, ComponentIDProperty, ActionIDProperty, GroupComponentActionIDProperty));
            BusinessRules.AddRule(new Required(ReasonCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairReasonColumnName)));
            BusinessRules.AddRule(new MaxLength(ReasonCodeProperty, 40, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairReasonColumnName)));
            BusinessRules.AddRule(new RepairReasonValidRule(ReasonCodeProperty, ReasonIDProperty));
            BusinessRules.AddRule(new Required(ScheduleCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairScheduleColumnName)));
            BusinessRules.AddRule(new MaxLength(ScheduleCodeProperty, 25, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairScheduleColumnName)));
            BusinessRules.AddRule(new RepairScheduleValidRule(ScheduleCodeProperty, ScheduleIDProperty));
            BusinessRules.AddRule(new Required(IsBillableProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.IsBillableColumnName)));
            // Takes the document, combination, reason, schedule and billable values, and is also
            // given RepairID and RepairStatus, which the insert copies onto the issue.
            BusinessRules.AddRule(new RepairValidRule(DocumentIDProperty, GroupComponentActionIDProperty, ReasonIDProperty, ScheduleIDProperty, IsBillableProperty, RepairIDProperty, RepairStatusProperty));
            BusinessRules.AddRule(new Required(PartNumberProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.PartNumberColumnName)));
            BusinessRules.AddRule(new MaxLength(PartNumberProperty, 27, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.PartNumberColumnName)));
            // The part rule is given the storeroom code as well as the part number, so a part
            // number is checked together with the storeroom column of the same row.
            BusinessRules.AddRule(new PartValidRule(PartNumberProperty, StoreroomCodeProperty, PartIDProperty));
            BusinessRules.AddRule(new Required(StoreroomCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.StoreroomColumnName)));
            BusinessRules.AddRule(new MaxLength(StoreroomCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.StoreroomColumnName)));
            BusinessRules.AddRule(new StoreroomValidRule(StoreroomCodeProperty, StoreroomIDProperty));
            // Zero passes these quantity rules. A zero issue quantity is stopped later, in
            // DataPortal_Insert.
            BusinessRules.AddRule(new MinValue<decimal>(IssueQtyProperty, decimal.Zero, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.IssueQtyColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(IssueQtyProperty, 999999999.999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.IssueQtyColumnName, 9.99999999999E+08)));
            BusinessRules.AddRule(new MinValue<decimal>(ReturnQtyProperty, decimal.Zero, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.ReturnQtyColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(ReturnQtyProperty, 999999999.999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.ReturnQtyColumnName, 9.99999999999E+08)));
            BusinessRules.AddRule(new Required(MaintShopCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.MaintenanceShopColumnName)));
            BusinessRules.AddRule(new MaxLength(MaintShopCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.MaintenanceShopColumnName)));
            BusinessRules.AddRule(new MaintShopValidRule(MaintShopCodeProperty, MaintShopIDProperty));
            // Only a maximum length of 101 is enforced for the technician name here. The final
            // false argument and ImportBehaviour are passed through to the rule unchanged.
            BusinessRules.AddRule(new MaxLength(TechnicianNameProperty, 101, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.TechnicianColumnName)));
            BusinessRules.AddRule(new TechnicianValidRule(TechnicianNameProperty, EmployeeNumberProperty, TechnicianIDProperty, ImportBehaviourProperty, false));
            BusinessRules.AddRule(new Required(UnitCostProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.UnitCostColumnName)));
            // The minimum is 0.00001 rather than zero, so a unit cost of 0 is broken while the
            // message reads as greater than 0.
            BusinessRules.AddRule(new MinValue<decimal>(UnitCostProperty, 0.00001m, string.Format(ImportStringResources.ShouldBeGreaterThanMessage, ImportStringResources.UnitCostColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(UnitCostProperty, 999999999.99999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.UnitCostColumnName, 9.9999999999999E+08)));
            BusinessRules.AddRule(new Required(ShippingCostProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.ShippingCostColumnName)));
            // Shipping and tax accept zero and may go up to 999999.99999; markup is capped at
            // 999.999 and is still a percentage at this point.
            BusinessRules.AddRule(new MinValue<decimal>(ShippingCostProperty, decimal.Zero, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.ShippingCostColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(ShippingCostProperty, 999999.99999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.ShippingCostColumnName, 999999.99999)));
            BusinessRules.AddRule(new Required(TaxCostProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.TaxCostColumnName)));
            BusinessRules.AddRule(new MinValue<decimal>(TaxCostProperty, decimal.Zero, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.TaxCostColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(TaxCostProperty, 999999.99999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.TaxCostColumnName, 999999.99999)));
            BusinessRules.AddRule(new Required(MarkupProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.MarkupColumnName)));
            BusinessRules.AddRule(new MinValue<decimal>(MarkupProperty, decimal.Zero, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.MarkupColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(MarkupProperty, 999.999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.MarkupColumnName, 999.999)));
            // Vendor code and name have length limits only, so a row may leave the vendor out.
            BusinessRules.AddRule(new MaxLength(VendorCodeProperty, 25, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.VendorCodeColumnName)));
            BusinessRules.AddRule(new MaxLength(VendorNameProperty, 40, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.VendorNameColumnName)));
            BusinessRules.AddRule(new VendorValidRule(VendorCodeProperty, VendorNameProperty, PartVendorIDProperty, true, "Inventory"));


        }

        #endregion

        #region Data Access
        /// <summary>
        /// Creates a new object through the data portal; because it is new, saving it later runs
        /// DataPortal_Insert.
        /// </summary>
        public static DirectChargePartIssue NewDirectChargePartImport()
        {
            return DataPortal.Create<DirectChargePartIssue>();
        }

        /// <summary>
        /// Every save below runs inside one TransactionScope with the import timeout. An exception
        /// escaping the method ends the scope without completing it, so the saves made earlier in
        /// the method are not committed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Default, GlobalConstants.IMPORT_TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Insert()
        {
            try
            {
                // Rejects a zero quantity that the registered rules let through. A row therefore
                // always creates an issue before any return is attempted.
                if (IssueQty <= decimal.Zero)
                {
                    throw new DataPortalException(string.Format(ImportStringResources.ShouldBeGreaterThanMessage, ImportStringResources.IssueQtyColumnName, 0), this);
                }

                int partVarianceId = 0;
                int partPriceAdjustmentId = 0;
                // Loaded once and reused for the date checks, the variance comment, the warranty
                // asset and the return adjustment.
                var directChargeInfo = DirectChargeInfo.GetInfo(this.DocumentID, false);
                // Created up front so the return section can read PartsIssueID even when it was
                // not reassigned by a save.
                DirectChargePartsIssue directChargePartsIssue = DirectChargePartsIssue.NewPartsIssue();
                // The costing method setting is stored as a number and cast to the enum. It drives
                // both the cost-override check and the FIFO or average branch of the return.
                var costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(Application.Common.ApplicationSetting.CostingMethod).Value);

                if (this.IssueQty > decimal.Zero)
                {
                    // The issue date may equal the document's InDate but not fall before it.
                    if (this.IssueDate < directChargeInfo.InDate)
                    {
                        throw new DataPortalException(string.Format(ImportStringResources.DirectChargeInDateMessage, ImportStringResources.IssueDateColumnName, directChargeInfo.InDate), this);
                    }

                    // Rejects issue dates later than the current time after it has been converted
                    // with Function.ToLocalTime.
                    if (this.IssueDate > Function.ToLocalTime(DateTime.UtcNow))
                    {
                        throw new DataPortalException(StringResources.PartIssueCurrentDateValidation, this);
                    }

                    // Read before anything is saved in this method, so it reflects stock as it was
                    // before this row.
                    decimal availableQty = GetAvailableQty(this.PartID);
                    PartPriceSettingInfo partPriceSettingInfo = PartPriceSettingInfo.GetInfo(this.PartID);

                    directChargePartsIssue.PartID = this.PartID;
                    directChargePartsIssue.DocumentID = this.DocumentID;
                    directChargePartsIssue.RepairID = this.RepairID;

                    // Chooses between two cases: a part with no in-transaction gets a first price
                    // adjustment, and a part that has transactions may get a negative-stock
                    // variance.
                    bool hasTransactionInTransactionTable = TransactionInfo.InTransactionIsExists(this.PartID);

                    // When the costing method is StandardCost, a price adjustment is recorded with
                    // old price, tax and shipping of zero and the row's costs as the new values.
                    // IsNewPart is always true here, because this branch runs only when no
                    // in-transaction exists.
                    if (!hasTransactionInTransactionTable)
                    {
                        // Only applicable in Standard Costing
                        if (Convert.ToInt32(ApplicationSettingsInfo.GetInfo(Application.Common.ApplicationSetting.CostingMethod).Value) == Convert.ToInt32(CostingMethodType.StandardCost))
                        {
                            decimal oldTaxCost = 0, oldShipping = 0, oldPrice = 0;
                            var partPriceAdjustment = PartPriceAdjustment.NewPartPriceAdjustment();

                            partPriceAdjustment.AdditionalComments = ImportStringResources.PartIssuePartPriceAdjustmentComment;
                            partPriceAdjustment.PartPriceAdjustmentReasonID = this.PartPriceAdjustmentReasonID;
                            partPriceAdjustment.Qty = this.IssueQty;
                            partPriceAdjustment.PartID = this.PartID;
                            partPriceAdjustment.OldUnitPrice = oldPrice;
                            partPriceAdjustment.OldUnitTaxCost = oldTaxCost;
                            partPriceAdjustment.OldUnitShipping = oldShipping;
                            partPriceAdjustment.NewUnitPrice = this.UnitCost;
                            partPriceAdjustment.NewUnitTaxCost = this.TaxCost;
                            partPriceAdjustment.NewUnitShipping = this.ShippingCost;
                            partPriceAdjustment.IsNewPart = !hasTransactionInTransactionTable;
                            partPriceAdjustment.CreatedDate = this.IssueDate;
                            // Save returns the saved object, and its ID is kept so
                            // UpdateAuthorship can link the adjustment.
                            partPriceAdjustmentId = partPriceAdjustment.Save().PartPriceAdjustmentID;
                        }
                    }
                    // Negative Part Quantity.
                    else if (this.IssueQty > availableQty)
                    {
                        // Update Part History record when cost is zero.
                        int oldYear = 0;
                        int oldPeriod = 0;
                        int partHistoryCount = 0;
                        // Returns the last unit cost and fills the year, period and count of part
                        // history records through the ref arguments.
                        decimal? partUnitCost = PartHistoryInfo.GetLastUnitCost(PartID, ref oldYear, ref oldPeriod, ref partHistoryCount);
                        if (partUnitCost == 0 || partUnitCost == null)
                        {
                            // When the last cost is zero or null and at least one history record
                            // exists, that year and period are passed to UpdatePartHistory.
                            if (partHistoryCount != 0)
                            {
                                TransactionHelper.UpdatePartHistory(this.PartID, oldYear, oldPeriod, partUnitCost);
                            }
                        }

                        // Create variance for negative accounting.
                        PartVariance partVariance = PartVariance.NewPartVariance();
                        // The comment text records the issued and available quantities and the
                        // document ID.
                        partVariance.PartID = this.PartID;
                        partVariance.Count = this.IssueQty;
                        partVariance.AdjustmentReasonID = this.AdjustmentReasonID;
                        partVariance.AdditionalComment = string.Format(ImportStringResources.PartVarianceComment,
                                                                       IssueQty, availableQty, ImportStringResources.DirectChargeColumnName, directChargeInfo.DocumentID);
                        partVariance.Variance = this.IssueQty - availableQty;
                        partVariance = partVariance.Save();

                        // The part's identification record is loaded and given the new variance
                        // ID.
                        PartIdentification partIdentification = PartIdentification.Get(this.PartID, true);
                        partIdentification.PartVarianceID = partVariance.PartVarianceID;
                        partIdentification.Save();
                        // Kept for UpdateAuthorship; it stays 0 when no variance was created.
                        partVarianceId = partVariance.PartVarianceID;
                    }

                    directChargePartsIssue.Qty = this.IssueQty;
                    directChargePartsIssue.TransactionDate = this.IssueDate;
                    directChargePartsIssue.TechnicianID = this.TechnicianID;
                    directChargePartsIssue.MaintShopID = this.MaintShopID;
                    // A positive row markup wins. Otherwise the part's price setting decides
                    // whether the markup comes from the part or from the storeroom.
                    if (this.Markup > decimal.Zero)
                    {
                        directChargePartsIssue.Markup = Math.Round(this.Markup, 3) / 100;
                    }
                    else
                    {
                        if (partPriceSettingInfo.MarkupBy == (int)PartMarkupBy.Part)
                        {
                            // The part-level markup is copied without dividing by 100, unlike the
                            // row value.
                            directChargePartsIssue.Markup = partPriceSettingInfo.Markup;
                        }
                        else
                        {
                            // Lookup Markup at Storeroom level.
                            var storeroom = GetTLStoreroomInfo(StoreroomCode);
                            // IsOutSourced is set only in this storeroom branch; the other
                            // branches leave it at the issue's default.
                            directChargePartsIssue.Markup = storeroom.DefaultMarkup;
                            directChargePartsIssue.IsOutSourced = storeroom.IsOutsourced;
                        }
                    }

                    // Only warranties from the validated vendor that have a cycle length qualify.
                    // With none, the insert throws, which abandons the whole transaction.
                    if (this.PartVendorID != 0)
                    {
                        // Here need to add the warranty model in insert mode.
                        var partWarrantyIDs = PartWarrantyInfoList.GetInfoList(this.PartID)
                            .Where(partWarranty => partWarranty.VendorID == this.PartVendorID && partWarranty.WarrantyDateCycleLength.HasValue)
                            .Select(partWarranty => partWarranty.PartWarrantyID);
                        if (!partWarrantyIDs.Any())
                        {
                            throw new DataPortalException(ImportStringResources.PartWarrantyNotFoundForVendor, this);
                        }
                        // Takes the last matching warranty in list order and reloads its details.
                        var partWarrantyInfo = PartWarrantyInfo.GetInfo(partWarrantyIDs.Last(), this.PartID);
                        directChargePartsIssue.IssueWarranty.InQty = IssueQty;
                        directChargePartsIssue.IssueWarranty.AssetID = directChargeInfo.AssetID;
                        directChargePartsIssue.IssueWarranty.PartID = this.PartID;
                        directChargePartsIssue.IssueWarranty.VendorID = this.PartVendorID;
                        directChargePartsIssue.IssueWarranty.DocumentID = directChargeInfo.DocumentID; //This model has conditional validation , when adding  check Document ID as well.
                        directChargePartsIssue.IssueWarranty.WarrantyDateCycle.DateCycleID = Convert.ToInt32(partWarrantyInfo.DateCycleID);
                        // The expiry date is the issue date plus the cycle length in days; a
                        // length of 90 gives the issue date plus 90 days.
                        directChargePartsIssue.IssueWarranty.WarrantyDateCycle.ExpireDate = IssueDate.AddDays(Convert.ToDouble(partWarrantyInfo.WarrantyDateCycleLength));
                    }

                    // Under standard costing, the part's current unit, shipping and tax costs are
                    // fetched through the ref arguments. If any one differs from the row, the
                    // row's three values are passed and the issue is flagged as overridden. For
                    // example, a standard cost of 10.00 against a row cost of 10.50 sets the flag.
                    if (costingMethod == CostingMethodType.StandardCost)
                    {
                        decimal taxCost, shippingCost, unitCost;
                        taxCost = 0; shippingCost = 0; unitCost = 0;
                        var standardCost = TransactionInfoHelper.GetCurrentPartCostInfo(this.PartID, (int)costingMethod, ref taxCost, ref shippingCost, ref unitCost);
                        if ((!standardCost.Equals(this.UnitCost)) || (!shippingCost.Equals(this.ShippingCost)) || (!taxCost.Equals(this.TaxCost)))
                        {
                            directChargePartsIssue.PassedUnitCost = this.UnitCost;
                            directChargePartsIssue.PassedUnitShippingCost = this.ShippingCost;
                            directChargePartsIssue.PassedUnitTaxCost = this.TaxCost;
                            directChargePartsIssue.IsCostOverridden = true;
                        }
                    }

                    // Saves the issue with no adjustment and reassigns the variable, so the return
                    // section sees the stored PartsIssueID.
                    directChargePartsIssue = BusinessHelper.UpdateDirectChargePartsIssue(directChargePartsIssue, null);
                }

                if (this.ReturnQty > decimal.Zero)
                {
                    // A return needs the issue saved earlier in this call. Without a positive ID,
                    // the else branch throws.
                    if (directChargePartsIssue.PartsIssueID > 0)
                    {
                        Adjustment adjustment = null;
                        // If return was requested, do that;
                        var originalPartsIssue = DirectChargePartsIssue.GetPartsIssue(directChargePartsIssue.PartsIssueID);
                        // The return may equal the issued quantity but not exceed it.
                        if (ReturnQty > originalPartsIssue.Qty)
                        {
                            throw new DataPortalException(string.Format(ImportStringResources.GreaterThanMessage, ImportStringResources.ReturnQtyColumnName, ImportStringResources.IssueQtyColumnName), this);
                        }
                        // default(DateTime) is how an absent return date arrives.
                        if (ReturnDate == default(DateTime))
                        {
                            // Required if Return Qty is not zero
                            throw new DataPortalException(string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.ReturnDateColumnName, ImportStringResources.IssueQtyColumnName), this);
                        }
                        // The return date must be on or after both the issue date and the
                        // document's InDate.
                        if (ReturnDate < originalPartsIssue.TransactionDate)
                        {
                            throw new DataPortalException(string.Format(ImportStringResources.GreaterThanEqualToMessage, ImportStringResources.ReturnDateColumnName, ImportStringResources.IssueDateColumnName), this);
                        }
                        if (ReturnDate < directChargeInfo.InDate)
                        {
                            throw new DataPortalException(string.Format(ImportStringResources.DirectChargeInDateMessage, ImportStringResources.ReturnDateColumnName, directChargeInfo.InDate), this);

                        }
                        // Set on the reloaded issue so the save below records the return.
                        originalPartsIssue.CurrentReturnToInventoryQty = ReturnQty;
                        originalPartsIssue.ReturnedDate = ReturnDate;
                        // A billing adjustment is built only when the issue already has a
                        // statement and the account setting allows adjustments to the asset.
                        // Otherwise adjustment stays null.
                        if (originalPartsIssue.StatementID != null && BusinessHelper.CheckAccountSettingBillingAdjustmentToAsset())
                        {
                            int accountingChargeTypeID = BillingInfo.GetInfo(directChargeInfo.AssetOrganization, StringResources.DCAccountingChargeOrganization).AccountChargeTypeID;
                            decimal receiveCost = 0, totalReceiveCost = 0;
                            string adjustmentReason = string.Empty;
                            // These are the issue transactions of this parts issue, and both cost
                            // branches read from them.
                            TransactionInfoList partReceiptTransactionList = TransactionInfoList.GetInfoList(originalPartsIssue.PartID, originalPartsIssue.PartsIssueID, (int)InventoryTransactionType.Issue);
                            // FIFO: the reason text uses the total issue cost times (1 + markup),
                            // rounded to 5 places. The adjustment amount is the FIFO cost of the
                            // returned quantity times (1 + markup), negated. For example, a
                            // returned cost of 20 with markup 0.1 gives -22.
                            if (costingMethod == CostingMethodType.FIFO)
                            {
                                // Get totalOldReceiveCost for FIFO
                                receiveCost = Math.Round(BussinessInfoHelper.GetTotalOldPartIssueCost(partReceiptTransactionList, 0) * (1 + originalPartsIssue.Markup), 5);
                                // get totalReceiveCost
                                totalReceiveCost = BussinessInfoHelper.CalculateReturnItemCostForFIFO(partReceiptTransactionList, originalPartsIssue.CurrentReturnToInventoryQty) * (1 + originalPartsIssue.Markup) * -1;

                                adjustmentReason = string.Format(StringResources.ReasonForAdjustmentPartIssue,
                                    directChargeInfo.DocumentID, originalPartsIssue.StatementID, string.Format("{0:0.000}", originalPartsIssue.Qty), receiveCost, originalPartsIssue.PartNumber, originalPartsIssue.PartsIssueID, originalPartsIssue.CurrentReturnToInventoryQty);
                            }
                            else
                            {
                                // Otherwise the average cost of the first transaction's receipt is
                                // used, so the list must hold at least one entry with a
                                // ReceiptTransactionID. For example, a cost of 4.00 with markup
                                // 0.25 gives 5.00, and returning 3 gives -15.00. The reason text
                                // shows the unit cost times NetIssuedQty.
                                receiveCost = Math.Round(BussinessInfoHelper.GetAveragePartIssueCost(partReceiptTransactionList[0].ReceiptTransactionID.Value) * (1 + originalPartsIssue.Markup), 5);
                                totalReceiveCost = receiveCost * originalPartsIssue.CurrentReturnToInventoryQty * -1;
                                adjustmentReason = string.Format(StringResources.ReasonForAdjustmentPartIssue,
                                    directChargeInfo.DocumentID, originalPartsIssue.StatementID, string.Format("{0:0.000}", originalPartsIssue.Qty), (receiveCost * originalPartsIssue.NetIssuedQty), originalPartsIssue.PartNumber, originalPartsIssue.PartsIssueID, originalPartsIssue.CurrentReturnToInventoryQty);
                            }

                            // The adjustment is filled as a work-order document type, carrying the
                            // document's department, organization and asset with the negative
                            // amount.
                            adjustment = BusinessHelper.FillAdjustmentDetails((int)AdjustmentDocumentType.WorkOrder, directChargeInfo.DepartmentID, directChargeInfo.AssetOrganization, directChargeInfo.AssetID,
                            accountingChargeTypeID, adjustmentReason
                            , totalReceiveCost);
                        }
                        // Saves the return, passing the adjustment, which is null when none was
                        // built.
                        originalPartsIssue = BusinessHelper.UpdateDirectChargePartsIssue(originalPartsIssue, adjustment);
                        // Runs after the return save, so the net issued quantity it compares
                        // against comes from the saved issue.
                        UpdateReturnWarranty(originalPartsIssue);
                    }
                    else
                    {
                        // Raised when the issue from this row has no positive ID, so the
                        // transaction is abandoned.
                        throw new DataPortalException("Parts Issue Id not found for the return request.", this);
                    }
                }
                // Records the four authorship dates against the issue ID, together with whether a
                // return was made. The variance and price adjustment IDs are passed as well, each
                // 0 when not created.
                BusinessHelper.UpdateAuthorship("DirectChargePartIssue", directChargePartsIssue.PartsIssueID, CreatedDate, ModifiedDate, ReturnCreatedDate, ReturnModifiedDate, ReturnQty > decimal.Zero, partVarianceId, partPriceAdjustmentId);
            }
            catch (Exception ex)
            {
                // Validation exceptions are rethrown without logging, so the error reaches the caller.
                // All other exceptions are logged and rethrown, which aborts the transaction.
                if (!(ex is Csla.Rules.ValidationException))
                {
                    Logger.Error(ex);
                    throw;
                }
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Switches to the named rule set and rechecks before saving. If any rule is broken, CSLA's
        /// Save throws instead of saving, so DataPortal_Insert runs only for rows that pass.
        /// Callers should use the returned object.
        /// </summary>
        public DirectChargePartIssue Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return base.Save();
        }

        /// <summary>
        /// Looks the storeroom up by code, for its default markup and outsourced flag.
        /// </summary>
        private TLStoreroomInfo GetTLStoreroomInfo(string storeroom)
        {
            return TLStoreroomInfo.GetInfo(storeroom, true);
        }
        #region Import Helper Methods

        /// <summary>
        /// The costing setting is read through GetCostingInfo and passed as a number to the
        /// available-quantity query.
        /// </summary>
        private decimal GetAvailableQty(int partID)
        {
            var costingId = Convert.ToInt32(ApplicationSettingsInfo.GetCostingInfo().Value);
            return FASTER.BusinessInfo.Part.TransactionInfoList.GetAvailableQty(partID, costingId);
        }
        #endregion
        /// <summary>
        /// Acts only when the whole net issued quantity is being returned; a partial return, such
        /// as 3 of 5, leaves warranty records alone. Records for this issue that have no invoice
        /// are removed. The loop runs backward so that each removal does not shift entries it has
        /// yet to visit. The list is saved only when it was non-empty.
        /// </summary>
        private void UpdateReturnWarranty(DirectChargePartsIssue directChargePartsIssue)
        {
            if (directChargePartsIssue.CurrentReturnToInventoryQty == directChargePartsIssue.NetIssuedQty)
            {
                var returnWarrantyList = ReturnWarrantyList.GetReturnWarrantyList(directChargePartsIssue.PartID);
                if (returnWarrantyList.Count > 0)
                {
                    for (int i = returnWarrantyList.Count - 1; i >= 0; i--)
                    {
                        if (returnWarrantyList[i].PartsIssueID == directChargePartsIssue.PartsIssueID)
                        {
                            if (!returnWarrantyList[i].InvoiceID.HasValue) //Deletion for non-warranty only
                            {
                                returnWarrantyList.Remove(returnWarrantyList[i]);
                            }
                        }
                    }
                    returnWarrantyList.Save();
                }
            }
        }

    }

}
