/*
 * Imports one work-order part issue, with an optional return, as a CSLA editable object. The
 * import columns fill the registered properties. A named rule set checks those columns together
 * with the ID properties that insertion later reads, and Save(ruleSet) must select that rule set
 * before the data portal runs DataPortal_Insert. Insertion runs as one transaction. It may first
 * record a price adjustment or a stock variance for the part, then builds and stores the parts
 * issue with its markup, warranty and any cost override. After that it applies any return, with an
 * optional billing adjustment and return-warranty cleanup, and writes authorship and audit IDs
 * last.
 */
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Application.FieldConfiguration;
using FASTER.BusinessInfo.Accounting;
using FASTER.BusinessInfo.Helper;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Part;
using FASTER.Business.Accounting;
using FASTER.Business.Helper;
using FASTER.Business.Inventory;
using FASTER.Business.Maintenance;
using FASTER.Business.Part;
using System;
using System.Linq;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using TableLookup = FASTER.Application.TableLookup;


namespace FASTER.Business.Import
{
    /// <summary>
    /// Holds one import row. The string codes come from the file. The matching ID properties go to
    /// the validation rules alongside them, and DataPortal_Insert reads those IDs; no code in this
    /// class assigns them.
    /// </summary>
    [Serializable]
    public class WorkOrderPartIssue : BusinessBase<WorkOrderPartIssue>
    {

        #region properties

        /// <summary>
        /// Read only by TechnicianValidRule; DataPortal_Insert never looks at it.
        /// </summary>
        private static readonly PropertyInfo<ImportMode> ImportBehaviourProperty = RegisterProperty<ImportMode>(c => c.ImportBehaviour);
        public ImportMode ImportBehaviour
        {
            get { return GetProperty(ImportBehaviourProperty); }
            set { SetProperty(ImportBehaviourProperty, value); }
        }

        /// <summary>
        /// Work order document key. Insertion loads the work order by it for the in/out dates,
        /// asset, department, organization and meter readings, and the new issue is stored under
        /// it.
        /// </summary>
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);

        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        /// <summary>
        /// Limited to 3 characters. GroupID, passed with it to RepairGroupValidRule, is later
        /// combined with ComponentID and ActionID by the group-component-action rule.
        /// </summary>
        private static readonly PropertyInfo<string> GroupCodeProperty = RegisterProperty<string>(c => c.GroupCode);
        public string GroupCode
        {
            get { return GetProperty(GroupCodeProperty); }
            set { SetProperty(GroupCodeProperty, value); }
        }

        private static readonly PropertyInfo<int> GroupIDProperty = RegisterProperty<int>(c => c.GroupID);
        public int GroupID
        {
            get { return GetProperty(GroupIDProperty); }
            set { SetProperty(GroupIDProperty, value); }
        }

        /// <summary>
        /// Checked together with ComponentDesc and ComponentID by RepairComponentWithDescValidRule.
        /// </summary>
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
        /// Passed to RepairValidRule and copied onto the new parts issue during insertion; this
        /// class never sets it itself.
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
        /// Given to both RepairGroupComponentActionValidRule and RepairValidRule; insertion never
        /// reads it.
        /// </summary>
        private static readonly PropertyInfo<int> GroupComponentActionIDProperty = RegisterProperty<int>(c => c.GroupComponentActionID);
        public int GroupComponentActionID
        {
            get { return GetProperty(GroupComponentActionIDProperty); }
            set { SetProperty(GroupComponentActionIDProperty, value); }
        }

        /// <summary>
        /// Only RepairValidRule receives this value.
        /// </summary>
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

        /// <summary>
        /// Key for every inventory call in insertion: cost lookups, available stock, price
        /// adjustment, variance, warranties and the issue itself.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        /// <summary>
        /// Also passed to PartValidRule with the part number. At insert time it fetches the
        /// storeroom's default markup when neither the row nor the part's price setting supplies
        /// one.
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomCodeProperty = RegisterProperty<string>(c => c.StoreroomCode);
        public string StoreroomCode
        {
            get { return GetProperty(StoreroomCodeProperty); }
            set { SetProperty(StoreroomCodeProperty, value); }
        }

        /// <summary>
        /// Only the storeroom rule receives it; the stored issue gets no storeroom ID from this
        /// class.
        /// </summary>
        private static readonly PropertyInfo<int> StoreroomIDProperty = RegisterProperty<int>(c => c.StoreroomID);
        public int StoreroomID
        {
            get { return GetProperty(StoreroomIDProperty); }
            set { SetProperty(StoreroomIDProperty, value); }
        }

        /// <summary>
        /// The rules accept 0 to 999999999.999, but DataPortal_Insert rejects anything that is not
        /// above zero.
        /// </summary>
        private static readonly PropertyInfo<decimal> IssueQtyProperty = RegisterProperty<decimal>(c => c.IssueQty);
        public decimal IssueQty
        {
            get { return GetProperty(IssueQtyProperty); }
            set { SetProperty(IssueQtyProperty, value); }
        }

