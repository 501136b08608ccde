/*
 * Holds one imported work order labor row as a CSLA editable object, validates it against a named
 * rule set, and on insert turns it into a maintenance labor record. Each column is a registered
 * managed property, and text columns such as the group, component, action, technician, shift and
 * shop codes sit beside integer ID properties that the lookup rules receive together with them. A
 * caller creates an instance through NewWorkOrderLabor, fills the properties, then calls Save with
 * a rule set name, which rechecks the rules and, for a new object, reaches DataPortal_Insert. That
 * insert copies the IDs, hours and dates onto a Labor object, saves it inside a transaction scope,
 * and records authorship for the new labor ID.
 */
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Business.Helper;
using System;

namespace FASTER.Business.Import
{
    /// <summary>
    /// Serializable so the CSLA data portal can move the object. Values are held in the managed
    /// properties registered below rather than in plain fields.
    /// </summary>
    [Serializable]
    public class WorkOrderLabor : BusinessBase<WorkOrderLabor>
    {
        /// <summary>
        /// Import mode for the row. DataPortal_Insert reads it to choose between a rate type ID and
        /// an explicit hourly rate, and the date, technician and labor rate rules are given it too.
        /// </summary>
        private static readonly PropertyInfo<ImportMode> ImportBehaviourProperty = RegisterProperty<ImportMode>(c => c.ImportBehaviour);
        public ImportMode ImportBehaviour
        {
            get { return GetProperty(ImportBehaviourProperty); }
            set { SetProperty(ImportBehaviourProperty, value); }
        }

