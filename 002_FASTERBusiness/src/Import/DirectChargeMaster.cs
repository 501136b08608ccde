/*
 * Holds one imported direct-charge row as a CSLA business object, checks it against length,
 * required and lookup rules, and stores it by copying its values into a new DirectCharge and
 * saving that. A caller gets an instance from NewDirectChargeImport, sets the columns, then calls
 * Save with a rule-set name. Save checks the rules of that set and hands off to the CSLA save,
 * which for this new object runs DataPortal_Insert. The lookup rules receive both a code property
 * and its matching ID property, while the insert copies only the ID properties, so the IDs must be
 * filled before saving.
 */
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Business.Helper;
using FASTER.Business.Maintenance;
using System;

namespace FASTER.Business.Import
{
    /// <summary>
    /// Marked Serializable because CSLA may move the object across the data portal.
    /// </summary>
    [Serializable]
    public class DirectChargeMaster : BusinessBase<DirectChargeMaster>
    {
        #region "properties"

        /// <summary>
        /// Passed only to the department and contact rules, which may check the row differently per
        /// import mode; it is never copied to the saved DirectCharge.
        /// </summary>
        private static readonly PropertyInfo<ImportMode> ImportBehaviourProperty = RegisterProperty<ImportMode>(c => c.ImportBehaviour);
        public ImportMode ImportBehaviour
        {
            get { return GetProperty(ImportBehaviourProperty); }
            set { SetProperty(ImportBehaviourProperty, value); }
        }

        /// <summary>
        /// Checked together with Organization by AssetValidRule; the insert uses AssetID, not this
        /// text.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        /// <summary>
        /// Nullable, so a row without an asset keeps null rather than 0; the asset, acquire-date
        /// and contact rules all read it, and the insert copies it unchanged.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Limited to 3 characters and checked by OrganizationValidRule; it is not copied on
        /// insert.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        /// <summary>
        /// Copied to the DirectCharge and, after its save, used as the key for the authorship
        /// update.
        /// </summary>
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        /// <summary>
        /// Required, at most 3 characters; MaintShopValidRule is given both this code and
        /// MaintShopID.
        /// </summary>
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
        /// Required and at most 1 character, then checked by DirectChargeStatusValidRule; copied as
        /// is on insert.
        /// </summary>
        private static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>
        /// Required, at most 10 characters; DepartmentValidRule gets this code, DepartmentID and
        /// the import mode.
        /// </summary>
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
        /// Saved into the DirectCharge's InDate and compared with the asset by
        /// AssetAccuireDateValidRule.
        /// </summary>
        private static readonly PropertyInfo<DateTime> DateTimeInProperty = RegisterProperty<DateTime>(c => c.DateTimeIn);
        public DateTime DateTimeIn
        {
            get { return GetProperty(DateTimeInProperty); }
            set { SetProperty(DateTimeInProperty, value); }
        }

        private static readonly PropertyInfo<string> ContactProperty = RegisterProperty<string>(c => c.Contact);
        public string Contact
        {
            get { return GetProperty(ContactProperty); }
            set { SetProperty(ContactProperty, value); }
        }

        /// <summary>
        /// Used only by DirectChargeContactValidRule together with Contact; it is not copied on
        /// insert.
        /// </summary>
        private static readonly PropertyInfo<string> EmployeeNumberProperty = RegisterProperty<string>(c => c.EmployeeNumber);
        public string EmployeeNumber
        {
            get { return GetProperty(EmployeeNumberProperty); }
            set { SetProperty(EmployeeNumberProperty, value); }
        }

        /// <summary>
        /// Nullable and copied to the DirectCharge as is.
        /// </summary>
        private static readonly PropertyInfo<int?> PersonIDProperty = RegisterProperty<int?>(c => c.PersonID);
        public int? PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        private static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Not copied to the DirectCharge; it and ModifiedDate go to the authorship update after
        /// the save.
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

        #region "overrides"

        /// <summary>
        /// The rule set is switched before any rule is added, so every rule below is registered
        /// under "DirectChargeMasterImportRuleSet" and none under the default set; they run only
        /// when Save is given that name.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.RuleSet = "DirectChargeMasterImportRuleSet";
            DirectChargeMasterImportRuleSet();
        }

