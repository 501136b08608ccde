/*
 * Holds one imported work-order row and its meter readings, checks it with a named set of CSLA
 * rules, and on insert builds and saves a maintenance work order from it. A caller creates it with
 * NewWorkOrderImport, fills the properties, and calls Save with a rule set name. Save checks the
 * rules and hands the object to the data portal, which runs DataPortal_Insert for a new object.
 * The insert copies the ID properties, not the codes, into a new WorkOrder, matches each reading
 * to one of the asset's meters, and saves the work order. It then writes the imported created and
 * modified dates as authorship.
 */
namespace FASTER.Business.Import
{
    using Csla;
    using Csla.Rules;
    using Csla.Rules.CommonRules;
    using FASTER.Application.Common;
    using System;
    using FASTER.Application.Common.Import;
    using System.Collections.Generic;
    using FASTER.Business.Maintenance;
    using System.Data.SqlClient;
    using System.Linq;
    using FASTER.BusinessInfo.Asset;
    using FASTER.Application.TableLookup;
    using FASTER.Business.Asset;
    using FASTER.Business.Helper;

    /// <summary>
    /// CSLA's data portal may serialize business objects when it crosses a process boundary, so the
    /// class needs this attribute.
    /// </summary>
    [Serializable()]
    public class WorkOrderMaster : BusinessBase<WorkOrderMaster>
    {

        /// <summary>
        /// DataPortal_Insert falls back to meter-code matching only when this is ImportMode.Update.
        /// The department and contact rules also receive it.
        /// </summary>
        private static readonly PropertyInfo<ImportMode> ImportBehaviourProperty = RegisterProperty<ImportMode>(c => c.ImportBehaviour);
        public ImportMode ImportBehaviour
        {
            get { return GetProperty(ImportBehaviourProperty); }
            set { SetProperty(ImportBehaviourProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        /// <summary>
        /// Becomes the work order's asset and is the key used to load the asset's meters. The
        /// asset, acquire-date and contact rules receive it alongside their own properties.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }
        
        /// <summary>
        /// Required and checked by WorkOrderExistsRule. After the save it is also the key passed to
        /// the authorship update.
        /// </summary>
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        private static readonly PropertyInfo<string> MaintShopCodeProperty = RegisterProperty<string>(c => c.MaintShopCode);
        public string MaintShopCode
        {
            get { return GetProperty(MaintShopCodeProperty); }
            set { SetProperty(MaintShopCodeProperty, value); }
        }

        /// <summary>
        /// Only this ID, not MaintShopCode, is copied into the work order. The same holds for
        /// DepartmentID and PriorityID, so each must hold the right value before the insert runs.
        /// </summary>
        private static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        private static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        private static readonly PropertyInfo<string> DepartmentCodeProperty = RegisterProperty<string>(c => c.DepartmentCode);
        public string DepartmentCode
        {
            get { return GetProperty(DepartmentCodeProperty); }
            set { SetProperty(DepartmentCodeProperty, value); }
        }

        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
            set { SetProperty(DepartmentIDProperty, value); }
        }

        private static readonly PropertyInfo<string> BillCodeProperty = RegisterProperty<string>(c => c.BillCode);
        public string BillCode
        {
            get { return GetProperty(BillCodeProperty); }
            set { SetProperty(BillCodeProperty, value); }
        }

        /// <summary>
        /// Becomes the work order's InDate and also the transaction date of every meter reading
        /// added during the insert.
        /// </summary>
        private static readonly PropertyInfo<DateTime> DateTimeInProperty = RegisterProperty<DateTime>(c => c.DateTimeIn);
        public DateTime DateTimeIn
        {
            get { return GetProperty(DateTimeInProperty); }
            set { SetProperty(DateTimeInProperty, value); }
        }

        /// <summary>
        /// Optional, but the promised-date and out-date rules check it and DateTimeOut against
        /// DateTimeIn.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> DateTimePromisedProperty = RegisterProperty<DateTime?>(c => c.DateTimePromised);
        public DateTime? DateTimePromised
        {
            get { return GetProperty(DateTimePromisedProperty); }
            set { SetProperty(DateTimePromisedProperty, value); }
        }

        private static readonly PropertyInfo<DateTime?> DateTimeOutProperty = RegisterProperty<DateTime?>(c => c.DateTimeOut);
        public DateTime? DateTimeOut
        {
            get { return GetProperty(DateTimeOutProperty); }
            set { SetProperty(DateTimeOutProperty, value); }
        }

        private static readonly PropertyInfo<string> ContactProperty = RegisterProperty<string>(c => c.Contact);
        public string Contact
        {
            get { return GetProperty(ContactProperty); }
            set { SetProperty(ContactProperty, value); }
        }

        private static readonly PropertyInfo<string> EmployeeNumberProperty = RegisterProperty<string>(c => c.EmployeeNumber);
        public string EmployeeNumber
        {
            get { return GetProperty(EmployeeNumberProperty); }
            set { SetProperty(EmployeeNumberProperty, value); }
        }

        /// <summary>
        /// Nullable, so a row without a resolved person passes null through to the work order.
        /// </summary>
        private static readonly PropertyInfo<int?> PersonIDProperty = RegisterProperty<int?>(c => c.PersonID);
        public int? PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        private static readonly PropertyInfo<string> PriorityCodeProperty = RegisterProperty<string>(c => c.PriorityCode);
        public string PriorityCode
        {
            get { return GetProperty(PriorityCodeProperty); }
            set { SetProperty(PriorityCodeProperty, value); }
        }

        private static readonly PropertyInfo<int> PriorityIDProperty = RegisterProperty<int>(c => c.PriorityID);
        public int PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
            set { SetProperty(PriorityIDProperty, value); }
        }

        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Neither date is copied into the work order. Both go to the authorship update after the
        /// work order is saved.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get
            {
                return GetProperty(CreatedDateProperty);
            }
            set
            {
                SetProperty(CreatedDateProperty, value);
            }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get
            {
                return GetProperty(ModifiedDateProperty);
            }
            set
            {
                SetProperty(ModifiedDateProperty, value);
            }
        }

