/*
 * Validates one imported sublet row and writes it as a new Sublet record. Each property holds one
 * import column, and code columns sit beside ID properties that custom lookup rules receive.
 * AddBusinessRules registers every rule under the named set "SubletMasterImportRuleSet": required,
 * length and range checks plus those lookup and cross-field rules. A caller creates the object
 * through NewSubletImport, fills the columns and calls Save(ruleSet), which picks the rule set and
 * checks it before CSLA saves. For a new object the save reaches DataPortal_Insert, which copies
 * and rounds the values into a Sublet, saves it and records authorship inside one transaction
 * scope.
 */
#region Using
using FASTER.Application;
using FASTER.Application.Common;
using System;
using System.Data.SqlClient;
using System.Linq.Expressions;
using Csla;
using Csla.Data;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common.Import;
using FASTER.Business.Helper;
using FASTER.Business.Maintenance;
#endregion

namespace FASTER.Business.Import
{
    /// <summary>
    /// Marked serializable because CSLA's data portal may copy the object between client and server
    /// when it creates or saves it.
    /// </summary>
    [Serializable]
    public class SubletMaster : BusinessBase<SubletMaster>
    {
        #region Properties

        /// <summary>
        /// Only CheckPurchaseOrderHasTotalAmountRule reads the import mode, together with the
        /// subtotal, tax and purchase order account ID; the insert does not copy it.
        /// </summary>
        private static readonly PropertyInfo<ImportMode> ImportBehaviourProperty = RegisterProperty<ImportMode>(c => c.ImportBehaviour);
        public ImportMode ImportBehaviour
        {

            get { return GetProperty(ImportBehaviourProperty); }

            set { SetProperty(ImportBehaviourProperty, value); }
        }