        private void DirectChargeMasterImportRuleSet()
        {
            // Each column gets its Required and MaxLength checks before its lookup rule, and each
            // message is built by putting the column's display name into a shared format string.
            BusinessRules.AddRule(new MaxLength(OrganizationProperty, 3, string.Format(ImportStringResources.MaxLengthMessage
                , ImportStringResources.OrganizationColumnName)));
            BusinessRules.AddRule(new OrganizationValidRule(OrganizationProperty));
            BusinessRules.AddRule(new MaxLength(AssetNumberProperty, 20, string.Format(ImportStringResources.MaxLengthMessage
                , ImportStringResources.AssetNumberColumnName)));
            // Receives the asset number, the organization and AssetID, so the asset is looked up
            // within the row's organization.
            BusinessRules.AddRule(new AssetValidRule(AssetNumberProperty, OrganizationProperty, AssetIDProperty));
            BusinessRules.AddRule(new Required(DocumentIDProperty, string.Format(ImportStringResources.IsRequiredMessage
                , ImportStringResources.DirectChargeColumnName)));
            BusinessRules.AddRule(new DirectChargeExistsRule(DocumentIDProperty));
            BusinessRules.AddRule(new Required(MaintShopCodeProperty, string.Format(ImportStringResources.IsRequiredMessage
                , ImportStringResources.MaintenanceShopColumnName)));
            BusinessRules.AddRule(new MaxLength(MaintShopCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage
                , ImportStringResources.MaintenanceShopColumnName)));
            BusinessRules.AddRule(new MaintShopValidRule(MaintShopCodeProperty, MaintShopIDProperty));
            BusinessRules.AddRule(new Required(StatusProperty, string.Format(ImportStringResources.IsRequiredMessage
                , ImportStringResources.DirectChargeStatusColumnName)));
            BusinessRules.AddRule(new MaxLength(StatusProperty, 1, string.Format(ImportStringResources.MaxLengthMessage
                , ImportStringResources.DirectChargeStatusColumnName)));
            BusinessRules.AddRule(new DirectChargeStatusValidRule(StatusProperty));
            BusinessRules.AddRule(new Required(DepartmentCodeProperty, string.Format(ImportStringResources.IsRequiredMessage
                , ImportStringResources.DepartmentCodeColumnName)));
            BusinessRules.AddRule(new MaxLength(DepartmentCodeProperty, 10, string.Format(ImportStringResources.MaxLengthMessage
                , ImportStringResources.DepartmentCodeColumnName)));
            BusinessRules.AddRule(new DepartmentValidRule(DepartmentCodeProperty, DepartmentIDProperty, ImportBehaviourProperty));
            BusinessRules.AddRule(new Required(BillCodeProperty, string.Format(ImportStringResources.IsRequiredMessage
                , ImportStringResources.BillCodeColumnName)));
            BusinessRules.AddRule(new MaxLength(BillCodeProperty, 3, string.Format(ImportStringResources.MaxLengthMessage
                , ImportStringResources.BillCodeColumnName)));
            BusinessRules.AddRule(new BillCodeValidRule(BillCodeProperty));
            BusinessRules.AddRule(new Required(DateTimeInProperty, string.Format(ImportStringResources.IsRequiredMessage
                , ImportStringResources.DatetimeInColumnName)));
            // Uses AssetID and DateTimeIn together, so the date is judged against the asset the
            // row names.
            BusinessRules.AddRule(new AssetAccuireDateValidRule(AssetIDProperty, DateTimeInProperty));
            BusinessRules.AddRule(new MaxLength(ContactProperty, 101, string.Format(ImportStringResources.MaxLengthMessage
                , ImportStringResources.ContactColumnName)));
            // Gets the contact text, employee number, asset, person and import mode at once, so
            // the contact is checked in light of all of them.
            BusinessRules.AddRule(new DirectChargeContactValidRule(ContactProperty, EmployeeNumberProperty, AssetIDProperty, PersonIDProperty, ImportBehaviourProperty));
            // The extra argument 125 appears in the message only if the format string has a second
            // placeholder; string.Format ignores arguments the format does not reference.
            BusinessRules.AddRule(new MaxLength(DescriptionProperty, 125, string.Format(ImportStringResources.MaxLengthMessage
                , ImportStringResources.DescriptionColumnName, 125)));
        }
        #endregion

        #region "factory methods"

        /// <summary>
        /// Creating through DataPortal.Create marks the object new, which is why a later Save runs
        /// DataPortal_Insert rather than an update.
        /// </summary>
        public static DirectChargeMaster NewDirectChargeImport()
        {
            return DataPortal.Create<DirectChargeMaster>();
        }

        #endregion

        #region "DataPortal_XYZ"

        /// <summary>
        /// The DirectCharge save and the authorship update run inside one TransactionScope; an
        /// exception from either leaves the scope uncompleted.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            try
            {
                // Only resolved IDs and plain values are copied; code columns such as AssetNumber,
                // MaintShopCode and DepartmentCode are not passed on.
                var item = DirectCharge.NewDirectCharge();
                item.AssetID = AssetID;
                item.DocumentID = DocumentID;
                item.MaintShopID = MaintShopID;
                item.Status = Status;
                item.DepartmentID = DepartmentID;
                item.BillCode = BillCode;
                item.InDate = DateTimeIn;
                item.PersonID = PersonID;
                item.Description = Description;
                item.Save();

                // Runs after item.Save so it uses the document ID of the saved DirectCharge and
                // stamps the imported created and modified dates on it.
                BusinessHelper.UpdateAuthorship("DirectChargeMaster", item.DocumentID, CreatedDate, ModifiedDate);
            }
            catch (Exception ex)
            {
                // A ValidationException from the inner save is rethrown without logging, so an
                // invalid row ends the insert with that exception reaching the caller. Every
                // other exception is logged and rethrown unchanged.
                if (!(ex is ValidationException))
                {
                    Logger.Error(ex);
                    throw;
                }
                throw;
            }
        }
        #endregion

        #region "methods"
        /// <summary>
        /// The caller chooses the rule set by name; with any name other than
        /// "DirectChargeMasterImportRuleSet" no import rules exist to run and the row saves
        /// unchecked.
        /// </summary>
        public DirectChargeMaster Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            // Reruns every rule of the chosen set so that values set without triggering rules are
            // checked too; the base Save then refuses an object left invalid.
            BusinessRules.CheckRules();
            // The rule set chosen above stays in effect on this object after the call returns.
            return Save();
        }
        #endregion
    }
}
