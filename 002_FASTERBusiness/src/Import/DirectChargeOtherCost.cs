#region Directives

using System;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Business.Helper;
using FASTER.Business.Maintenance;

#endregion Directives

namespace FASTER.Business.Import
{
    /// <summary>
    /// Implements the Direct Charge Other Cost Import.
    /// </summary>
    [Serializable]
    public class DirectChargeOtherCost : BusinessBase<DirectChargeOtherCost>
    {
        #region Properties

        #region Imported Properties

        /// <summary>
        /// Defines the <see cref="DirectCharge" /> property.
        /// </summary>
        private static readonly PropertyInfo<int> DirectChargeProperty = RegisterProperty<int>(c => c.DirectCharge);

        /// <summary>
        ///     Gets or sets the Direct Charge Header.
        /// </summary>
        public int DirectCharge
        {
            // Direct charge number from the import. Rules require it to be at least 1 and to refer
            // to an existing direct charge; AssetID is passed to that same existence rule.
            get { return GetProperty(DirectChargeProperty); }
            set { SetProperty(DirectChargeProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="AssetIDProperty" /> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);

        /// <summary>
        ///     Gets or sets the Direct Charge Selected Asset ID.
        /// </summary>
        public int AssetID
        {
            // Asset the cost is charged to. It is passed to the direct charge existence rule
            // together with the direct charge number.
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="OtherCostTypeProperty" /> property.
        /// </summary>
        private static readonly PropertyInfo<string> OtherCostTypeProperty =
            RegisterProperty<string>(c => c.OtherCostType);

        /// <summary>
        ///     Gets or sets Other Cost Type.
        /// </summary>
        public string OtherCostType
        {
            // Cost type text from the import, required and at most 60 characters. The validity
            // rule reads this text and is given OtherCostTypeID as well.
            get { return GetProperty(OtherCostTypeProperty); }
            set { SetProperty(OtherCostTypeProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="OtherCostTypeID" /> property.
        /// </summary>
        private static readonly PropertyInfo<int> OtherCostTypeIDProperty =
            RegisterProperty<int>(c => c.OtherCostTypeID);

        /// <summary>
        ///     Gets or sets other cost type ID.
        /// </summary>
        public int OtherCostTypeID
        {
            // Identifier of the cost type, copied to the saved cost record. Its value is expected
            // to be set by the validity rule, because the import supplies only the text.
            get { return GetProperty(OtherCostTypeIDProperty); }
            set { SetProperty(OtherCostTypeIDProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="CostDescription" /> property.
        /// </summary>
        private static readonly PropertyInfo<string> CostDescriptionProperty =
            RegisterProperty<string>(c => c.CostDescription);

        /// <summary>
        ///     Gets or sets the Cost Description of the other cost.
        /// </summary>
        public string CostDescription
        {
            get { return GetProperty(CostDescriptionProperty); }
            set { SetProperty(CostDescriptionProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="CostCategory" /> property.
        /// </summary>
        private static readonly PropertyInfo<string> CostCategoryProperty =
            RegisterProperty<string>(c => c.CostCategory);

        /// <summary>
        ///     Gets or sets the Cost Category of this other cost.
        /// </summary>
        public string CostCategory
        {
            // Category text from the import, required and at most 60 characters. It is given to
            // the category validity rule together with OtherCostCategoryID.
            get { return GetProperty(CostCategoryProperty); }
            set { SetProperty(CostCategoryProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="OtherCostCategoryID" /> property.
        /// </summary>
        private static readonly PropertyInfo<int> OtherCostCategoryIDProperty =
            RegisterProperty<int>(c => c.OtherCostCategoryID);

        /// <summary>
        ///     Gets or sets the Other Cost Category ID.
        /// </summary>
        public int OtherCostCategoryID
        {
            // Identifier of the category, copied to the saved cost record. Its value is expected
            // to be set by the category validity rule.
            get { return GetProperty(OtherCostCategoryIDProperty); }
            set { SetProperty(OtherCostCategoryIDProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="CostAmount" /> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> CostAmountProperty = RegisterProperty<decimal>(c => c.CostAmount);

        /// <summary>
        ///     Gets or sets the Cost Amount of the other cost.
        /// </summary>
        public decimal CostAmount
        {
            // Amount of the cost, allowed from 0 to 999999999.999 inclusive, so a zero cost is
            // accepted.
            get { return GetProperty(CostAmountProperty); }
            set { SetProperty(CostAmountProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="CostMarkup" /> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> CostMarkupProperty = RegisterProperty<decimal>(c => c.CostMarkup);

        /// <summary>
        ///     Gets or sets the Cost Markup of the other cost.
        /// </summary>
        public decimal CostMarkup
        {
            // Markup as a percentage from 0 to 999.999. Insert divides it by 100 before storing
            // it.
            get { return GetProperty(CostMarkupProperty); }
            set { SetProperty(CostMarkupProperty, value); }
        }


        /// <summary>
        /// Defines the <see cref="TransactionDateProperty" /> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> TransactionDateProperty =
            RegisterProperty<DateTime>(c => c.TransactionDate);

        /// <summary>
        ///     Gets or sets Transaction Date.
        /// </summary>
        public DateTime TransactionDate
        {
            // Date of the charge. It is checked against the direct charge by a rule that also
            // reads the type flags.
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="IsDirectChargeOtherCost" /> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsDirectChargeOtherCostProperty =
            RegisterProperty<bool>(c => c.IsDirectChargeOtherCost);

        /// <summary>
        ///     Gets or sets whether Direct Charge has Direct Charge Other Cost or not.
        /// </summary>
        public bool IsDirectChargeOtherCost
        {
            get { return GetProperty(IsDirectChargeOtherCostProperty); }
            set { SetProperty(IsDirectChargeOtherCostProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="IsDirectChargePartIssue" /> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsDirectChargePartIssueProperty =
            RegisterProperty<bool>(c => c.IsDirectChargePartIssue);

        /// <summary>
        ///     Gets or sets whether Direct Charge has Direct Charge Part Issue or not.
        /// </summary>
        public bool IsDirectChargePartIssue
        {
            get { return GetProperty(IsDirectChargePartIssueProperty); }
            set { SetProperty(IsDirectChargePartIssueProperty, value); }
        }


        #endregion Imported Properties

        #region ImportHistory Properties

        /// <summary>
        /// Defines the <see cref="CreatedDate" /> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        ///     Gets or sets the created date of this element.
        ///     used only in File Import History
        /// </summary>
        public DateTime CreatedDate
        {
            // Creation date carried over from the import file and written back by UpdateAuthorship
            // after the insert.
            get { return GetProperty(CreatedDateProperty); }
            set { SetProperty(CreatedDateProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="ModifiedDate" /> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        ///     Gets or sets the modified date of this element.
        ///     used only in File Import History
        /// </summary>
        public DateTime ModifiedDate
        {
            // Change date carried over from the import file and written back with the creation
            // date after the insert.
            get { return GetProperty(ModifiedDateProperty); }
            set { SetProperty(ModifiedDateProperty, value); }
        }

        #endregion ImportHistory Properties

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectChargeOtherCost" /> class.
        /// </summary>
        public DirectChargeOtherCost()
        {
            // These flags start the object as an other cost row and not a part issue. The
            // transaction date rule reads both flags to decide which kind of direct charge line it
            // is checking.
            IsDirectChargeOtherCost = true;
            IsDirectChargePartIssue = false;
        }

        #endregion Constructor

        #region Validation Rules

        /// <summary>
        /// Adds the validation rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Rules are registered under a named rule set instead of the default one. Save(string)
            // must be called with this same name for these rules to run.
            BusinessRules.RuleSet = "DirectChargeOtherCostImportRuleSet";

            // The rule set name must be assigned before the rules are added, because AddRule
            // registers each rule into the set that is current at that moment.
            DirectChargeOtherCostImportRuleSet();
        }

        /// <summary>
        /// DirectCharge Other Cost Ruleset.
        /// </summary>
        private void DirectChargeOtherCostImportRuleSet()
        {
            //DirectCharge Required Rule
            BusinessRules.AddRule(new Required(DirectChargeProperty,
                string.Format(ImportStringResources.IsRequiredMessage,
                    ImportStringResources.DirectChargeColumnName)));

            //DirectCharge MinValue Rule
            BusinessRules.AddRule(new MinValue<int>(DirectChargeProperty, 1,
                string.Format(ImportStringResources.MinValueValidationMessage,
                    ImportStringResources.DirectChargeColumnName, Convert.ToString(1))));

            //Direct Charge Existence Rule
            BusinessRules.AddRule(new DirectChargeValidRule(DirectChargeProperty, AssetIDProperty, false));

            //OtherCost Required Rule
            BusinessRules.AddRule(new Required(OtherCostTypeProperty,
                string.Format(ImportStringResources.IsRequiredMessage,
                    ImportStringResources.OtherCostColumnName)));

            //OtherCost MaxLength Rule
            BusinessRules.AddRule(new MaxLength(OtherCostTypeProperty, 60,
                string.Format(ImportStringResources.MaxLengthMessage,
                    ImportStringResources.OtherCostColumnName)));

            //OtherCost Validity Rule
            BusinessRules.AddRule(new OtherCostValidRule(OtherCostTypeProperty, OtherCostTypeIDProperty));

            //OtherCostDescription Required Rule
            BusinessRules.AddRule(new Required(CostDescriptionProperty,
                string.Format(ImportStringResources.IsRequiredMessage,
                    ImportStringResources.CostDescriptionColumnName)));

            //OtherCostDescription MaxLength Rule
            BusinessRules.AddRule(new MaxLength(CostDescriptionProperty, 60,
                string.Format(ImportStringResources.MaxLengthMessage,
                    ImportStringResources.CostDescriptionColumnName)));

            //OtherCostCategory Required Rule
            BusinessRules.AddRule(new Required(CostCategoryProperty,
                string.Format(ImportStringResources.IsRequiredMessage,
                    ImportStringResources.CostCategoryColumnName)));


            //OtherCostCategory MaxLength Rule
            BusinessRules.AddRule(new MaxLength(CostCategoryProperty, 60,
                string.Format(ImportStringResources.MaxLengthMessage,
                    ImportStringResources.CostCategoryColumnName)));

            //OtherCostCategory Validity Rule
            BusinessRules.AddRule(new OtherCostCategoryValidRule(CostCategoryProperty, OtherCostCategoryIDProperty));


            //OtherCostAmount Required Rule
            BusinessRules.AddRule(new Required(CostAmountProperty,
                string.Format(ImportStringResources.IsRequiredMessage,
                    ImportStringResources.CostAmountColumnName)));

            //OtherCostAmount MinValue Rule
            BusinessRules.AddRule(new MinValue<decimal>(CostAmountProperty, 0,
                string.Format(ImportStringResources.MinValueValidationMessage,
                    ImportStringResources.CostAmountColumnName, Convert.ToString(0))));

            //OtherCostAmount MaxValue Rule
            BusinessRules.AddRule(new MaxValue<decimal>(CostAmountProperty, 999999999.999m,
                string.Format(ImportStringResources.MaxValueValidationMessage,
                    ImportStringResources.CostAmountColumnName, Convert.ToString(999999999.999))));


            //OtherCostMarkup Required Rule
            BusinessRules.AddRule(new Required(CostMarkupProperty,
                string.Format(ImportStringResources.IsRequiredMessage,
                    ImportStringResources.CostMarkupColumnName)));

            //OtherCostMarkup MinValue Rule
            BusinessRules.AddRule(new MinValue<decimal>(CostMarkupProperty, 0,
                string.Format(ImportStringResources.MinValueValidationMessage,
                    ImportStringResources.CostMarkupColumnName, Convert.ToString(0))));

            //OtherCostMarkup MaxValue Rule
            BusinessRules.AddRule(new MaxValue<decimal>(CostMarkupProperty, 999.999m,
                string.Format(ImportStringResources.MaxValueValidationMessage,
                    ImportStringResources.CostMarkupColumnName, Convert.ToString(999.999))));


            //TransactionDate Required Rule
            BusinessRules.AddRule(new Required(TransactionDateProperty,
                string.Format(ImportStringResources.IsRequiredMessage,
                    ImportStringResources.TransactionDateColumnName)));

            //TransactionDate Direct Charge Rule
            BusinessRules.AddRule(new TransactionDateForDirectChargeRule(DirectChargeProperty, TransactionDateProperty,
                IsDirectChargeOtherCostProperty, IsDirectChargePartIssueProperty));
        }

        #endregion Validation Rules

        #region Create and Factory Methods

        /// <summary>
        /// NewDirectChargeOtherCost Method.
        /// </summary>
        /// <returns>DirectChargeOtherCostImport.</returns>
        public static DirectChargeOtherCost NewDirectChargeOtherCost()
        {
            // Creating through the data portal lets CSLA run its create and rule initialisation
            // for the object instead of a bare constructor call.
            return DataPortal.Create<DirectChargeOtherCost>();
        }
        #endregion Create and Factory Methods

        #region Data Access

        /// <summary>
        /// DataPortal_Insert Method.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            try
            {
                var otherCost = OtherCost.NewOtherCost();
                otherCost.OtherCostTypeID = OtherCostTypeID;
                otherCost.OtherCostCategoryID = OtherCostCategoryID;
                otherCost.Desc = CostDescription;
                // Cost is rounded to three decimals, the same precision as the 999999999.999
                // maximum allowed by the amount rule.
                otherCost.Cost = Math.Round(CostAmount, 3);
                // The import carries markup as a percentage but the cost record stores a fraction,
                // so the rounded value is divided by 100; for example 12.5 becomes 0.125. Rounding
                // first keeps at most three decimals of the percentage, matching the 999.999 upper
                // bound checked by the rule set.
                otherCost.Markup = Math.Round(CostMarkup, 3)/100;
                otherCost.TransactionDate = TransactionDate;
                // The direct charge number from the import becomes the document the cost record
                // belongs to.
                otherCost.DocumentID = DirectCharge;
                otherCost.AssetID = AssetID;
                // Save returns a new instance in CSLA, so the result must be reassigned before
                // reading OtherCostID from it.
                otherCost = otherCost.Save();
                // Authorship is written only after Save returns, because it needs the OtherCostID
                // the save assigns. It stamps the row's imported CreatedDate and ModifiedDate onto
                // the saved record with user id 0. Since both steps share one transaction scope, a
                // failure here also undoes the cost record.
                BusinessHelper.UpdateAuthorship("DirectChargeOtherCost", otherCost.OtherCostID,
                    CreatedDate, ModifiedDate);
            }
            catch (Exception exception)
            {
                // A ValidationException from saving the cost record is rethrown without logging,
                // so the row's insert fails rather than returning normally. Any other exception is
                // logged and rethrown so the transaction scope rolls back.
                if (!(exception is ValidationException))
                {
                    Logger.Error(exception);
                    throw;
                }
                throw;
            }
        }

        /// <summary>
        /// To check rules and save.
        /// </summary>
        /// <param name="ruleSet">Name of the rule set.</param>
        public DirectChargeOtherCost Save(string ruleSet)
        {
            // Callers name the rule set explicitly and rules are rechecked under it before saving,
            // so Save sees only the rules registered for that set. Any other name leaves this
            // object with the rules of that set, which are not added in this class.
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            // CSLA's Save refuses to persist an invalid object, so a row failing any rule of the
            // chosen set never reaches DataPortal_Insert.
            return Save();
        }

        #endregion Data Access
    }
}