        /// <summary>
        /// Required, then passed to WorkOrderValidRule with AssetID and both work order dates;
        /// RepairValidRule receives it again as its first input.
        /// </summary>
        private static readonly PropertyInfo<int> WorkOrderProperty = RegisterProperty<int>(c => c.WorkOrder);
        public int WorkOrder
        {
            get { return GetProperty(WorkOrderProperty); }
            set { SetProperty(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Neither work order date has a Required rule; both go to WorkOrderValidRule and to
        /// SubletDateTimeValidRule, which also receives the delivered and returned times.
        /// </summary>
        private static readonly PropertyInfo<DateTime> WorkOrderInDateProperty = RegisterProperty<DateTime>(c => c.WorkOrderInDate);
        public DateTime WorkOrderInDate
        {
            get { return GetProperty(WorkOrderInDateProperty); }
            set { SetProperty(WorkOrderInDateProperty, value); }
        }

        /// <summary>
        /// Nullable like DateTimeReturned, so a row may leave it empty.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> WorkOrderOutDateProperty = RegisterProperty<DateTime?>(c => c.WorkOrderOutDate);
        public DateTime? WorkOrderOutDate
        {
            get { return GetProperty(WorkOrderOutDateProperty); }
            set { SetProperty(WorkOrderOutDateProperty, value); }
        }

        /// <summary>
        /// Passed to WorkOrderValidRule only; the insert does not copy it to the sublet.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Copied to sublet.RepairID on insert; within this class only its setter writes it, and
        /// RepairValidRule receives it as one of its outputs alongside RepairStatus.
        /// </summary>
        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            set { SetProperty(RepairIDProperty, value); }
        }

        /// <summary>
        /// Read by RepairValidRule, SubletDateTimeValidRule and InvoiceNumberValidRule, so a change
        /// in repair status can affect the date and invoice checks; it is not copied on insert.
        /// </summary>
        private static readonly PropertyInfo<string> RepairStatusProperty = RegisterProperty<string>(c => c.RepairStatus);
        public string RepairStatus
        {
            get { return GetProperty(RepairStatusProperty); }
            set { SetProperty(RepairStatusProperty, value); }
        }

        /// <summary>
        /// Group, component and action codes are each limited to three characters, and each has an
        /// ID property that its lookup rule receives.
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

        private static readonly PropertyInfo<string> ComponentCodeProperty = RegisterProperty<string>(c => c.ComponentCode);
        public string ComponentCode
        {
            get { return GetProperty(ComponentCodeProperty); }
            set { SetProperty(ComponentCodeProperty, value); }
        }

        /// <summary>
        /// Has no Required or length rule; only RepairComponentWithDescValidRule receives it, with
        /// the component code and ComponentID.
        /// </summary>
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

        /// <summary>
        /// Comes from no import column; RepairGroupComponentActionValidRule takes it with the
        /// group, component and action IDs, and RepairValidRule takes it afterwards.
        /// </summary>
        private static readonly PropertyInfo<int> GroupComponentActionIDProperty = RegisterProperty<int>(c => c.GroupComponentActionID);
        public int GroupComponentActionID
        {
            get { return GetProperty(GroupComponentActionIDProperty); }
            set { SetProperty(GroupComponentActionIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ReasonProperty = RegisterProperty<string>(c => c.Reason);
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
            set { SetProperty(ReasonProperty, value); }
        }

        private static readonly PropertyInfo<int> ReasonIDProperty = RegisterProperty<int>(c => c.ReasonID);
        public int ReasonID
        {
            get { return GetProperty(ReasonIDProperty); }
            set { SetProperty(ReasonIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ScheduleProperty = RegisterProperty<string>(c => c.Schedule);
        public string Schedule
        {
            get { return GetProperty(ScheduleProperty); }
            set { SetProperty(ScheduleProperty, value); }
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
        /// Copied to sublet.VenderID on insert, and also the first input of PurchaseOrderValidRule.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);
        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
            set { SetProperty(PurchaseOrderNumberProperty, value); }
        }

        /// <summary>
        /// Registered as int while the property is int?, so the getter converts the stored int and
        /// never returns null; the insert copies it to sublet.PurchaseOrderID.
        /// </summary>
        private static readonly PropertyInfo<int> PurchaseOrderIDProperty = RegisterProperty<int>(c => c.PurchaseOrderID);
        public int? PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
            set { SetProperty<int?>(PurchaseOrderIDProperty, value); }
        }

        private static readonly PropertyInfo<string> AccountNumberProperty = RegisterProperty<string>(c => c.AccountNumber);
        public string AccountNumber
        {
            get { return GetProperty(AccountNumberProperty); }
            set { SetProperty(AccountNumberProperty, value); }
        }

        /// <summary>
        /// Required, then checked by BudgetYearValidRule with AccountNumber and CreatedDate, and
        /// used again by PurchaseOrderAccountValidRule.
        /// </summary>
        private static readonly PropertyInfo<int> BudgetYearProperty = RegisterProperty<int>(c => c.BudgetYear);
        public int BudgetYear
        {
            get { return GetProperty(BudgetYearProperty); }
            set { SetProperty(BudgetYearProperty, value); }
        }

        private static readonly PropertyInfo<int> BudgetIDProperty = RegisterProperty<int>(c => c.BudgetID);
        public int BudgetID
        {
            get { return GetProperty(BudgetIDProperty); }
            set { SetProperty(BudgetIDProperty, value); }
        }

        /// <summary>
        /// Copied to the sublet on insert and also handed to CheckPurchaseOrderHasTotalAmountRule.
        /// </summary>
        private static readonly PropertyInfo<int> PurchaseOrderAccountIDProperty = RegisterProperty<int>(c => c.PurchaseOrderAccountID);
        public int PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
            set { SetProperty(PurchaseOrderAccountIDProperty, value); }
        }

        /// <summary>
        /// Required and copied to sublet.DeliveredDate; DateTimeReturned is nullable, has no
        /// Required rule and goes to ReturnDate.
        /// </summary>
        private static readonly PropertyInfo<DateTime> DateTimeDeliveredProperty = RegisterProperty<DateTime>(c => c.DateTimeDelivered);
        public DateTime DateTimeDelivered
        {
            get { return GetProperty(DateTimeDeliveredProperty); }
            set { SetProperty(DateTimeDeliveredProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> DateTimeReturnedProperty = RegisterProperty<DateTime?>(c => c.DateTimeReturned);
        public DateTime? DateTimeReturned
        {
            get { return GetProperty(DateTimeReturnedProperty); }
            set { SetProperty(DateTimeReturnedProperty, value); }
        }

        /// <summary>
        /// Required because PurchaseOrderValidRule and BudgetYearValidRule both take it; after the
        /// sublet is saved it is passed with ModifiedDate to UpdateAuthorship.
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

        /// <summary>
        /// Up to 20 characters; it has no Required rule of its own, and InvoiceNumberValidRule
        /// checks it against RepairStatus.
        /// </summary>
        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(c => c.InvoiceNumber);
        public string InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
            set { SetProperty(InvoiceNumberProperty, value); }
        }

        /// <summary>
        /// Entered as a percentage between 0 and 999.999; the insert rounds it and divides by 100
        /// before storing.
        /// </summary>
        private static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(c => c.Markup);
        public decimal Markup
        {
            get { return GetProperty(MarkupProperty); }
            set { SetProperty(MarkupProperty, value); }
        }

        /// <summary>
        /// Allows up to 9999999.9999 by rule, but the insert rounds it to three decimal places like
        /// the cost fields.
        /// </summary>
        private static readonly PropertyInfo<decimal> LaborHoursProperty = RegisterProperty<decimal>(c => c.LaborHours);
        public decimal LaborHours
        {
            get { return GetProperty(LaborHoursProperty); }
            set { SetProperty(LaborHoursProperty, value); }
        }

        private static readonly PropertyInfo<decimal> LaborCostProperty = RegisterProperty<decimal>(c => c.LaborCost);
        public decimal LaborCost
        {
            get { return GetProperty(LaborCostProperty); }
            set { SetProperty(LaborCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> PartCostProperty = RegisterProperty<decimal>(c => c.PartCost);
        public decimal PartCost
        {
            get { return GetProperty(PartCostProperty); }
            set { SetProperty(PartCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> OtherCostProperty = RegisterProperty<decimal>(c => c.OtherCost);
        public decimal OtherCost
        {
            get { return GetProperty(OtherCostProperty); }
            set { SetProperty(OtherCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        private static readonly PropertyInfo<decimal> SubTotalProperty = RegisterProperty<decimal>(c => c.SubTotal);
        public decimal SubTotal
        {
            get { return GetProperty(SubTotalProperty); }
            set { SetProperty(SubTotalProperty, value); }
        }

        /// <summary>
        /// Passed only to CostValidRule, as its last argument after the cost parts, markup and
        /// subtotal.
        /// </summary>
        private static readonly PropertyInfo<decimal> TotalProperty = RegisterProperty<decimal>(c => c.Total);
        public decimal Total
        {
            get { return GetProperty(TotalProperty); }
            set { SetProperty(TotalProperty, value); }
        }

        #endregion

        #region Business Rules
        /// <summary>
        /// Overrides default validation rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Called before RuleSet changes, so any rules the base adds go to the default rule set
            // rather than the import set.
            base.AddBusinessRules();

            // From here on every AddRule call registers into this named set, so these rules run
            // only while the active RuleSet is "SubletMasterImportRuleSet", which Save(ruleSet)
            // arranges when given that name.
            BusinessRules.RuleSet = "SubletMasterImportRuleSet";
            SubletMasterImportRuleSet();
        }

        private void SubletMasterImportRuleSet()
        {
            #region  WorkOrder

            //WorkOrder
            BusinessRules.AddRule(new Required(WorkOrderProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.WorkOrderColumnName)));
            // The work order check reads four properties: the number, AssetID and both work order
            // dates.
            BusinessRules.AddRule(new WorkOrderValidRule(WorkOrderProperty, AssetIDProperty, WorkOrderInDateProperty, WorkOrderOutDateProperty, false));

            #endregion

            #region Sublet

            //Group Code
            BusinessRules.AddRule(new Required(GroupCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairGroupColumnName)));
            // Messages come from the shared MaxLengthMessage format filled with the column name,
            // so each column reports its own label.
            BusinessRules.AddRule(new MaxLength(GroupCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairGroupColumnName)));
            // Receives GroupID along with the code; the combined group-component-action rule below
            // takes that ID.
            BusinessRules.AddRule(new RepairGroupValidRule(GroupCodeProperty, GroupIDProperty));

            //Component
            BusinessRules.AddRule(new Required(ComponentCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairComponentColumnName)));
            BusinessRules.AddRule(new MaxLength(ComponentCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairComponentColumnName)));
            // The component lookup receives both code and description, plus ComponentID.
            BusinessRules.AddRule(new RepairComponentWithDescValidRule(ComponentCodeProperty, ComponentDescProperty, ComponentIDProperty));

            //Action
            BusinessRules.AddRule(new Required(ActionCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairActionColumnName)));
            BusinessRules.AddRule(new MaxLength(ActionCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairActionColumnName)));
            // The combined rule added after this line takes GroupID, ComponentID and ActionID, the
            // ID properties handed to the three lookup rules above it, plus
            // GroupComponentActionID.
            BusinessRules.AddRule(new RepairActionValidRule(ActionCodeProperty, ActionIDProperty));

            //Group Component Action Validation
            BusinessRules.AddRule(new RepairGroupComponentActionValidRule(GroupIDProperty, ComponentIDProperty, ActionIDProperty, GroupComponentActionIDProperty));

            //Reason
            BusinessRules.AddRule(new Required(ReasonProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairReasonColumnName)));
            // Reason text is limited to 40 characters.
            BusinessRules.AddRule(new MaxLength(ReasonProperty, 40, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairReasonColumnName)));
            BusinessRules.AddRule(new RepairReasonValidRule(ReasonProperty, ReasonIDProperty));

            //Schedule
            BusinessRules.AddRule(new Required(ScheduleProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairScheduleColumnName)));
            // Schedule text is limited to 25 characters.
            BusinessRules.AddRule(new MaxLength(ScheduleProperty, 25, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairScheduleColumnName)));
            // After IsBillable, RepairValidRule takes the work order, group-component-action ID,
            // reason ID, schedule ID and billable flag, and also receives RepairID and
            // RepairStatus.
            BusinessRules.AddRule(new RepairScheduleValidRule(ScheduleProperty, ScheduleIDProperty));

            //IsBillable
            BusinessRules.AddRule(new Required(IsBillableProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.IsBillableColumnName)));

            //Repair
            BusinessRules.AddRule(new RepairValidRule(WorkOrderProperty, GroupComponentActionIDProperty, ReasonIDProperty, ScheduleIDProperty, IsBillableProperty, RepairIDProperty, RepairStatusProperty));

            #endregion

            #region Vendor

            //VendorCode
            BusinessRules.AddRule(new Required(VendorCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.VendorCodeColumnName)));
            // Vendor code is limited to 25 characters and vendor name to 40.
            BusinessRules.AddRule(new MaxLength(VendorCodeProperty, 25, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.VendorCodeColumnName)));

            //VendorName
            BusinessRules.AddRule(new Required(VendorNameProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.VendorNameColumnName)));
            // VendorValidRule then gets code, name, VendorID, the flag true and the literal
            // "Sublet".
            BusinessRules.AddRule(new MaxLength(VendorNameProperty, 40, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.VendorNameColumnName)));

