/*
 * Holds one imported direct-charge repair row and turns it into a saved maintenance repair. Each
 * lookup field is kept twice: once as the text read from the import (group, component, action,
 * reason, schedule, status, shop, technician, priority) and once as an ID. AddBusinessRules
 * switches to a named rule set and registers required, length, range and lookup rules in it; every
 * lookup rule is given both the text property and its ID property. DataPortal_Insert copies only
 * the ID properties, not the text, into a new Maintenance.Repair, saves it in one transaction and
 * then records the import's created and modified dates against the new repair. Save(ruleSet) picks
 * the rule set, rechecks rules and saves.
 */
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Business.Helper;
using System;

namespace FASTER.Business.Import
{
    /// <summary>
    /// Serializable lets the object be serialized when it travels across the CSLA data portal.
    /// </summary>
    [Serializable]
    public class DirectChargeRepairMaster : BusinessBase<DirectChargeRepairMaster>
    {

        #region Properties
        /// <summary>
        /// Never copied to the repair; its only use in this class is as an input to
        /// TechnicianValidRule.
        /// </summary>
        private static readonly PropertyInfo<ImportMode> ImportBehaviourProperty = RegisterProperty<ImportMode>(c => c.ImportBehaviour);
        public ImportMode ImportBehaviour
        {
            get { return GetProperty(ImportBehaviourProperty); }
            set { SetProperty(ImportBehaviourProperty, value); }
        }

        /// <summary>
        /// Written to the repair as DocumentID. It must be at least 1, and it is also validated
        /// together with AssetID.
        /// </summary>
        private static readonly PropertyInfo<int> DirectChargeProperty = RegisterProperty<int>(c => c.DirectCharge);
        public int DirectCharge
        {
            get { return GetProperty(DirectChargeProperty); }
            set { SetProperty(DirectChargeProperty, value); }
        }

        /// <summary>
        /// Not copied to the repair; its only use here is as the second input to
        /// DirectChargeValidRule.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<string> GroupCodeProperty = RegisterProperty<string>(c => c.GroupCode);
        public string GroupCode
        {
            get { return GetProperty(GroupCodeProperty); }
            set { SetProperty(GroupCodeProperty, value); }
        }

        /// <summary>
        /// Not copied to the repair on its own. It is checked with ComponentID and ActionID in the
        /// combined group/component/action rule, and only GroupComponentActionID reaches the
        /// repair.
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

        /// <summary>
        /// Has no Required or MaxLength rule of its own; it is only passed, next to the code, to
        /// RepairComponentWithDescValidRule.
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
        /// The only one of the group, component and action IDs that DataPortal_Insert writes to the
        /// repair. It must therefore hold the combined value before saving.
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

        /// <summary>
        /// Technician is optional: it has a 101-character limit but no Required rule.
        /// EmployeeNumber has no rule of its own and reaches only TechnicianValidRule.
        /// </summary>
        private static readonly PropertyInfo<string> TechnicianProperty = RegisterProperty<string>(c => c.Technician);
        public string Technician
        {
            get { return GetProperty(TechnicianProperty); }
            set { SetProperty(TechnicianProperty, value); }
        }

        private static readonly PropertyInfo<string> EmployeeNumberProperty = RegisterProperty<string>(c => c.EmployeeNumber);
        public string EmployeeNumber
        {
            get { return GetProperty(EmployeeNumberProperty); }
            set { SetProperty(EmployeeNumberProperty, value); }
        }

        /// <summary>
        /// Nullable, so a row without a technician can be saved. The value is copied to the repair
        /// unchanged, null included.
        /// </summary>
        private static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        public int? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// Priority is optional: it has only a 4-character limit and a lookup rule, and PriorityID
        /// below is nullable for the same reason.
        /// </summary>
        private static readonly PropertyInfo<string> PriorityCodeProperty = RegisterProperty<string>(c => c.PriorityCode);
        public string PriorityCode
        {
            get { return GetProperty(PriorityCodeProperty); }
            set { SetProperty(PriorityCodeProperty, value); }
        }

        private static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(c => c.PriorityID);
        public int? PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
            set { SetProperty(PriorityIDProperty, value); }
        }

        private static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        private static readonly PropertyInfo<int> StatusIDProperty = RegisterProperty<int>(c => c.StatusID);
        public int StatusID
        {
            get { return GetProperty(StatusIDProperty); }
            set { SetProperty(StatusIDProperty, value); }
        }