        /// <summary>
        /// Work order number from the import. A rule below rejects values under 1, so 0 or -5 fail.
        /// </summary>
        private static readonly PropertyInfo<int> WorkOrderProperty = RegisterProperty<int>(c => c.WorkOrder);
        public int WorkOrder
        {
            get { return GetProperty(WorkOrderProperty); }
            set { SetProperty(WorkOrderProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> WorkOrderInDateProperty = RegisterProperty<DateTime>(c => c.WorkOrderInDate);
        public DateTime WorkOrderInDate
        {
            get { return GetProperty(WorkOrderInDateProperty); }
            set { SetProperty(WorkOrderInDateProperty, value); }
        }

        /// <summary>
        /// The only nullable date in the row. It goes, with the in date, to both WorkOrderValidRule
        /// and DateTimeValidRule.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> WorkOrderOutDateProperty = RegisterProperty<DateTime?>(c => c.WorkOrderOutDate);
        public DateTime? WorkOrderOutDate
        {
            get { return GetProperty(WorkOrderOutDateProperty); }
            set { SetProperty(WorkOrderOutDateProperty, value); }
        }

        /// <summary>
        /// Has no rule of its own. WorkOrderValidRule receives it with the work order number and
        /// dates, and DataPortal_Insert copies it onto the labor record.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Handed to RepairValidRule with the combined group/component/action ID, the reason and
        /// schedule IDs, the billable flag and RepairStatus, then copied onto the labor record.
        /// </summary>
        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
            set { SetProperty(RepairIDProperty, value); }
        }

        private static readonly PropertyInfo<string> RepairStatusProperty = RegisterProperty<string>(c => c.RepairStatus);
        public string RepairStatus
        {
            get { return GetProperty(RepairStatusProperty); }
            set { SetProperty(RepairStatusProperty, value); }
        }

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
        /// Combined key for group, component and action. RepairGroupComponentActionValidRule
        /// receives the three separate IDs together with this property, and RepairValidRule is then
        /// given it.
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

        /// <summary>
        /// Allowed range is 0 to 8760 inclusive: 0 and 8760 pass, while -0.5 and 8760.25 fail. The
        /// value is copied unchanged to the labor record.
        /// </summary>
        private static readonly PropertyInfo<decimal> HoursProperty = RegisterProperty<decimal>(c => c.Hours);
        public decimal Hours
        {
            get { return GetProperty(HoursProperty); }
            set { SetProperty(HoursProperty, value); }
        }

        /// <summary>
        /// Has range rules (0 to 99.9999) but no Required rule. Only the AddOrUpdate path in
        /// DataPortal_Insert uses it, rounding it to four places first.
        /// </summary>
        private static readonly PropertyInfo<decimal> OvertimeMultiplierProperty = RegisterProperty<decimal>(c => c.OvertimeMultiplier);
        public decimal OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
            set { SetProperty(OvertimeMultiplierProperty, value); }
        }

        /// <summary>
        /// Becomes the labor record's TransactionDate, while EndDateTime becomes LaborEndDateTime.
        /// Both also go to DateTimeValidRule with the work order and authorship dates.
        /// </summary>
        private static readonly PropertyInfo<DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(c => c.StartDateTime);
        public DateTime StartDateTime
        {
            get { return GetProperty(StartDateTimeProperty); }
            set { SetProperty(StartDateTimeProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> EndDateTimeProperty = RegisterProperty<DateTime>(c => c.EndDateTime);
        public DateTime EndDateTime
        {
            get { return GetProperty(EndDateTimeProperty); }
            set { SetProperty(EndDateTimeProperty, value); }
        }

        private static readonly PropertyInfo<string> TechnicianProperty = RegisterProperty<string>(c => c.Technician);
        public string Technician
        {
            get { return GetProperty(TechnicianProperty); }
            set { SetProperty(TechnicianProperty, value); }
        }

        /// <summary>
        /// Has no rule of its own. TechnicianValidRule receives it along with the technician text
        /// and TechnicianID.
        /// </summary>
        private static readonly PropertyInfo<string> EmployeeNumberProperty = RegisterProperty<string>(c => c.EmployeeNumber);
        public string EmployeeNumber
        {
            get { return GetProperty(EmployeeNumberProperty); }
            set { SetProperty(EmployeeNumberProperty, value); }
        }

        private static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            set { SetProperty(TechnicianIDProperty, value); }
        }

        private static readonly PropertyInfo<string> ShiftProperty = RegisterProperty<string>(c => c.Shift);
        public string Shift
        {
            get { return GetProperty(ShiftProperty); }
            set { SetProperty(ShiftProperty, value); }
        }

        private static readonly PropertyInfo<int> ShiftIDProperty = RegisterProperty<int>(c => c.ShiftID);
        public int ShiftID
        {
            get { return GetProperty(ShiftIDProperty); }
            set { SetProperty(ShiftIDProperty, value); }
        }

        private static readonly PropertyInfo<string> MaintenanceShopProperty = RegisterProperty<string>(c => c.MaintenanceShop);
        public string MaintenanceShop
        {
            get { return GetProperty(MaintenanceShopProperty); }
            set { SetProperty(MaintenanceShopProperty, value); }
        }

        private static readonly PropertyInfo<int> MaintenanceShopIDProperty = RegisterProperty<int>(c => c.MaintenanceShopID);
        public int MaintenanceShopID
        {
            get { return GetProperty(MaintenanceShopIDProperty); }
            set { SetProperty(MaintenanceShopIDProperty, value); }
        }

        /// <summary>
        /// Integer limited to 1 through 3 by the rules below, so 0 or 4 fail. It is copied as is to
        /// the labor record.
        /// </summary>
        private static readonly PropertyInfo<int> ChargeOvertimeProperty = RegisterProperty<int>(c => c.ChargeOvertime);
        public int ChargeOvertime
        {
            get { return GetProperty(ChargeOvertimeProperty); }
            set { SetProperty(ChargeOvertimeProperty, value); }
        }

        /// <summary>
        /// Must lie between 0 and 9999999.9999. It is written to the labor record's HourlyRate only
        /// in AddOrUpdate mode.
        /// </summary>
        private static readonly PropertyInfo<decimal> LaborRateProperty = RegisterProperty<decimal>(c => c.LaborRate);
        public decimal LaborRate
        {
            get { return GetProperty(LaborRateProperty); }
            set { SetProperty(LaborRateProperty, value); }
        }

        /// <summary>
        /// Given to LaborRateValidRule with the rate and import mode. In AddOnly mode it is stored
        /// as the labor record's LaborRateType.
        /// </summary>
        private static readonly PropertyInfo<int> LaborRateIDProperty = RegisterProperty<int>(c => c.LaborRateID);
        public int LaborRateID
        {
            get { return GetProperty(LaborRateIDProperty); }
            set { SetProperty(LaborRateIDProperty, value); }
        }

        /// <summary>
        /// Imported authorship date. DateTimeValidRule checks it, and after the labor record is
        /// saved it is passed with ModifiedDate to UpdateAuthorship.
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
        /// Base rules are added first. Assigning RuleSet before calling WorkOrderLaborImportRuleSet
        /// places every rule added there in the set named WorkOrderLaborImportRuleSet, which
        /// Save(string) can then select by name.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.RuleSet = "WorkOrderLaborImportRuleSet";
            WorkOrderLaborImportRuleSet();
        }

        #region Rule Set

        /// <summary>
        /// Registers rules column by column: a Required rule, range or length limits, then a lookup
        /// rule that takes the text column and its ID property. Cross-column rules come after the
        /// single-column rules whose IDs they receive. The group/component/action rule follows the
        /// three code rules, and RepairValidRule follows the reason and schedule rules. Each
        /// message is built from a format string plus the column name, so the error names the
        /// import column.
        /// </summary>
        private void WorkOrderLaborImportRuleSet()
        {
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(WorkOrderProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.WorkOrderColumnName))
            );
            // Work order 0 or any negative number fails here; 1 is the lowest accepted value.
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MinValue<int>(WorkOrderProperty, 1,
                    string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.WorkOrderColumnName, Convert.ToString(1)))
            );
            // Besides the number, this rule is given the asset ID and both work order dates, with
            // a final false argument.
            BusinessRules.AddRule(
                new WorkOrderValidRule(WorkOrderProperty, AssetIDProperty, WorkOrderInDateProperty, WorkOrderOutDateProperty, false)
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(GroupCodeProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairGroupColumnName)));
            // Group code is at most 3 characters: "ENG" passes, "ENGN" fails. Component and action
            // codes below use the same limit.
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MaxLength(GroupCodeProperty, 3,
                    string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairGroupColumnName))
            );
            BusinessRules.AddRule(
                new RepairGroupValidRule(GroupCodeProperty, GroupIDProperty)
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(ComponentCodeProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairComponentColumnName)));
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MaxLength(ComponentCodeProperty, 3,
                    string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairComponentColumnName))
            );
            // Unlike the group and action lookups, this one also receives ComponentDesc, which has
            // no Required or length rule of its own.
            BusinessRules.AddRule(
                new RepairComponentWithDescValidRule(ComponentCodeProperty, ComponentDescProperty, ComponentIDProperty)
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(ActionCodeProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairActionColumnName)));
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MaxLength(ActionCodeProperty, 3,
                    string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairActionColumnName))
            );
            BusinessRules.AddRule(
                new RepairActionValidRule(ActionCodeProperty, ActionIDProperty)
            );
            // Takes the three IDs that the preceding lookup rules are given, plus the combined
            // GroupComponentActionID property.
            BusinessRules.AddRule(
                new RepairGroupComponentActionValidRule(GroupIDProperty, ComponentIDProperty, ActionIDProperty, GroupComponentActionIDProperty)
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(ReasonProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairReasonColumnName)));
            // Reason text may be up to 40 characters; a 41-character reason fails.
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MaxLength(ReasonProperty, 40,
                    string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairReasonColumnName))
            );
            BusinessRules.AddRule(
                new RepairReasonValidRule(ReasonProperty, ReasonIDProperty)
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(ScheduleProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.RepairScheduleColumnName)));
            // Schedule text may be up to 25 characters.
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MaxLength(ScheduleProperty, 25,
                    string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.RepairScheduleColumnName))
            );
            BusinessRules.AddRule(
                 new RepairScheduleValidRule(ScheduleProperty, ScheduleIDProperty)
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(IsBillableProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.IsBillableColumnName))
            );
            // Receives seven properties: the work order number, the combined action ID, the reason
            // and schedule IDs, the billable flag, and RepairID and RepairStatus.
            BusinessRules.AddRule(
               new RepairValidRule(WorkOrderProperty, GroupComponentActionIDProperty, ReasonIDProperty, ScheduleIDProperty, IsBillableProperty, RepairIDProperty, RepairStatusProperty)
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(HoursProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.HoursColumnName))
            );
            BusinessRules.AddRule(
               new Csla.Rules.CommonRules.MinValue<decimal>(HoursProperty, 0,
                   string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.HoursColumnName, Convert.ToString(0)))
           );
            // Upper bound for hours, inclusive, so 8760 itself is accepted.
            BusinessRules.AddRule(
               new Csla.Rules.CommonRules.MaxValue<decimal>(HoursProperty, 8760,
                   string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.HoursColumnName, Convert.ToString(8760)))
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(StartDateTimeProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.StartDateTimeColumnName))
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(EndDateTimeProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.EndDateTimeColumnName))
            );
            // Start and end times have only Required rules of their own. This rule sees them
            // together with the work order dates, the authorship dates and the import mode.
            BusinessRules.AddRule(
                new DateTimeValidRule(WorkOrderInDateProperty, WorkOrderOutDateProperty, CreatedDateProperty, ModifiedDateProperty, StartDateTimeProperty, EndDateTimeProperty, ImportBehaviourProperty)
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(TechnicianProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.TechnicianColumnName))
            );
            // Technician text may be up to 101 characters.
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MaxLength(TechnicianProperty, 101,
                    string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.TechnicianColumnName))
            );
            // Gets the employee number and import mode as well as the technician text and ID, with
            // a final true argument.
            BusinessRules.AddRule(
                new TechnicianValidRule(TechnicianProperty, EmployeeNumberProperty, TechnicianIDProperty, ImportBehaviourProperty, true)
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(ShiftProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.ShiftColumnName))
            );
            // Shift text may be up to 60 characters.
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MaxLength(ShiftProperty, 60,
                    string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.ShiftColumnName))
            );
            BusinessRules.AddRule(
                new LaborShiftValidRule(ShiftProperty, ShiftIDProperty)
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(MaintenanceShopProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.MaintenanceShopColumnName))
            );
            // Shop code is at most 3 characters, like the group, component and action codes.
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MaxLength(MaintenanceShopProperty, 3,
                    string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.MaintenanceShopColumnName))
            );
            BusinessRules.AddRule(
                new MaintShopValidRule(MaintenanceShopProperty, MaintenanceShopIDProperty)
            );
            BusinessRules.AddRule(
                 new Csla.Rules.CommonRules.Required(ChargeOvertimeProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.ChargeOvertimeColumnName))
            );
            // Together with the next rule, this keeps ChargeOvertime within 1 to 3.
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MinValue<int>(ChargeOvertimeProperty, 1,
                    string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.ChargeOvertimeColumnName, Convert.ToString(1)))
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MaxValue<int>(ChargeOvertimeProperty, 3,
                    string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.ChargeOvertimeColumnName, Convert.ToString(3)))
            );
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.Required(LaborRateProperty,
                    string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.LaborRateColumnName))
            );
            BusinessRules.AddRule(
               new Csla.Rules.CommonRules.MinValue<decimal>(LaborRateProperty, 0,
                   string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.LaborRateColumnName, Convert.ToString(0)))
            );
            // The limit is a decimal literal, but the message uses Convert.ToString on a double.
            // That text is formatted with the current culture, so the decimal separator in the
            // message follows the user's locale.
            BusinessRules.AddRule(
                new Csla.Rules.CommonRules.MaxValue<decimal>(LaborRateProperty, 9999999.9999M,
                    string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.LaborRateColumnName, Convert.ToString(9999999.9999))
            ));
            // Given the import mode and LaborRateID as well as the rate itself.
            BusinessRules.AddRule(
                new LaborRateValidRule(LaborRateProperty, ImportBehaviourProperty, LaborRateIDProperty)
            );
            // Multiplier range is 0 to 99.9999 inclusive, so 100 fails.
            BusinessRules.AddRule(
                 new Csla.Rules.CommonRules.MinValue<decimal>(OvertimeMultiplierProperty, 0,
                   string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.OvertimeMultiplierColumnName, Convert.ToString(0)))
            );
            BusinessRules.AddRule(
                 new Csla.Rules.CommonRules.MaxValue<decimal>(OvertimeMultiplierProperty, 99.9999M,
                   string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.OvertimeMultiplierColumnName, Convert.ToString(99.9999)))
            );
        }

        #endregion Rule Set

        /// <summary>
        /// Creates the object through the CSLA data portal, so the instance starts marked new and a
        /// later Save goes to DataPortal_Insert rather than an update.
        /// </summary>
        public static WorkOrderLabor NewWorkOrderLabor()
        {            
            return Csla.DataPortal.Create<WorkOrderLabor>();
        }

        /// <summary>
        /// The whole insert runs in a TransactionScope. The labor save and the authorship update
        /// commit together, and any exception leaving this method rolls both back.
        /// </summary>
        [Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            try
            {
                // A fresh maintenance Labor object receives the IDs; the text columns themselves
                // are not copied.
                var objLabor = FASTER.Business.Maintenance.Labor.NewLabor();

                // The labor transaction date comes from the start time, not from the work order in
                // date.
                objLabor.TransactionDate = this.StartDateTime;
                objLabor.TechnicianID = this.TechnicianID;
                objLabor.MaintShopID = this.MaintenanceShopID;
                objLabor.RepairID = this.RepairID;
                objLabor.ChargeOvertime = this.ChargeOvertime;
                objLabor.LaborShiftID = this.ShiftID;
                objLabor.Hours = this.Hours;

                // The mode decides which rate fields are set. AddOnly stores LaborRateID as
                // LaborRateType along with the standard rate type, while AddOrUpdate stores the
                // explicit LaborRate and multiplier. Any other mode sets neither.
                if (this.ImportBehaviour == ImportMode.AddOnly)
                {
                    objLabor.LaborRateType = this.LaborRateID;
                    objLabor.RateTypeID = (int)RateType.Standard;
                }
                else if (this.ImportBehaviour == ImportMode.AddOrUpdate)
                {
                    objLabor.HourlyRate = this.LaborRate;
                    // Rounds to four decimals using decimal's default to-even midpoint rule:
                    // 1.23456 becomes 1.2346, and 1.00005 becomes 1.0000.
                    objLabor.OvertimeMultiplier = Math.Round(this.OvertimeMultiplier, 4);
                }

                objLabor.LaborEndDateTime = this.EndDateTime;
                objLabor.AssetID = this.AssetID;
                objLabor.CheckWarning = false;
                // CSLA's Save returns the saved instance, so the result is reassigned and LaborID
                // is read from it below. A ValidationException raised here goes to the catch
                // block. CheckWarning is set to false just before this on every import.
                objLabor = objLabor.Save();

                // Runs after the save so that the new LaborID exists, and passes the imported
                // CreatedDate and ModifiedDate. If it fails, the transaction scope still rolls
                // back the labor row.
                BusinessHelper.UpdateAuthorship("WorkOrderLabor", objLabor.LaborID, CreatedDate, ModifiedDate);
            }
            catch (Exception ex)
            {                
                // A Csla.Rules.ValidationException from saving the labor entry is rethrown without
                // logging, so this insert fails for it. Any other exception is logged and
                // rethrown, which lets the TransactionScope roll back.
                if (!(ex is Csla.Rules.ValidationException))
                {
                    FASTER.Application.Common.Logger.Error(ex);
                    throw;
                }
                throw;
            }
        }

        /// <summary>
        /// Selects the named rule set, reruns its rules, then saves. If any rule leaves the object
        /// invalid, CSLA's Save throws a ValidationException instead of reaching DataPortal_Insert.
        /// The chosen set stays active on the object afterwards. Passing
        /// WorkOrderLaborImportRuleSet applies the import checks registered above.
        /// </summary>
        public WorkOrderLabor Save(string ruleSet)
        {
            this.BusinessRules.RuleSet = ruleSet;
            // Runs the rules of the set just selected, so the object's validity reflects that set
            // by the time Save tests it.
            this.BusinessRules.CheckRules();
            return this.Save();
        }
    }
}