            //Vendor validation
            BusinessRules.AddRule(new VendorValidRule(VendorCodeProperty, VendorNameProperty, VendorIDProperty, true, "Sublet"));

            #endregion

            #region Purchase Order

            //PurchaseOrderNumberProperty
            BusinessRules.AddRule(new Required(PurchaseOrderNumberProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.PurchaseOrderNumberColumnName)));
            // Purchase order number is limited to 15 characters.
            BusinessRules.AddRule(new MaxLength(PurchaseOrderNumberProperty, 15, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.PurchaseOrderNumberColumnName)));

            //CreatedDateProperty
            BusinessRules.AddRule(new Required(CreatedDateProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.CreatedDateColumnName)));

            //PurchaseOrder Validation with vendorID, poNumber, createdDate, Account Number and PurchaseOrderID
            BusinessRules.AddRule(new PurchaseOrderValidRule(VendorIDProperty, PurchaseOrderNumberProperty, CreatedDateProperty, AccountNumberProperty, PurchaseOrderIDProperty));

            #endregion

            #region Account Number

            //AccountNumber
            BusinessRules.AddRule(new Required(AccountNumberProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.AccountNumberColumnName)));
            // Account number allows up to 60 characters, and AccountNumberValidRule,
            // BudgetYearValidRule and PurchaseOrderAccountValidRule all receive it.
            BusinessRules.AddRule(new MaxLength(AccountNumberProperty, 60, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.AccountNumberColumnName)));

            //Account Number Validation
            BusinessRules.AddRule(new AccountNumberValidRule(AccountNumberProperty));
            #endregion

            #region Budget Year
            // BudgetYear
            BusinessRules.AddRule(new Required(BudgetYearProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.BudgetYearColumnName)));

            //Budget Year Validation with budget year and account number
            BusinessRules.AddRule(new BudgetYearValidRule(BudgetYearProperty, AccountNumberProperty, CreatedDateProperty, false, BudgetIDProperty));
            #endregion

            #region Purchase Order Account
            //Validate Purchase Order Account with PO ID, Account Number and Budget Year
            BusinessRules.AddRule(new PurchaseOrderAccountValidRule(PurchaseOrderIDProperty, AccountNumberProperty, BudgetYearProperty, PurchaseOrderAccountIDProperty));
            #endregion

            #region Sublet

            //DateTimeDelivered
            BusinessRules.AddRule(new Required(DateTimeDeliveredProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.DateTimeDeliveredColumnName)));
            // Besides the four dates, this rule receives RepairStatus. Each cost value below is
            // Required with a minimum of 0 and its own maximum: for example TaxCost up to
            // 999999.999, Markup up to 999.999 and SubTotal up to 999999999999.999. CostValidRule
            // then receives all cost parts with markup, subtotal and total.
            BusinessRules.AddRule(new SubletDateTimeValidRule(DateTimeDeliveredProperty, DateTimeReturnedProperty, WorkOrderInDateProperty, WorkOrderOutDateProperty, RepairStatusProperty));

            //LaborHours 
            BusinessRules.AddRule(new Required(LaborHoursProperty));

            //LaborCost 
            BusinessRules.AddRule(new Required(LaborCostProperty));

            //PartCost 
            BusinessRules.AddRule(new Required(PartCostProperty));

            //OtherCost 
            BusinessRules.AddRule(new Required(OtherCostProperty));

            //TaxCost 
            BusinessRules.AddRule(new Required(TaxCostProperty));

            //SubTotal 
            BusinessRules.AddRule(new Required(SubTotalProperty));

            //Markup 
            BusinessRules.AddRule(new Required(MarkupProperty));

            //LaborHours Min
            BusinessRules.AddRule(new MinValue<decimal>(LaborHoursProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.LaborHoursColumnName, Convert.ToString(0))));

            //LaborHours Max
            BusinessRules.AddRule(new MaxValue<decimal>(LaborHoursProperty, 9999999.9999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.LaborHoursColumnName, Convert.ToString(9999999.9999))));

            //LaborCost Min
            BusinessRules.AddRule(new MinValue<decimal>(LaborCostProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.LaborCostColumnName, Convert.ToString(0))));

            //LaborCost Max
            BusinessRules.AddRule(new MaxValue<decimal>(LaborCostProperty, 999999999.999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.LaborCostColumnName, Convert.ToString(999999999.999))));

            //PartCost Min
            BusinessRules.AddRule(new MinValue<decimal>(PartCostProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.PartCostColumnName, Convert.ToString(0))));

            //PartCost Max
            BusinessRules.AddRule(new MaxValue<decimal>(PartCostProperty, 999999999.999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.PartCostColumnName, Convert.ToString(999999999.999))));

            //OtherCost Min
            BusinessRules.AddRule(new MinValue<decimal>(OtherCostProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.OtherCostColumnName, Convert.ToString(0))));

            //OtherCost Max
            BusinessRules.AddRule(new MaxValue<decimal>(OtherCostProperty, 999999999.999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.OtherCostColumnName, Convert.ToString(999999999.999))));

            //SubTotal Min
            BusinessRules.AddRule(new MinValue<decimal>(SubTotalProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.SubTotalColumnName, Convert.ToString(0))));

            //SubTotal Max
            BusinessRules.AddRule(new MaxValue<decimal>(SubTotalProperty, 999999999999.999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.SubTotalColumnName, Convert.ToString(999999999999.999))));

            //TaxCost Min
            BusinessRules.AddRule(new MinValue<decimal>(TaxCostProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.TaxCostColumnName, Convert.ToString(0))));

            //TaxCost Max
            BusinessRules.AddRule(new MaxValue<decimal>(TaxCostProperty, 999999.999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.TaxCostColumnName, Convert.ToString(999999.999))));

            //Markup Min
            BusinessRules.AddRule(new MinValue<decimal>(MarkupProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.MarkupColumnName, Convert.ToString(0))));

            //Markup Max
            BusinessRules.AddRule(new MaxValue<decimal>(MarkupProperty, 999.999M, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.MarkupColumnName, Convert.ToString(999.999))));

            //Validate, Calculate data for all cost parameters
            BusinessRules.AddRule(new CostValidRule(LaborCostProperty, PartCostProperty, OtherCostProperty, TaxCostProperty, MarkupProperty, SubTotalProperty, TotalProperty));

            //Validate that purchase order has a total amount
            BusinessRules.AddRule(new CheckPurchaseOrderHasTotalAmountRule(SubTotalProperty, TaxCostProperty, PurchaseOrderAccountIDProperty, ImportBehaviourProperty));

            //Check Invoice Number and Invoice Number Max Length
            BusinessRules.AddRule(new MaxLength(InvoiceNumberProperty, 20, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.InvoiceNumberColumnName)));

            //Check Invoice Number Required and Valid or not
            BusinessRules.AddRule(new InvoiceNumberValidRule(RepairStatusProperty, InvoiceNumberProperty));
            #endregion
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates the object through the CSLA data portal instead of a constructor, so framework
        /// create logic runs and the object starts out marked new.
        /// </summary>
        public static SubletMaster NewSubletImport()
        {
            return DataPortal.Create<SubletMaster>();
        }

        #endregion

        #region DataAccess

        /// <summary>
        /// The sublet save and the authorship update run in the same TransactionScope, so they
        /// commit together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            try
            {
                // A fresh Sublet is built for every insert; this object's values are copied onto
                // it field by field.
                Sublet sublet = Sublet.NewSublet();

                sublet.RepairID = RepairID;
                sublet.VenderID = VendorID;
                // Every imported sublet gets the ExistingPurchaseOrder payment type and starts
                // unmarked for payment.
                sublet.PaymentTypeID = (int)PaymentType.ExistingPurchaseOrder; //Payment Type
                sublet.PurchaseOrderID = PurchaseOrderID;
                sublet.DeliveredDate = DateTimeDelivered;
                sublet.ReturnDate = DateTimeReturned;
                sublet.InvoiceNumber = InvoiceNumber;
                sublet.IsMarkedForPayment = false;
                // Math.Round with no mode uses banker's rounding to three places: 1.2345 becomes
                // 1.234 and 1.2355 becomes 1.236.
                sublet.LaborHours = Math.Round(LaborHours, 3);
                sublet.LaborCost = Math.Round(LaborCost, 3);
                sublet.PartCost = Math.Round(PartCost, 3);
                sublet.OtherCost = Math.Round(OtherCost, 3);
                sublet.SubTotalCost = Math.Round(SubTotal, 3);
                sublet.TaxCost = Math.Round(TaxCost, 3);
                // Markup is stored as a fraction: 12.5 becomes 0.125, and 7.0005 rounds to 7.000
                // before dividing, giving 0.07.
                sublet.Markup = Math.Round(Markup, 3) / 100;
                sublet.PurchaseOrderAccountID = PurchaseOrderAccountID;
                // CSLA's Save returns the saved instance, so the variable is reassigned and the
                // following authorship call reads SubletID from it, tagged "SubletMaster" with
                // this row's CreatedDate and ModifiedDate.
                sublet = sublet.Save();

                //update authorship
                BusinessHelper.UpdateAuthorship("SubletMaster", sublet.SubletID, CreatedDate, ModifiedDate, null, null, false, 0, 0);
            }
            catch (Exception ex)
            {
                // A ValidationException is rethrown without logging, so the insert fails when one
                // occurs. Any other exception is logged first and then rethrown with its original
                // stack, which lets the TransactionScope roll back.
                if (!(ex is ValidationException))
                {
                    Logger.Error(ex);
                    throw;
                }
                throw;
            }
        }

        /// <summary>
        /// Use this overload, with "SubletMasterImportRuleSet" as the name, to validate and persist
        /// an import row.
        /// </summary>
        public SubletMaster Save(string ruleSet)
        {
            // The chosen rule set stays active on the object after this call returns.
            BusinessRules.RuleSet = ruleSet;
            // Checks every rule in the active set across all properties, not only ones whose
            // values changed.
            BusinessRules.CheckRules();
            // CSLA throws a ValidationException here when any error rule is broken; otherwise a
            // new object reaches DataPortal_Insert.
            return base.Save();
        }

        #endregion
    }
}