        /// <summary>
        /// Neither date is set on the repair. Both go to UpdateAuthorship after the repair has been
        /// saved.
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
        #endregion

        #region Business Rules
        /// <summary>
        /// The base rules are registered first, before the rule set is switched, so they stay in
        /// whatever set was active.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // RuleSet is set before any AddRule call so that every rule registered below lands in
            // this named set. When another set is active, none of these rules runs.
            BusinessRules.RuleSet = "DirectChargeRepairImportRuleSet";

            ReportMasterImportRuleSet();


        }


        /// <summary>
        /// For each text field the rules are registered in the same order: Required, then
        /// MaxLength, then a lookup rule that takes the text property and its ID property. The
        /// optional fields (technician and priority) skip Required.
        /// </summary>
        private void ReportMasterImportRuleSet()
        {

            // DirectCharge is an int, so the MinValue rule below carries the range check. For
            // example, 0 or -5 fails against the minimum of 1, while 1 passes.
            BusinessRules.AddRule(new Required(DirectChargeProperty,
                string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.DirectChargeColumnName)));

            //Range Check - PropADC_C
            BusinessRules.AddRule(new MinValue<int>(DirectChargeProperty, 1, string.Format
                (ImportStringResources.MinValueValidationMessage, ImportStringResources.DirectChargeColumnName, Convert.ToString(1))));

            //Valid setup of document number
            BusinessRules.AddRule(new DirectChargeValidRule(DirectChargeProperty, AssetIDProperty, false));



            //Required Check - PropGroupCode
            BusinessRules.AddRule(new Required(GroupCodeProperty,
                string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairGroupColumnName)));

            // MaxLength Check - PropGroupCode
            BusinessRules.AddRule(new MaxLength(GroupCodeProperty, 3,
                string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairGroupColumnName)));

            //Valid setup of roup Code
            BusinessRules.AddRule(new RepairGroupValidRule(GroupCodeProperty, GroupIDProperty));


            //Required Check - PropComponentCode
            BusinessRules.AddRule(new Required(ComponentCodeProperty,
                string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairComponentColumnName)));
            //MaxLength - PropComponentCode
            BusinessRules.AddRule(new MaxLength(ComponentCodeProperty, 3,
                       string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairComponentColumnName)));

            // The component lookup takes the description as well as the code, so it has three
            // inputs where the other lookups have two.
            BusinessRules.AddRule(new RepairComponentWithDescValidRule(ComponentCodeProperty, ComponentDescProperty, ComponentIDProperty));


            //Required Check - PropActionCode
            BusinessRules.AddRule(new Required(ActionCodeProperty,
                string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairActionColumnName)));
            //MaxLength - PropActionCode
            BusinessRules.AddRule(new MaxLength(ActionCodeProperty, 3,
                       string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairActionColumnName)));

            // The action lookup is registered before the combined rule below, which reads
            // ActionID.
            BusinessRules.AddRule(new RepairActionValidRule(ActionCodeProperty, ActionIDProperty));

            // Registered after the separate group, component and action rules. It takes their
            // three ID properties and GroupComponentActionIDProperty, which is the value
            // DataPortal_Insert uses.
            BusinessRules.AddRule(new RepairGroupComponentActionValidRule(GroupIDProperty, ComponentIDProperty, ActionIDProperty, GroupComponentActionIDProperty));


            //Required Check - PropReason
            BusinessRules.AddRule(new Required(ReasonProperty,
                string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairReasonColumnName)));
            //MaxLength - PropReason
            BusinessRules.AddRule(new MaxLength(ReasonProperty, 40,
                       string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairReasonColumnName)));
            // Reason allows up to 40 characters, longer than the 3-character codes above.
            BusinessRules.AddRule(new RepairReasonValidRule(ReasonProperty, ReasonIDProperty));

            //Required Check - PropSchedule
            BusinessRules.AddRule(new Required(ScheduleProperty,
                string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairScheduleColumnName)));
            //MaxLength - PropSchedule
            BusinessRules.AddRule(new MaxLength(ScheduleProperty, 25,
                       string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairScheduleColumnName)));

            // Schedule allows up to 25 characters before its lookup.
            BusinessRules.AddRule(new RepairScheduleValidRule(ScheduleProperty, ScheduleIDProperty));

            //Required Check - PropIsBillable
            BusinessRules.AddRule(new Required(IsBillableProperty,
                string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.IsBillableColumnName)));





            //Required Check - PropStatus
            BusinessRules.AddRule(new Required(StatusProperty,
                string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairStatusColumnName)));
            //MaxLength - PropStatus
            BusinessRules.AddRule(new MaxLength(StatusProperty, 10,
                       string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairStatusColumnName)));

            // Status allows up to 10 characters before its lookup.
            BusinessRules.AddRule(new RepairStatusValidRule(StatusProperty, StatusIDProperty));

            //Required Check - PropMaintShop
            BusinessRules.AddRule(new Required(MaintShopCodeProperty,
                string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.MaintenanceShopColumnName)));
            //MaxLength - PropMaintShop
            BusinessRules.AddRule(new MaxLength(MaintShopCodeProperty, 3,
                       string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.MaintenanceShopColumnName)));

            // The maintenance shop code is limited to 3 characters, the same as the group,
            // component and action codes.
            BusinessRules.AddRule(new MaintShopValidRule(MaintShopCodeProperty, MaintShopIDProperty));

            //MaxLength - PropTechnician
            BusinessRules.AddRule(new MaxLength(TechnicianProperty, 101,
                       string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.TechnicianColumnName)));

            // This rule has no Required rule ahead of it. Besides the name it takes
            // EmployeeNumber, TechnicianID and the import mode.
            BusinessRules.AddRule(new TechnicianValidRule(TechnicianProperty, EmployeeNumberProperty, TechnicianIDProperty, ImportBehaviourProperty, false));


            //MaxLength - PropPriorityCode
            BusinessRules.AddRule(new MaxLength(PriorityCodeProperty, 4,
                       string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.PriorityCodeColumnName)));

            // There is no Required rule, so a blank priority only meets the length limit and this
            // lookup.
            BusinessRules.AddRule(new PriorityValidRule(PriorityCodeProperty, PriorityIDProperty));

        }
        #endregion

        #region UI Methods
        /// <summary>
        /// Creates the object through the data portal, so it starts as new. A later Save therefore
        /// runs DataPortal_Insert.
        /// </summary>
        public static DirectChargeRepairMaster NewRepairImport()
        {
            return DataPortal.Create<DirectChargeRepairMaster>();
        }
        #endregion

        #region DataAccess
        /// <summary>
        /// An exception anywhere in the method leaves the transaction scope uncompleted, so work
        /// enlisted in it, including the repair save, is rolled back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            try
            {
                // Only ID properties and IsBillable are copied. The text codes are not used, so
                // wrong IDs reach the repair even if the codes look right.
                var repair = Maintenance.Repair.NewRepair();
                repair.DocumentID = DirectCharge;
                repair.RepairGroupComponentActionID = GroupComponentActionID;
                repair.RepairReasonID = ReasonID;
                repair.RepairScheduleID = ScheduleID;
                repair.IsBillable = IsBillable;
                repair.MaintShopID = MaintShopID;
                repair.TechnicianID = TechnicianID;
                repair.PriorityID = PriorityID;
                repair.RepairStatusID = StatusID;
                // CSLA's Save returns a new instance. The result is reassigned so that RepairID,
                // read on the next line, comes from the saved repair.
                repair = repair.Save();

                // Runs after the repair save because it needs the new RepairID. It passes the type
                // name and this row's own dates.
                BusinessHelper.UpdateAuthorship("DirectChargeRepairMaster", repair.RepairID, CreatedDate, ModifiedDate);
            }
            catch (Exception ex)
            {
                // Only exceptions other than ValidationException are logged; all are rethrown, which
                // aborts the transaction.
                if (!(ex is ValidationException))
                {
                    Logger.Error(ex);
                    throw;
                }
                throw;
            }


        }

        #endregion

        /// <summary>
        /// Chooses which registered rules are evaluated for this save. For example,
        /// Save("DirectChargeRepairImportRuleSet") runs the rules added in
        /// ReportMasterImportRuleSet.
        /// </summary>
        public DirectChargeRepairMaster Save(string ruleSet)
        {
            // The chosen rule set stays active on the object after Save returns.
            BusinessRules.RuleSet = ruleSet;
            // Rules are rechecked against the current values, so changes made since the last check
            // are validated. If the object is then invalid, base.Save throws a ValidationException
            // and nothing is inserted.
            BusinessRules.CheckRules();
            return base.Save();
        }
    }

}