        /// <summary>
        /// DataPortal_Insert iterates this list without a null check, so it must be non-null by
        /// then. The wrapped DateTimeIn rule treats a null list the same as an empty one.
        /// </summary>
        private static readonly PropertyInfo<List<WorkOrderMasterMeterReading>> WorkOrderMasterMeterReadingListProperty = RegisterProperty<List<WorkOrderMasterMeterReading>>(c => c.WorkOrderMasterMeterReadingList);
        public List<WorkOrderMasterMeterReading> WorkOrderMasterMeterReadingList
        {
            get { return GetProperty(WorkOrderMasterMeterReadingListProperty); }
            set { SetProperty(WorkOrderMasterMeterReadingListProperty, value); }
        }

        #region Business Rules

        /// <summary>
        /// The rule set name is assigned before any rule is added, so every rule below registers
        /// under that name and not the default set. They only run when Save is given the same name.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.RuleSet = "WorkOrderMasterImportRuleSet";
            WorkOrderMasterImportRuleSet();
        }

        /// <summary>
        /// Each imported column gets a Required and/or MaxLength rule first, then a lookup rule.
        /// The lengths are: organization 3, asset number 20, shop 3, status 1, department 10, bill
        /// code 3, contact 101, employee number 15, priority 4, description 125.
        /// </summary>
        private void WorkOrderMasterImportRuleSet()
        {
            BusinessRules.AddRule(new Required(OrganizationProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.OrganizationColumnName)));
            BusinessRules.AddRule(new MaxLength(OrganizationProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.OrganizationColumnName)));
            BusinessRules.AddRule(new OrganizationValidRule(OrganizationProperty));

            BusinessRules.AddRule(new Required(AssetNumberProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.AssetNumberColumnName)));
            BusinessRules.AddRule(new MaxLength(AssetNumberProperty, 20, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.AssetNumberColumnName)));
            // Receives the organization as well as the asset number, so the asset is checked in
            // the context of that organization.
            BusinessRules.AddRule(new AssetValidRule(AssetNumberProperty, OrganizationProperty, AssetIDProperty));

            BusinessRules.AddRule(new Required(DocumentIDProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.WorkOrderColumnName)));
            BusinessRules.AddRule(new WorkOrderExistsRule(DocumentIDProperty));

            BusinessRules.AddRule(new Required(MaintShopCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.MaintenanceShopColumnName)));
            BusinessRules.AddRule(new MaxLength(MaintShopCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.MaintenanceShopColumnName)));
            BusinessRules.AddRule(new MaintShopValidRule(MaintShopCodeProperty, MaintShopIDProperty));

            BusinessRules.AddRule(new Required(StatusProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.WorkOrderStatusColumnName)));
            BusinessRules.AddRule(new MaxLength(StatusProperty, 1, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.WorkOrderStatusColumnName)));
            BusinessRules.AddRule(new WorkOrderStatusValidRule(StatusProperty));

            BusinessRules.AddRule(new Required(DepartmentCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.DepartmentCodeColumnName)));
            BusinessRules.AddRule(new MaxLength(DepartmentCodeProperty, 10, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.DepartmentCodeColumnName)));
            BusinessRules.AddRule(new DepartmentValidRule(DepartmentCodeProperty, DepartmentIDProperty, ImportBehaviourProperty));

            BusinessRules.AddRule(new Required(BillCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.BillCodeColumnName)));
            BusinessRules.AddRule(new MaxLength(BillCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.BillCodeColumnName)));
            BusinessRules.AddRule(new BillCodeValidRule(BillCodeProperty));

            BusinessRules.AddRule(new Required(DateTimeInProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.DatetimeInColumnName)));
            // The DateTimeIn validation is wrapped so it only runs when the row carries meter
            // readings.
            BusinessRules.AddRule(new MeterReadingDateTimeInRule(new DateTimeValidationRule(DateTimeInProperty, true)));
            
            // Each of these three rules compares one date property against DateTimeIn, so they
            // depend on DateTimeIn holding a value.
            BusinessRules.AddRule(new AssetAccuireDateValidRule(AssetIDProperty, DateTimeInProperty));
            BusinessRules.AddRule(new PromisedDateValidRule(DateTimePromisedProperty, DateTimeInProperty));
            BusinessRules.AddRule(new OutDateValidRule(DateTimeOutProperty, DateTimeInProperty));

            BusinessRules.AddRule(new MaxLength(ContactProperty, 101, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.ContactColumnName)));
            BusinessRules.AddRule(new MaxLength(EmployeeNumberProperty, 15, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.EmployeeNumberColumnName)));
            // Contact and employee number are optional here, with no Required rule. This one rule
            // judges them together with the asset, person and import mode.
            BusinessRules.AddRule(new WorkOrderContactValidRule(ContactProperty, EmployeeNumberProperty, AssetIDProperty, PersonIDProperty, ImportBehaviourProperty));

            BusinessRules.AddRule(new MaxLength(PriorityCodeProperty, 4, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.PriorityCodeColumnName)));
            BusinessRules.AddRule(new PriorityValidRule(PriorityCodeProperty, PriorityIDProperty));

            BusinessRules.AddRule(new MaxLength(DescriptionProperty, 125, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.DescriptionColumnName, 125)));
        }

        /// <summary>
        /// Runs another rule only when the target has at least one meter reading. When it has none,
        /// nothing is added to the context, so the rule passes. For example, an empty list with a
        /// bad DateTimeIn leaves no broken rule from this wrapper.
        /// </summary>
        private class MeterReadingDateTimeInRule : BusinessRule
        {
            private readonly IBusinessRule _innerRule;

            /// <summary>
            /// Uses the inner rule's primary property, so CSLA triggers this wrapper when
            /// DateTimeIn changes and attaches results to that property.
            /// </summary>
            public MeterReadingDateTimeInRule(IBusinessRule innerRule)
                : base(innerRule.PrimaryProperty)
            {
                _innerRule = innerRule;
                // The inner rule's input properties are copied so the shared context holds the
                // same input values the inner rule reads.
                InputProperties = innerRule.InputProperties;
            }

            protected override void Execute(IRuleContext context)
            {
                var target = (WorkOrderMaster)context.Target;
                if (target.WorkOrderMasterMeterReadingList != null && target.WorkOrderMasterMeterReadingList.Count > 0)
                {
                    // Passing the same context means any broken rule the inner rule adds becomes
                    // this wrapper's result.
                    _innerRule.Execute(context);
                }
            }
        }

        #endregion Business Rules

        #region Authorizations

        #endregion

        #region Factory Methods

        /// <summary>
        /// DataPortal.Create returns a new object, so a later save is routed to DataPortal_Insert.
        /// </summary>
        public static WorkOrderMaster NewWorkOrderImport()
        {
            return DataPortal.Create<WorkOrderMaster>();
        }

        #endregion Factory Methods

        #region Data Access

        #region Data Access - Insert

        /// <summary>
        /// Data access done inside this method, including the work order save and the authorship
        /// update, runs in one TransactionScope. The scope is not completed when an exception
        /// escapes.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            try
            {
                // A fresh work order is built and filled only from the resolved IDs and values of
                // this import row.
                FASTER.Business.Maintenance.WorkOrder workOrder = WorkOrder.NewWorkOrder();

                workOrder.AssetID = AssetID;
                workOrder.DocumentID = DocumentID;
                workOrder.MaintShopID = MaintShopID;
                workOrder.Status = Status;
                workOrder.DepartmentID = DepartmentID;
                workOrder.BillCode = BillCode;
                workOrder.InDate = DateTimeIn;
                workOrder.PromiseDate = DateTimePromised;
                workOrder.OutDate = DateTimeOut;
                workOrder.PersonID = PersonID;
                workOrder.PriorityID = PriorityID;
                workOrder.Description = Description;
                workOrder.IsDowntimeUpdateRequired = false;

                // If loading the meters fails, this returns an empty list. Every reading then
                // fails with a not-found error, and activeCount is 0.
                AssetMeterInfoList assetMeterInfoList = GetAssetMeterInfoList(workOrder.AssetID);

                // Looked up by the work-order source description. Its MeterSourceID tags each
                // reading added below.
                IXLATOMeterSourceInfo sourceMeterInfo = IXLATOMeterSourceInfo.GetInfo(StringResources.MeterReadingWorkOrderSourceDesc);

                // activeCount counts meters that are both active and required on work orders.
                // validCount counts the readings that matched such a meter. Example: meters A
                // (active, required), B (active, required) and C (active, not required) with
                // readings for A and C give validCount 1 against activeCount 2, so the check after
                // the loop throws.
                int activeCount = assetMeterInfoList.Count(x => x.IsActive && x.IsRequiredWorkOrder);
                int validCount = 0;

                foreach (var readingItem in WorkOrderMasterMeterReadingList)
                {
                    // The first try is an exact, case-insensitive match on the meter description,
                    // which can also find an inactive meter.
                    AssetMeterInfo assetMeterInfo = assetMeterInfoList.FirstOrDefault(x => x.MeterDesc.Equals(readingItem.MeterDesc, StringComparison.OrdinalIgnoreCase));
                    // The fallback is a case-insensitive prefix match of the meter code against
                    // active meters, used only in Update mode with a non-empty code. Example: code
                    // "HR" matching "HR-Engine" and "HRS" gives two hits and throws. One hit is
                    // used. Zero hits falls through to the not-found error.
                    if (assetMeterInfo == null && ImportBehaviour == ImportMode.Update && !string.IsNullOrEmpty(readingItem.MeterCode))
                    {
                        IEnumerable<AssetMeterInfo> lookupAssetMeterInfoList = assetMeterInfoList.Where(x => x.IsActive && x.MeterDesc.StartsWith(readingItem.MeterCode, StringComparison.OrdinalIgnoreCase));
                        int foundCount = lookupAssetMeterInfoList.Count();
                        if (foundCount > 1)
                        {
                            //There seems to be more than one ACTIVE meter with the given meter code so we cant decide
                            //During import we cant show a menu to chose one
                            throw new DataPortalException(ImportStringResources.AssetMeterMultipleActiveByMeterCode, workOrder);
                        }
                        else if (foundCount == 1)
                        {
                            assetMeterInfo = lookupAssetMeterInfoList.FirstOrDefault();
                        }
                    }

                    if (assetMeterInfo != null)
                    {
                        // Only an exact description match can reach here with an inactive meter,
                        // because the fallback searches active meters only.
                        if (!assetMeterInfo.IsActive)
                        {
                            throw new DataPortalException(string.Format(ImportStringResources.AssetMeterInActiveMessage, assetMeterInfo.MeterDesc), workOrder);
                        }

                        if (assetMeterInfo.IsRequiredWorkOrder)
                        {
                            validCount++;
                        }

                        //Validate the incoming reading and add the meter reading to the work order
                        int MeterID = assetMeterInfo.MeterID;
                        // The reading is dated with the work order's InDate, not a date from the
                        // import row.
                        int Reading = readingItem.Reading;
                        DateTime MeterCreatedDate = workOrder.InDate;
                        bool ValidReading = readingItem.IsValidReading;
                        bool OverrideReading = readingItem.IsOverrideReading;

                        AssetMeterTransaction assetMeterTransaction = AssetMeterTransaction.NewAssetMeterTransaction();
                        assetMeterTransaction.MeterID = MeterID;
                        assetMeterTransaction.Reading = Reading;
                        assetMeterTransaction.TransactionDate = MeterCreatedDate;
                        assetMeterTransaction.IsValidationErrorInList = true;

                        // The imported IsValidReading value is replaced by the transaction's own
                        // validation result. ValidationOptionSelected is true exactly when that
                        // validation fails.
                        ValidReading = assetMeterTransaction.ValidateMeter();
                        assetMeterTransaction.ValidationOptionSelected = !ValidReading;

                        // An override is kept only for a reading that failed validation. A valid
                        // reading marked as override goes through with the override cleared.
                        if (ValidReading && OverrideReading)
                        {
                            OverrideReading = false;
                        }

                        workOrder.AddMeterReading(Reading, MeterID, 0, ValidReading, OverrideReading, workOrder.DepartmentID, sourceMeterInfo.MeterSourceID, assetMeterTransaction.ValidationOptionSelected, assetMeterTransaction.MeterValidationErrorMsg);
                    }
                    else
                    {
                        // Any reading that matches no meter aborts the whole insert, so a work
                        // order is never saved with some of its readings dropped.
                        throw new DataPortalException(string.Format(ImportStringResources.AssetMeterNotFoundMessage, readingItem.MeterDesc), workOrder);
                    }
                }

                // Checked only after every reading has been matched and added. A mismatch throws
                // before the save, so nothing is written.
                if (activeCount != validCount)
                {
                    throw new DataPortalException(string.Format(ImportStringResources.AssetMeterActiveCountMismatchMessage, activeCount), workOrder);
                }

                // Reached only when every reading matched an active meter and the required-meter
                // counts agree.
                workOrder.Save();

                // Written after the save, so the work order's DocumentID is the key. It stamps the
                // imported created and modified dates under the "WorkOrderMaster" name.
                BusinessHelper.UpdateAuthorship("WorkOrderMaster", workOrder.DocumentID, CreatedDate, ModifiedDate);
            }
            catch (Exception ex)
            {
                // A ValidationException is not logged here. Every other exception is logged, and
                // all are rethrown with their original stack.
                if (!(ex is Csla.Rules.ValidationException))
                {
                    Logger.Error(ex);
                }
                // A bare throw keeps the original stack and lets the exception leave the
                // transaction scope, so the work done inside it is rolled back.
                throw;
            }
        }

        #endregion Data Access - Insert

        #endregion Data Access

        #region Save Reference

        /// <summary>
        /// Selects the rule set and rechecks every rule in it before saving. CSLA's Save throws a
        /// ValidationException when the object is invalid. The chosen rule set stays selected for
        /// later rule checks on this object.
        /// </summary>
        public WorkOrderMaster Save(string ruleSet)
        {
            this.BusinessRules.RuleSet = ruleSet;
            this.BusinessRules.CheckRules();
            return base.Save();
        }

        #endregion Save Reference

        #region Common Methods

        private AssetMeterInfoList GetAssetMeterInfoList(int assetId)
        {
            // Starts from an empty list, so the caller never gets null even when the load fails.
            AssetMeterInfoList assetMeterInfoList = new AssetMeterInfoList();
            try
            {
                assetMeterInfoList = AssetMeterInfoList.GetInfoList(assetId);
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed. DataPortal_Insert then reports it as missing
                // meters, not as a load failure.
                FASTER.Application.Common.Logger.Error(ex);
            }
            return assetMeterInfoList;
        }
        #endregion Common Methods
    }
}