        /// <summary>
        /// Must fall inside the loaded work order's in/out dates and not be later than the current
        /// local time. It also dates the issue, any first-time price adjustment and any warranty
        /// expiry.
        /// </summary>
        private static readonly PropertyInfo<DateTime> IssueDateProperty = RegisterProperty<DateTime>(c => c.IssueDate);
        public DateTime IssueDate
        {
            get { return GetProperty(IssueDateProperty); }
            set { SetProperty(IssueDateProperty, value); }
        }

        /// <summary>
        /// Zero means no return. A positive value must not exceed the stored issue quantity and
        /// needs a ReturnDate.
        /// </summary>
        private static readonly PropertyInfo<decimal> ReturnQtyProperty = RegisterProperty<decimal>(c => c.ReturnQty);
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// DateTime.MinValue, the default, counts as missing when a return quantity is given.
        /// Otherwise the date must be on or after the issue date and within the work order's dates.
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

        /// <summary>
        /// Copied onto the parts issue; MaintShopValidRule is the only other place it appears.
        /// </summary>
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
        /// Nullable and copied as is to the issue, so a row without a technician passes null
        /// through.
        /// </summary>
        private static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        public int? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// Must be at least 0.00001. Together with ShippingCost and TaxCost it becomes the new unit
        /// price of a first-time price adjustment, and it is compared with the current cost to
        /// decide on a cost override.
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
        /// A percentage from 0 to 999.999. Insertion rounds it to three decimals and divides by
        /// 100, while zero defers to the part's or storeroom's markup.
        /// </summary>
        private static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(c => c.Markup);
        public decimal Markup
        {
            get { return GetProperty(MarkupProperty); }
            set { SetProperty(MarkupProperty, value); }
        }

        /// <summary>
        /// Optional, like VendorName; both go to VendorValidRule together with PartVendorID.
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
        /// This date and the three below are not used in any calculation; they go unchanged to
        /// UpdateAuthorship after all other saves.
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
        /// A non-zero value turns on warranty creation for the issue and requires the part to have
        /// a date or meter warranty for that vendor; zero skips warranties entirely.
        /// </summary>
        private static readonly PropertyInfo<int> PartVendorIDProperty = RegisterProperty<int>(c => c.PartVendorID);
        public int PartVendorID
        {
            get { return GetProperty(PartVendorIDProperty); }
            set { SetProperty(PartVendorIDProperty, value); }
        }

        /// <summary>
        /// Used only as the reason on the stock variance created when the issue exceeds the
        /// available stock.
        /// </summary>
        private static readonly PropertyInfo<int> AdjustmentReasonIDProperty = RegisterProperty<int>(c => c.AdjustmentReasonID);
        public int AdjustmentReasonID
        {
            get { return GetProperty(AdjustmentReasonIDProperty); }
            set { SetProperty(AdjustmentReasonIDProperty, value); }
        }

