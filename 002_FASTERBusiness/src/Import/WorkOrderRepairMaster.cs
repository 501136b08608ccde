/*
 * Holds one work order repair line read from an import file as a CSLA editable object and turns it
 * into a saved Repair. The caller fills the code and text properties, then calls Save with a rule
 * set name. Save checks that rule set's rules, and the base save then sends the new object to
 * DataPortal_Insert. The rules added under WorkOrderRepairImportRuleSet check each column, and
 * each lookup rule is handed a code property together with its ID property. DataPortal_Insert
 * copies the ID fields, not the codes, into a new Repair, so those IDs must hold values before
 * saving. Inside one transaction scope it then updates authorship and, for completed PM repairs,
 * runs the PM update.
 */
using System;
using System.Linq;
using Csla;
using Csla.Rules.CommonRules;
using Csla.Rules;
using Csla.Core;
using FASTER.Application.Common;
using FASTER.Business.Maintenance;
using FASTER.Business.Asset;
using FASTER.Business.Helper;
using FASTER.Application.Common.Import;


namespace FASTER.Business.Import
{
    /// <summary>
    /// This business object class presents a work order repair line read from an import file.
    /// </summary>
    [Serializable]
    public class WorkOrderRepairMaster : BusinessBase<WorkOrderRepairMaster>
    {
        #region Business Properties and Methods

        /// <summary>
        /// Not copied into the Repair; it only reaches TechnicianValidRule, which is given it
        /// alongside the technician fields.
        /// </summary>
        private static readonly PropertyInfo<ImportMode> ImportBehaviourProperty = RegisterProperty<ImportMode>(c => c.ImportBehaviour);
        public ImportMode ImportBehaviour
        {
            get { return GetProperty(ImportBehaviourProperty); }
            set { SetProperty(ImportBehaviourProperty, value); }
        }

        /// <summary>
        /// Copied into Repair.DocumentID on insert; the rules reject any value below 1.
        /// </summary>
        private static readonly PropertyInfo<int> WorkOrderProperty = RegisterProperty<int>(c => c.WorkOrder);
        public int WorkOrder
        {
            get { return GetProperty(WorkOrderProperty); }
            set { SetProperty(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Given to WorkOrderValidRule together with the work order and its in and out dates, but
        /// never copied into the Repair.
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
        /// The group, component and action IDs are not saved on their own; together they feed the
        /// combination rule, which produces GroupComponentActionID.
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

        /// <summary>
        /// This is the single value the Repair receives for the group, component and action
        /// columns, through RepairGroupComponentActionID.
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
        /// Nullable, and Technician has no Required rule, so this may stay null and is then copied
        /// to the Repair as null.
        /// </summary>
        private static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        public int? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// Nullable hours, checked against the range 0 to 9999999.99999 and copied unchanged to the
        /// Repair.
        /// </summary>
        private static readonly PropertyInfo<Decimal?> EstimatedHoursProperty = RegisterProperty<Decimal?>(c => c.EstimatedHours);
        public Decimal? EstimatedHours
        {
            get { return GetProperty(EstimatedHoursProperty); }
            set { SetProperty(EstimatedHoursProperty, value); }
        }

        private static readonly PropertyInfo<string> PriorityCodeProperty = RegisterProperty<string>(c => c.PriorityCode);
        public string PriorityCode
        {
            get { return GetProperty(PriorityCodeProperty); }
            set { SetProperty(PriorityCodeProperty, value); }
        }

        /// <summary>
        /// Nullable because PriorityCode is optional; it is copied to the Repair as is.
        /// </summary>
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
        /// <summary>
        /// Copied to Repair.RepairStatusID; after the save, the saved value decides whether PM
        /// processing runs.
        /// </summary>
        public int StatusID
        {
            get { return GetProperty(StatusIDProperty); }
            set { SetProperty(StatusIDProperty, value); }
        }

        /// <summary>
        /// Both dates are used only by WorkOrderValidRule and are not stored on the Repair.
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
        /// Created Date for Work Order Master
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// After the repair is saved, the imported CreatedDate and ModifiedDate go to
        /// BusinessHelper.UpdateAuthorship instead of onto the Repair itself.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            set { SetProperty(CreatedDateProperty, value); }
        }

        /// <summary>
        /// Modified Date for Work Order
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            set { SetProperty(ModifiedDateProperty, value); }
        }

        protected override void   AddBusinessRules()
        {
            base.AddBusinessRules();

            //For Repair Rules
            BusinessRules.RuleSet = "WorkOrderRepairImportRuleSet";
            // Setting RuleSet first places every rule added by this call in the named set, so they
            // run only when Save is given that same name.
            ReportMasterImportRuleSet();
        }

        #region "Repair Rules"
        /// <summary>
        /// Registers the column checks in column order: Required and MaxLength limits first, then a
        /// lookup rule that takes the code property and its ID property. The group, component and
        /// action lookups come before the combination rule, which reads their three IDs.
        /// </summary>
        private void ReportMasterImportRuleSet()
        {
            //0-Work Order
            BusinessRules.AddRule(new Required(WorkOrderProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.WorkOrderColumnName)));
            // A work order of 0 fails this check, and 1 passes.
            BusinessRules.AddRule(new MinValue<int>(WorkOrderProperty, 1, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.WorkOrderColumnName, Convert.ToString(1))));
            BusinessRules.AddRule(new WorkOrderValidRule(WorkOrderProperty, AssetIDProperty, WorkOrderInDateProperty, WorkOrderOutDateProperty, false));