        /// <summary>
        /// Only WorkOrderValidRule sees it; insertion uses the asset ID of the loaded work order
        /// instead.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// This date and WorkOrderOutDate go only to WorkOrderValidRule; the date checks at insert
        /// time use the dates loaded from WorkOrderInfo.
        /// </summary>
        private static readonly PropertyInfo<DateTime> WorkOrderInDateProperty = RegisterProperty<DateTime>(c => c.WorkOrderInDate);
        public DateTime WorkOrderInDate
        {
            get { return GetProperty(WorkOrderInDateProperty); }
            set { SetProperty(WorkOrderInDateProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> WorkOrderOutDateProperty = RegisterProperty<DateTime?>(c => c.WorkOrderOutDate);
        public DateTime? WorkOrderOutDate
        {
            get { return GetProperty(WorkOrderOutDateProperty); }
            set { SetProperty(WorkOrderOutDateProperty, value); }
        }

        /// <summary>
        /// Reason on the price adjustment that is created for a part with no prior transactions
        /// under specific unit costing.
        /// </summary>
        private static readonly PropertyInfo<int> PartPriceAdjustmentReasonIDProperty = RegisterProperty<int>(c => c.PartPriceAdjustmentReasonID);
        public int PartPriceAdjustmentReasonID
        {
            get { return GetProperty(PartPriceAdjustmentReasonIDProperty); }
            set { SetProperty(PartPriceAdjustmentReasonIDProperty, value); }
        }
        #endregion

        /// <summary>
        /// CSLA hook that registers this type's rules; the base rules are added first, under
        /// whatever rule set is active at that point.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Switching RuleSet before registering puts every rule below into this named set
            // instead of the default one, so Save(ruleSet) must pass this same name for them to
            // run.
            BusinessRules.RuleSet = "WorkOrderPartIssueImportRuleSet";
            WorkOrderPartIssueImportRuleSet();
        }

        /// <summary>
        /// Registers required, length and range checks on the raw columns, plus lookup rules that
        /// take each code together with its ID property. The rules that combine IDs come after the
        /// rules for their separate parts.
        /// </summary>
        private void WorkOrderPartIssueImportRuleSet()
        {
            BusinessRules.AddRule(new Required(DocumentIDProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.WorkOrderColumnName)));
            // Unlike the other lookups, this one keys on the numeric document ID rather than a
            // code; the trailing false is passed through as given.
            BusinessRules.AddRule(new WorkOrderValidRule(DocumentIDProperty, AssetIDProperty, WorkOrderInDateProperty, WorkOrderOutDateProperty, false));
            BusinessRules.AddRule(new Required(GroupCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairGroupColumnName)));
            BusinessRules.AddRule(new MaxLength(GroupCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairGroupColumnName)));
            BusinessRules.AddRule(new RepairGroupValidRule(GroupCodeProperty, GroupIDProperty));
            BusinessRules.AddRule(new Required(ComponentCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairComponentColumnName)));
            BusinessRules.AddRule(new MaxLength(ComponentCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairComponentColumnName)));
            BusinessRules.AddRule(new RepairComponentWithDescValidRule(ComponentCodeProperty, ComponentDescProperty, ComponentIDProperty));
            BusinessRules.AddRule(new Required(ActionCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairActionColumnName)));
            BusinessRules.AddRule(new MaxLength(ActionCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairActionColumnName)));
            BusinessRules.AddRule(new RepairActionValidRule(ActionCodeProperty, ActionIDProperty));
            // Placed after the group, component and action rules because it takes the three IDs
            // those rules also receive, plus GroupComponentActionID.
            BusinessRules.AddRule(new RepairGroupComponentActionValidRule(GroupIDProperty, ComponentIDProperty, ActionIDProperty, GroupComponentActionIDProperty));
            BusinessRules.AddRule(new Required(ReasonCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairReasonColumnName)));
            BusinessRules.AddRule(new MaxLength(ReasonCodeProperty, 40, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairReasonColumnName)));
            BusinessRules.AddRule(new RepairReasonValidRule(ReasonCodeProperty, ReasonIDProperty));
            BusinessRules.AddRule(new Required(ScheduleCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairScheduleColumnName)));
            BusinessRules.AddRule(new MaxLength(ScheduleCodeProperty, 25, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairScheduleColumnName)));
            BusinessRules.AddRule(new RepairScheduleValidRule(ScheduleCodeProperty, ScheduleIDProperty));
            BusinessRules.AddRule(new Required(IsBillableProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.IsBillableColumnName)));
            // Takes seven properties, including GroupComponentActionID, ReasonID and ScheduleID
            // from the rules above; RepairID here is the value insertion copies onto the issue.
            BusinessRules.AddRule(new RepairValidRule(DocumentIDProperty, GroupComponentActionIDProperty, ReasonIDProperty, ScheduleIDProperty, IsBillableProperty, RepairIDProperty, RepairStatusProperty));
            BusinessRules.AddRule(new Required(PartNumberProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.PartNumberColumnName)));
            BusinessRules.AddRule(new MaxLength(PartNumberProperty, 27, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.PartNumberColumnName)));
            // The part check also receives the storeroom code, and it runs before the storeroom's
            // own required, length and lookup rules below.
            BusinessRules.AddRule(new PartValidRule(PartNumberProperty, StoreroomCodeProperty, PartIDProperty));
            BusinessRules.AddRule(new Required(StoreroomCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.StoreroomColumnName)));
            BusinessRules.AddRule(new MaxLength(StoreroomCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.StoreroomColumnName)));
            BusinessRules.AddRule(new StoreroomValidRule(StoreroomCodeProperty, StoreroomIDProperty));
            // Zero passes this rule; DataPortal_Insert refuses a zero issue quantity separately.
            BusinessRules.AddRule(new MinValue<decimal>(IssueQtyProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.IssueQtyColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(IssueQtyProperty, 999999999.999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.IssueQtyColumnName, 999999999.999)));
            BusinessRules.AddRule(new MinValue<decimal>(ReturnQtyProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.ReturnQtyColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(ReturnQtyProperty, 999999999.999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.ReturnQtyColumnName, 999999999.999)));
            BusinessRules.AddRule(new Required(MaintShopCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.MaintenanceShopColumnName)));
            BusinessRules.AddRule(new MaxLength(MaintShopCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.MaintenanceShopColumnName)));
            BusinessRules.AddRule(new MaintShopValidRule(MaintShopCodeProperty, MaintShopIDProperty));
            // The technician column has no Required rule, only this 101-character cap and the
            // lookup below.
            BusinessRules.AddRule(new MaxLength(TechnicianNameProperty, 101, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.TechnicianColumnName)));
            BusinessRules.AddRule(new TechnicianValidRule(TechnicianNameProperty, EmployeeNumberProperty, TechnicianIDProperty, ImportBehaviourProperty, false));
            BusinessRules.AddRule(new Required(UnitCostProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.UnitCostColumnName)));
            // A minimum of 0.00001, reported through the greater-than message with 0, rejects zero
            // and negative unit costs while allowing five decimal places.
            BusinessRules.AddRule(new MinValue<decimal>(UnitCostProperty, 0.00001M, string.Format(ImportStringResources.ShouldBeGreaterThanMessage, ImportStringResources.UnitCostColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(UnitCostProperty, 999999999.99999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.UnitCostColumnName, 999999999.99999)));
            BusinessRules.AddRule(new Required(ShippingCostProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.ShippingCostColumnName)));
            BusinessRules.AddRule(new MinValue<decimal>(ShippingCostProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.ShippingCostColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(ShippingCostProperty, 999999.99999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.ShippingCostColumnName, 999999.99999)));
            BusinessRules.AddRule(new Required(TaxCostProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.TaxCostColumnName)));
            BusinessRules.AddRule(new MinValue<decimal>(TaxCostProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.TaxCostColumnName, 0)));
            BusinessRules.AddRule(new MaxValue<decimal>(TaxCostProperty, 999999.99999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.TaxCostColumnName, 999999.99999)));
            BusinessRules.AddRule(new Required(MarkupProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.MarkupColumnName)));
            BusinessRules.AddRule(new MinValue<decimal>(MarkupProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.MarkupColumnName, 0)));
            // Caps markup at 999.999 percent; after the division by 100 in insertion, this is at
            // most a factor of about 9.99.
            BusinessRules.AddRule(new MaxValue<decimal>(MarkupProperty, 999.999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.MarkupColumnName, 999.999)));
            BusinessRules.AddRule(new MaxLength(VendorCodeProperty, 25, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.VendorCodeColumnName)));
            BusinessRules.AddRule(new MaxLength(VendorNameProperty, 40, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.VendorNameColumnName)));
            // Both vendor columns are optional; the true flag and the "Inventory" text are passed
            // through as given.
            BusinessRules.AddRule(new VendorValidRule(VendorCodeProperty, VendorNameProperty, PartVendorIDProperty, true, "Inventory"));
        }

        /// <summary>
        /// Creates a new, unsaved instance through the data portal; fill its properties, then call
        /// Save(ruleSet) to validate and insert.
        /// </summary>
        public static WorkOrderPartIssue NewWorkOrderPartImport()
        {
            return DataPortal.Create<WorkOrderPartIssue>();
        }

        /// <summary>
        /// Every save and helper call in this method, including the price adjustment, variance,
        /// part identification, issue, return and authorship, runs inside this one
        /// TransactionScope, so any exception undoes them all.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Default, GlobalConstants.IMPORT_TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Insert()
        {
            try
            {
                // Zero passes the MinValue rule, so it is rejected here together with negative
                // quantities before anything is loaded or saved.
                if (IssueQty <= 0)
                {
                    throw new DataPortalException(string.Format(ImportStringResources.ShouldBeGreaterThanMessage, ImportStringResources.IssueQtyColumnName, 0), this);
                }
                // These audit IDs stay 0 unless a price adjustment or a stock variance is created
                // below; both go to UpdateAuthorship at the end.
                int auditStockID = 0;
                int auditPriceID = 0;
                var workOrderInfo = WorkOrderInfo.GetInfo(DocumentID);
                var parIssue = PartsIssue.NewPartsIssue();
                // The costing method is read once and used for the cost override and the return
                // adjustment; the first-time-part branch reads the same setting again.
                var costingMethodType = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.PartCostingMethodID).Value);
               
                if (IssueQty > 0)
                {
                    // The dates are compared with the stored work order, not with the imported
                    // WorkOrderInDate and WorkOrderOutDate columns.
                    if (IssueDate < workOrderInfo.InDate || IssueDate > workOrderInfo.OutDate)
                    {
                        throw new DataPortalException(string.Format(ImportStringResources.DateTimeBetweenWorkOrderInOutDateMessage, ImportStringResources.IssueDateColumnName, workOrderInfo.InDate, workOrderInfo.OutDate), this);
                    }

                    // Function.ToLocalTime converts the current UTC time, so an issue dated later
                    // than now in local time is refused.
                    if(IssueDate > Function.ToLocalTime(DateTime.UtcNow))
                    {
                        throw new DataPortalException(StringResources.PartIssueCurrentDateValidation, this);
                    }

                    // Available stock depends on the costing setting from GetCostingInfo; it
                    // decides below whether a shortfall variance is needed.
                    var availableQty = GetAvailableQty(PartID);
                    var partPriceSetting = PartPriceSettingInfo.GetInfo(PartID);

                    parIssue.PartsID = (PartID);
                    parIssue.DocumentID = (DocumentID);
                    parIssue.RepairID = RepairID;
                    // Whether the part already has transactions chooses between the first-cost
                    // path and the shortage check; at most one of the two runs.
                    var transactionExists = TransactionInfo.InTransactionIsExists(PartID);
                    if (!transactionExists)
                    {
                        // Only under specific unit costing does a part with no transactions get a
                        // price adjustment. Under other methods such a part skips both branches,
                        // even if it has no stock.
                        if (Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.PartCostingMethodID).Value) == Convert.ToInt32(CostingMethodType.SpecificUnitCost))
                        {
                            // The old unit values are zero because the part has no prior cost. For
                            // example, UnitCost 12.5, TaxCost 1 and ShippingCost 2 become the new
                            // unit price, tax and shipping.
                            decimal oldUnitTaxCost = default(decimal);
                            decimal oldUnitShipping = default(decimal);
                            decimal oldUnitPrice = default(decimal);
                            var partPriceAdjustment = PartPriceAdjustment.NewPartPriceAdjustment();

                            partPriceAdjustment.AdditionalComments = ImportStringResources.PartIssuePartPriceAdjustmentComment;
                            partPriceAdjustment.PartPriceAdjustmentReasonID = PartPriceAdjustmentReasonID;
                            partPriceAdjustment.Qty = IssueQty;
                            partPriceAdjustment.PartID = (PartID);
                            partPriceAdjustment.OldUnitPrice = oldUnitPrice;
                            partPriceAdjustment.OldUnitTaxCost = oldUnitTaxCost;
                            partPriceAdjustment.OldUnitShipping = oldUnitShipping;
                            partPriceAdjustment.NewUnitPrice = UnitCost;
                            partPriceAdjustment.NewUnitTaxCost = TaxCost;
                            partPriceAdjustment.NewUnitShipping = ShippingCost;
                            // Always true here, since this branch only runs when no transaction
                            // exists.
                            partPriceAdjustment.IsNewPart = !transactionExists;
                            partPriceAdjustment.CreatedDate = IssueDate;
                            // Saved before the issue itself so that its ID can be handed to
                            // UpdateAuthorship.
                            auditPriceID = partPriceAdjustment.Save().PartPriceAdjustmentID;

                        }
                    }
                    else if (IssueQty > availableQty)
                    {                        
                        // Reached only for parts that already have transactions when more is
                        // issued than is in stock; the shortfall is booked as a stock variance
                        // before the issue is stored.
                        int transactionId = 0;
                        int partPriceAdjustmentId = 0;
                        int isNewPart = 0;
                        // Returns the last unit cost and fills the transaction ID,
                        // price-adjustment ID and new-part flag through the ref arguments.
                        var lastUnitCost = PartHistoryInfo.GetLastUnitCost(PartID, ref transactionId, ref partPriceAdjustmentId, ref isNewPart);

                        // When the last cost is missing or zero and the history marks a new part,
                        // TransactionHelper updates the part history using those IDs.
                        if (((lastUnitCost == 0) || (lastUnitCost == null)) && (isNewPart != 0))
                        {
                            TransactionHelper.UpdatePartHistory(PartID, transactionId, partPriceAdjustmentId, lastUnitCost);
                        }

                        var partVariance = PartVariance.NewPartVariance();

                        partVariance.PartID = (PartID);
                        partVariance.Count = IssueQty;
                        partVariance.AdjustmentReasonID = AdjustmentReasonID;
                        partVariance.AdditionalComment = String.Format(ImportStringResources.PartVarianceComment,
                                                                        IssueQty,
                                                                        availableQty,
                                                                        ImportStringResources.WorkOrderColumnName,
                                                                        workOrderInfo.DocumentID);
                        // The variance is the shortfall: issuing 10 with 4 available records 6,
                        // while Count holds the full 10.
                        partVariance.Variance = IssueQty - availableQty;                        
                        partVariance = partVariance.Save();
                        // Links the part identification to the variance; the copy returned by Save
                        // is used above so that the new PartVarianceID is known.
                        var partIdentification = PartIdentification.Get(PartID, true);
                        partIdentification.PartVarianceID = partVariance.PartVarianceID;
                        partIdentification.Save();                        
                        auditStockID = partVariance.PartVarianceID;                        
                    }

                    parIssue.Qty = (IssueQty);
                    parIssue.TransactionDate = (IssueDate);
                    parIssue.TechnicianID = TechnicianID;
                    parIssue.MaintShopID = (MaintShopID);
                    // A row markup of 12.5 becomes 0.125: it is rounded to three decimals, then
                    // stored as a fraction. Math.Round on decimal rounds halves to even, so
                    // 12.3445 gives 12.344.
                    if (Markup > 0)
                    {
                        parIssue.Markup = (Math.Round(Markup, 3) / 100);
                    }
                    else
                    {
                        // A zero row markup falls back to the part's own markup when its price
                        // setting marks up by part, and otherwise to the storeroom's default;
                        // neither fallback is divided by 100.
                        if (partPriceSetting.MarkupBy == (int)PartMarkupBy.Part)
                        {
                            parIssue.Markup = (partPriceSetting.Markup);
                        }
                        else
                        {
                            TableLookup.TLStoreroomInfo storeroomInfo = GetTLStoreroomInfo(StoreroomCode);
                            parIssue.Markup = (storeroomInfo.DefaultMarkup);
                            // IsOutSourced is set only on this storeroom path.
                            parIssue.IsOutSourced = storeroomInfo.IsOutsourced;
                        }
                    }
                    parIssue.PartRequestID = 0;
                    parIssue.PartFillID = 0;
                    // Nothing is rejected when the vendor has no warranty unless a vendor was
                    // resolved; a zero PartVendorID skips this block entirely.
                    if (PartVendorID != 0)
                    {
                        // The vendor's warranties are split by which cycle length is present, so a
                        // warranty with both lengths appears in both queries. The queries are
                        // lazy, and each Any and Last call below re-enumerates the list.
                        var partWarranties = PartWarrantyInfoList.GetInfoList(PartID);
                        var partWarrantyDate = partWarranties.Where(partWarranty => partWarranty.VendorID == PartVendorID && partWarranty.WarrantyDateCycleLength != null).Select(partWarranty => partWarranty.PartWarrantyID);
                        var partWarrantyMeter = partWarranties.Where(partWarranty => partWarranty.VendorID == PartVendorID && partWarranty.WarrantyMeterCycleLength != null).Select(partWarranty => partWarranty.PartWarrantyID);

                        // A vendor given on the row must have at least one date or meter warranty
                        // for the part, or the whole import row fails.
                        if (!partWarrantyDate.Any() && !partWarrantyMeter.Any())
                        {
                            throw new DataPortalException(ImportStringResources.PartWarrantyNotFoundForVendor, this);
                        }

                        parIssue.IssueWarranty.AssetID = (workOrderInfo.AssetID);
                        parIssue.IssueWarranty.VendorID = (PartVendorID);
                        parIssue.IssueWarranty.PartID = (PartID);
                        parIssue.IssueWarranty.InQty = (IssueQty);
                        parIssue.IssueWarranty.DocumentID = (workOrderInfo.DocumentID);

                        if (partWarrantyDate.Any())
                        {
                            // When several date warranties match, Last picks the final one in list
                            // order and reloads its details by ID.
                            var partWarrantyInfo = PartWarrantyInfo.GetInfo(partWarrantyDate.Last(), PartID);
                            parIssue.IssueWarranty.WarrantyDateCycle.DateCycleID = Convert.ToInt32(partWarrantyInfo.DateCycleID);

                            // Expiry is IssueDate moved by the cycle length in the cycle's unit,
                            // so a 3-week cycle adds 21 days. An Indefinite cycle is stored as one
                            // year from the issue date, and an unlisted cycle leaves ExpireDate
                            // unset.
                            if (parIssue.IssueWarranty.WarrantyDateCycle.DateCycleID.Equals((int)WarrantyCycle.Months))
                            {
                                parIssue.IssueWarranty.WarrantyDateCycle.ExpireDate = IssueDate.AddMonths(Convert.ToInt32(partWarrantyInfo.WarrantyDateCycleLength));
                            }

                            if (parIssue.IssueWarranty.WarrantyDateCycle.DateCycleID.Equals((int)WarrantyCycle.Days))
                            {
                                parIssue.IssueWarranty.WarrantyDateCycle.ExpireDate = IssueDate.AddDays(Convert.ToInt32(partWarrantyInfo.WarrantyDateCycleLength));
                            }

                            if (parIssue.IssueWarranty.WarrantyDateCycle.DateCycleID.Equals((int)WarrantyCycle.Years))
                            {
                                parIssue.IssueWarranty.WarrantyDateCycle.ExpireDate = IssueDate.AddYears(Convert.ToInt32(partWarrantyInfo.WarrantyDateCycleLength));
                            }

                            if (parIssue.IssueWarranty.WarrantyDateCycle.DateCycleID.Equals((int)WarrantyCycle.Weeks))
                            {
                                parIssue.IssueWarranty.WarrantyDateCycle.ExpireDate = IssueDate.AddDays(Convert.ToInt32(partWarrantyInfo.WarrantyDateCycleLength)*7);
                            }

                            if (parIssue.IssueWarranty.WarrantyDateCycle.DateCycleID.Equals((int)WarrantyCycle.Indefinite))
                            {
                                parIssue.IssueWarranty.WarrantyDateCycle.ExpireDate = IssueDate.AddYears(1);
                            }
                        }

                        if (partWarrantyMeter.Any())
                        {
                            // As with date warranties, the last matching meter warranty is the one
                            // used.
                            var partWarrantyInfo = PartWarrantyInfo.GetInfo(Convert.ToInt32(partWarrantyMeter.Last()), PartID);
                            parIssue.IssueWarranty.WarrantyMeterCycle.MeterTypeID = Convert.ToInt32(partWarrantyInfo.MeterTypeID);

                            if (workOrderInfo.WorkOrderMeterInfoList.Count > 0)
                            {
                                // Meter expiry adds the length to the work order's first meter
                                // reading, so a length of 5000 at reading 12000 expires at 17000;
                                // with no readings, the expiry is the length alone.
                                parIssue.IssueWarranty.WarrantyMeterCycle.ExpireReading = Convert.ToInt32(partWarrantyInfo.WarrantyMeterCycleLength) + workOrderInfo.WorkOrderMeterInfoList[0].Reading;
                            }
                            else
                            {
                                parIssue.IssueWarranty.WarrantyMeterCycle.ExpireReading = Convert.ToInt32(partWarrantyInfo.WarrantyMeterCycleLength);
                            }
                        }
                    }
                    if (costingMethodType == CostingMethodType.SpecificUnitCost)
                    {
                        decimal unitTaxCost = default(decimal);
                        decimal unitShipping = default(decimal);
                        decimal unitCost = default(decimal);
                        // Looks up the part's current unit cost and returns its per-unit tax and
                        // shipping through the ref arguments.
                        var currentPartCost = TransactionInfoHelper.GetCurrentPartCostInfo(PartID, (int)costingMethodType, ref unitTaxCost, ref unitShipping, ref unitCost);
                        //update unit cost,taxcost & shiiping if the part cost is different from where import off the part
                        if (!currentPartCost.Equals(UnitCost) || !unitShipping.Equals(ShippingCost) || !unitTaxCost.Equals(TaxCost))
                        {
                            // A difference in any one of the three values passes all three row
                            // costs and marks the issue overridden; only a full match leaves the
                            // stored cost in effect.
                            parIssue.PassedUnitCost = UnitCost;
                            parIssue.PassedUnitShippingCost = ShippingCost;
                            parIssue.PassedUnitTaxCost = TaxCost;
                            parIssue.IsCostOverridden = true;
                        }
                    }
                    // UpdatePartIssue stores the issue; its returned copy carries the PartsIssueID
                    // that the return step and authorship use.
                    parIssue = BusinessHelper.UpdatePartIssue(parIssue, null, null);

                }
                // A return always applies to the issue created in this same call, never to an
                // earlier one.
                if (ReturnQty > 0)
                {
                    if (parIssue.PartsIssueID > 0)
                    {
                        // Reloaded so that the checks use the stored quantity and transaction
                        // date.
                        PartsIssue partsIssue = PartsIssue.GetPartsIssue(parIssue.PartsIssueID);
                        Adjustment adjustment = null;
                        // Returning more than was issued is refused; returning the full amount is
                        // allowed and can trigger warranty cleanup later.
                        if (ReturnQty > partsIssue.Qty)
                        {
                            throw new DataPortalException(string.Format(ImportStringResources.GreaterThanMessage, ImportStringResources.ReturnQtyColumnName, ImportStringResources.IssueQtyColumnName), this);
                        }

                        if (ReturnDate == DateTime.MinValue)
                        {
                            throw new DataPortalException(string.Format(ImportStringResources.IsRequiredMessage, 
                                ImportStringResources.ReturnDateColumnName, ImportStringResources.IssueQtyColumnName), this);
                        }

                        if(ReturnDate < partsIssue.TransactionDate)
                        {
                            throw new DataPortalException(string.Format(ImportStringResources.GreaterThanEqualToMessage,
                                ImportStringResources.ReturnDateColumnName, ImportStringResources.IssueDateColumnName), this);
                        }

                        if (ReturnDate < workOrderInfo.InDate || ReturnDate > workOrderInfo.OutDate)
                        {
                            throw new DataPortalException(string.Format(ImportStringResources.DateTimeBetweenWorkOrderInOutDateMessage, ImportStringResources.ReturnDateColumnName, workOrderInfo.InDate, workOrderInfo.OutDate), this);
                        }
                        // These two fields drive the return handling in UpdatePartIssue and the
                        // adjustment amounts below.
                        partsIssue.CurrentReturnToInventoryQty = ReturnQty;
                        partsIssue.ReturnedDate = ReturnDate;
                        //Adjustment
                        if (partsIssue.StatementID != null && BusinessHelper.CheckAccountSettingBillingAdjustmentToAsset())
                        {
                            // A billing adjustment is built only when the issue is already on a
                            // statement and the account setting enables adjustments; otherwise
                            // adjustment stays null.
                            int accountChargeTypeId = BillingInfo.GetInfo(workOrderInfo.AssetOrganization, StringResources.WOAccountingChargeOrganization).AccountChargeTypeID;
                            decimal originalAmount = default(decimal);
                            decimal appliedAmount = default(decimal);
                            string reason = string.Empty;

                            var partIssueTransactionList = TransactionInfoList.GetInfoList(partsIssue.PartsID, partsIssue.PartsIssueID, (int)InventoryTransactionType.PartsIssue);
                            if (costingMethodType == CostingMethodType.FIFO)
                            {
                                // FIFO: the original amount is the whole issue's cost with markup,
                                // rounded to 5 places. The credit is the FIFO cost of the returned
                                // units times (1 + markup), negated.
                                originalAmount = Math.Round(BussinessInfoHelper.GetTotalOldPartIssueCost(partIssueTransactionList, 0) * (1 + partsIssue.Markup), 5);
                                appliedAmount = (BussinessInfoHelper.CalculateReturnItemCostForFIFO(partIssueTransactionList, partsIssue.CurrentReturnToInventoryQty) *
                                    (1 + partsIssue.Markup)) * -1;
                                reason = string.Format(StringResources.ReasonForAdjustmentPartIssue, workOrderInfo.DocumentID, partsIssue.StatementID, String.Format("{0:0.000}", partsIssue.Qty), originalAmount, partsIssue.PartNumber, partsIssue.PartsIssueID, partsIssue.CurrentReturnToInventoryQty);
                            }
                            else
                            {
                                // Other methods use the average cost of the first transaction's
                                // receipt, so originalAmount is a per-unit price. A cost of 20
                                // with markup 0.1 gives 22, and returning 3 credits -66. An empty
                                // transaction list makes the [0] index throw, which rolls back the
                                // row.
                                originalAmount = Math.Round(BussinessInfoHelper.GetAveragePartIssueCost(partIssueTransactionList[0].ReceiptTransactionID.Value) * (1 + partsIssue.Markup), 5);
                                appliedAmount = originalAmount * (partsIssue.CurrentReturnToInventoryQty) *  -1;
                                // This reason shows the total as the per-unit amount times
                                // NetIssuedQty, whereas the FIFO reason shows the whole-issue
                                // amount directly.
                                reason = string.Format(StringResources.ReasonForAdjustmentPartIssue, workOrderInfo.DocumentID, partsIssue.StatementID, String.Format("{0:0.000}", partsIssue.Qty), originalAmount * (partsIssue.NetIssuedQty), partsIssue.PartNumber, partsIssue.PartsIssueID, partsIssue.CurrentReturnToInventoryQty);
                            }

                            // The adjustment is tied to the work order document type and carries
                            // the work order's department, organization and asset with the
                            // negative amount.
                            adjustment = BusinessHelper.FillAdjustmentDetails(Convert.ToInt32(AdjustmentDocumentType.WorkOrder), workOrderInfo.DepartmentID, workOrderInfo.AssetOrganization, workOrderInfo.AssetID, accountChargeTypeId, reason, appliedAmount);
                        }

                        // Stores the return together with the optional adjustment; the warranty
                        // cleanup then works on the returned copy.
                        partsIssue = BusinessHelper.UpdatePartIssue(partsIssue, null, adjustment);
                        UpdateReturnWarranty(partsIssue);
                    }
                    else
                    {
                        // Reached when the issue step produced no positive PartsIssueID, so the
                        // return has nothing to attach to.
                        throw new DataPortalException("Parts Issue Id not found for the return request.", this);
                    }
                }

                // Runs whether or not a return happened. The boolean tells it whether one was
                // processed, and each audit ID is 0 when no price adjustment or variance was made.
                BusinessHelper.UpdateAuthorship("WorkOrderPartIssue", parIssue.PartsIssueID, CreatedDate, ModifiedDate, ReturnCreatedDate, ReturnModifiedDate,
                    (ReturnQty > 0), auditStockID, auditPriceID);
            }
            catch (Exception ex)
            {
                // Validation exceptions are rethrown without logging, so broken rules reach the
                // caller. All other errors are logged and rethrown, which rolls back the
                // transaction.
                if (!(ex is Csla.Rules.ValidationException))
                {
                    Application.Common.Logger.Error(ex);
                    throw;
                }
                throw;
            }
        }

        /// <summary>
        /// Switches the active rule set, reruns all of its rules, then saves. CSLA's Save refuses
        /// an invalid object, so broken rules stop the save before DataPortal_Insert runs. The rule
        /// set stays switched afterwards.
        /// </summary>
        public WorkOrderPartIssue Save(String ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return Save();
        }

        /// <summary>
        /// Looks up the storeroom by its code; it is called only on the markup fallback path.
        /// </summary>
        private TableLookup.TLStoreroomInfo GetTLStoreroomInfo(string storeroom)
        {
            return TableLookup.TLStoreroomInfo.GetInfo(storeroom, true);
        }

        /// <summary>
        /// Available quantity for the part under the costing setting from GetCostingInfo, which is
        /// a separate setting lookup from the PartCostingMethodID read in DataPortal_Insert.
        /// </summary>
        private decimal GetAvailableQty(int partID)
        {
            var costingID = Convert.ToInt32(ApplicationSettingsInfo.GetCostingInfo().Value);

            return TransactionInfoList.GetAvailableQty(partID, costingID);
        }

        private void UpdateReturnWarranty(PartsIssue partsIssue)
        {
            // Acts only on a full return, when the quantity returned just now equals the net
            // issued quantity.
            if (partsIssue.CurrentReturnToInventoryQty == partsIssue.NetIssuedQty)
            {
                // The list covers the whole part, so entries belonging to other issues are skipped
                // by their PartsIssueID.
                ReturnWarrantyList returnWarrantyObject = ReturnWarrantyList.GetReturnWarrantyList(partsIssue.PartsID);
                if (returnWarrantyObject.Count > 0)
                {
                    // Walks backwards so that removing an entry does not shift the entries still
                    // to be visited.
                    for (int i = returnWarrantyObject.Count - 1; i >= 0; i--)
                    {
                        if (returnWarrantyObject[i].PartsIssueID == partsIssue.PartsIssueID)
                        {
                            // Entries already linked to an invoice are kept; only uninvoiced ones
                            // for this issue are removed.
                            if (returnWarrantyObject[i].InvoiceID == null)
                            {
                                returnWarrantyObject.Remove(returnWarrantyObject[i]);
                            }

                        }
                    }
                    // Saved whenever the list was non-empty, even if no entry was removed.
                    returnWarrantyObject.Save();
                }
            }
        }
    }
}