            //1-Repair Group
            BusinessRules.AddRule(new Required(GroupCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairGroupColumnName)));
            // Group codes are limited to 3 characters, so "PMX1" fails. Insert later compares the
            // code with "PM" exactly.
            BusinessRules.AddRule(new MaxLength(GroupCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairGroupColumnName)));
            BusinessRules.AddRule(new RepairGroupValidRule(GroupCodeProperty, GroupIDProperty));

            //2-Repair Component
            BusinessRules.AddRule(new Required(ComponentCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairComponentColumnName)));
            BusinessRules.AddRule(new MaxLength(ComponentCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairComponentColumnName)));
            // Unlike the other lookups, the component rule also receives the description column.
            BusinessRules.AddRule(new RepairComponentWithDescValidRule(ComponentCodeProperty, ComponentDescProperty, ComponentIDProperty));

            //3-Repair Action
            BusinessRules.AddRule(new Required(ActionCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairActionColumnName)));
            BusinessRules.AddRule(new MaxLength(ActionCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairActionColumnName)));
            // The combination rule added next takes the group, component and action IDs and fills
            // GroupComponentActionID.
            BusinessRules.AddRule(new RepairActionValidRule(ActionCodeProperty, ActionIDProperty));

            //Add Group Component Action Validation
            BusinessRules.AddRule(new RepairGroupComponentActionValidRule(GroupIDProperty, ComponentIDProperty, ActionIDProperty, GroupComponentActionIDProperty));

            //4-Repair Reason
            BusinessRules.AddRule(new Required(ReasonProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairReasonColumnName)));
            // Reason text may be up to 40 characters, much longer than the 3-character codes.
            BusinessRules.AddRule(new MaxLength(ReasonProperty, 40, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairReasonColumnName)));
            BusinessRules.AddRule(new RepairReasonValidRule(ReasonProperty, ReasonIDProperty));

            //5-Repair Schedule
            BusinessRules.AddRule(new Required(ScheduleProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairScheduleColumnName)));
            // Schedule names are limited to 25 characters before the lookup fills ScheduleID.
            BusinessRules.AddRule(new MaxLength(ScheduleProperty, 25, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairScheduleColumnName)));
            BusinessRules.AddRule(new RepairScheduleValidRule(ScheduleProperty, ScheduleIDProperty));

            //6-Is Billable
            BusinessRules.AddRule(new Required(IsBillableProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.IsBillableColumnName)));

            //7-Repair Status
            BusinessRules.AddRule(new Required(StatusProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairStatusColumnName)));
            // Status text is limited to 10 characters; its lookup fills StatusID, which decides PM
            // processing on insert.
            BusinessRules.AddRule(new MaxLength(StatusProperty, 10, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairStatusColumnName)));
            BusinessRules.AddRule(new RepairStatusValidRule(StatusProperty, StatusIDProperty));

            //8-Maintenance Shop
            BusinessRules.AddRule(new Required(MaintShopCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.MaintenanceShopColumnName)));
            // Shop codes are limited to 3 characters; the lookup fills MaintShopID.
            BusinessRules.AddRule(new MaxLength(MaintShopCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.MaintenanceShopColumnName)));
            BusinessRules.AddRule(new MaintShopValidRule(MaintShopCodeProperty, MaintShopIDProperty));

            //9-Technician
            BusinessRules.AddRule(new MaxLength(TechnicianProperty, 101, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.TechnicianColumnName)));
            // Technician has no Required rule, only a 101-character cap, so a blank technician
            // passes these length checks. The rule also gets the employee number, the nullable
            // TechnicianID and the import mode.
            BusinessRules.AddRule(new TechnicianValidRule(TechnicianProperty, EmployeeNumberProperty, TechnicianIDProperty, ImportBehaviourProperty, false));

            //10-Estimated Hours
            BusinessRules.AddRule(new MinValue<Decimal>(EstimatedHoursProperty, 0, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.EstimatedHoursColumnName, Convert.ToString(0))));
            // Together with the rule above, this allows 0 to 9999999.99999 inclusive, so 10000000
            // fails and 0 passes.
            BusinessRules.AddRule(new MaxValue<Decimal>(EstimatedHoursProperty, 9999999.99999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.EstimatedHoursColumnName, Convert.ToString(9999999.99999))));

            //11-Priority
            BusinessRules.AddRule(new MaxLength(PriorityCodeProperty, 4, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.PriorityCodeColumnName)));
            // Priority is optional, with up to 4 characters; the lookup fills the nullable
            // PriorityID.
            BusinessRules.AddRule(new PriorityValidRule(PriorityCodeProperty, PriorityIDProperty));
        }

        /// <summary>
        /// Creates a new object through the data portal. Because the object is new, a later base
        /// save goes to DataPortal_Insert.
        /// </summary>
        public static WorkOrderRepairMaster NewRepairImport()
        {
            return DataPortal.Create<WorkOrderRepairMaster>();
        }

        /// <summary>
        /// The Repair save, the authorship update and any PM update all run in one
        /// TransactionScope. An exception from any of them leaves the scope uncompleted, so the
        /// enlisted work is rolled back.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {

            // A ValidationException is rethrown without logging, so the row's insert fails rather
            // than returning normally; every other exception is logged and rethrown, which also
            // aborts the transaction.
            try
            {
             
                // The new Repair gets only resolved IDs and plain values. The group, component,
                // action and technician text never reach it.
                Repair repair = Repair.NewRepair();
                // The imported work order number becomes the Repair's DocumentID.
                repair.DocumentID = this.WorkOrder;
                repair.RepairGroupComponentActionID = this.GroupComponentActionID;
                repair.RepairReasonID = this.ReasonID;
                repair.RepairScheduleID = this.ScheduleID;
                repair.IsBillable = this.IsBillable;
                repair.MaintShopID = this.MaintShopID;
                repair.TechnicianID = this.TechnicianID;
                repair.EstimatedHours = this.EstimatedHours;
                repair.PriorityID = this.PriorityID;
                repair.RepairStatusID = this.StatusID;
                
                // Save returns the saved object. Reassigning it is what lets the following lines
                // read the RepairID, status and flags that the save produced.
                repair = repair.Save();
                // This must follow the save because it needs the new RepairID. It passes the
                // imported created and modified dates as the authorship dates.
                BusinessHelper.UpdateAuthorship("WorkOrderRepairMaster", repair.RepairID, this.CreatedDate, this.ModifiedDate, null, null, false, 0, 0);
                #region PM Processing
                // PM processing needs both a saved status of Complete and a group code equal to
                // "PM" in a case-sensitive comparison. A status of Complete with group "pm", or
                // group "PM" with any other status, skips it.
                if (repair.RepairStatusID == (Int32)RepairStatus.Complete && GroupCode.Equals("PM"))
                {
                    // The call passes the saved repair's ID and two of its flags,
                    // IsUseValidMeterReading and EnableDeadlockRetry.
                    PmHandler.UpdatePm(repair.RepairID, "W", repair.IsUseValidMeterReading, repair.EnableDeadlockRetry);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Handle all exception
                if (!(ex is ValidationException))
                {
                    // Only unexpected errors are logged. Rethrowing keeps the transaction scope
                    // from completing.
                    Logger.Error(ex);
                    throw;
                }
                throw;
            }
        }


        /// <summary>
        /// Save the repair from Work Order import file after checking the given rule set
        /// </summary>
        public WorkOrderRepairMaster Save(string ruleSet)
        {
            // The rule set name must match the one used in AddBusinessRules
            // ("WorkOrderRepairImportRuleSet") for the repair rules to run. CheckRules runs only
            // the rules in the chosen set. The base save then throws a ValidationException if any
            // rule is broken, and otherwise sends the new object to DataPortal_Insert.
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return base.Save();
        }
        #endregion

        #endregion
    }
}
