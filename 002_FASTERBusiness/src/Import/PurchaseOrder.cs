/*
 * Turns one imported purchase order row into a vendor purchase order plus a funded account line.
 * Column values land in the registered properties, and AddBusinessRules checks them for presence,
 * length, range and lookups under one named rule set. Several rules are handed the VendorID,
 * BudgetID, PurchaseOrderID, IsPurchaseOrderNumberExist and IsNeedToChangeDate properties, which
 * DataPortal_Insert later reads to decide what to write. Callers create an instance with
 * NewPurchaseOrder, fill it, then call Save with a rule set name. Save runs the rules and then the
 * insert, which creates or reloads a VendorPurchaseOrder, may rewrite its dates, and adds a new
 * PurchaseOrderAccount, all in one transaction.
 */
using FASTER.Application.Common;
using FASTER.Application.Common.Import;
using FASTER.Business.Helper;
using FASTER.Business.Vendor;
using System;
using System.Resources;

namespace FASTER.Business.Import
{
    [Serializable]
    public class PurchaseOrder : Csla.BusinessBase<PurchaseOrder>
    {
        #region Business properties and methods
        /// <summary>
        /// Within this class, ImportBehaviour is read only by CheckBudgetDatesForPoRule;
        /// DataPortal_Insert does not look at it.
        /// </summary>
        private static readonly Csla.PropertyInfo<ImportMode> ImportBehaviourProperty = RegisterProperty<ImportMode>(c => c.ImportBehaviour);
        public ImportMode ImportBehaviour
        {
            get { return GetProperty(ImportBehaviourProperty); }
            set { SetProperty(ImportBehaviourProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
            set { SetProperty(VendorCodeProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }

        /// <summary>
        /// VendorID has no rule of its own. It is passed to VendorValidRule together with the code
        /// and name columns, and the insert uses it as the vendor of a newly created purchase
        /// order.
        /// </summary>
        private static readonly Csla.PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);
        public string PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
            set { SetProperty(PurchaseOrderNumberProperty, value); }
        }

        /// <summary>
        /// PurchaseOrderID is given to PurchaseOrderNumberExistsRule, and the insert reloads the
        /// existing purchase order by this value whenever it reuses one or changes its dates.
        /// </summary>
        private static readonly Csla.PropertyInfo<int> PurchaseOrderIDProperty = RegisterProperty<int>(c => c.PurchaseOrderID);
        public int PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
            set { SetProperty(PurchaseOrderIDProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(c => c.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// This flag picks between creating a new VendorPurchaseOrder and reloading the one with
        /// PurchaseOrderID. CheckBudgetDatesForPoRule also receives it.
        /// </summary>
        private static readonly Csla.PropertyInfo<bool> IsPurchaseOrderNumberExistProperty = RegisterProperty<bool>(c => c.IsPurchaseOrderNumberExist);
        public bool IsPurchaseOrderNumberExist
        {
            get { return GetProperty(IsPurchaseOrderNumberExistProperty); }
            set { SetProperty(IsPurchaseOrderNumberExistProperty, value); }
        }

        /// <summary>
        /// When true, the insert overwrites the stored purchase order's start date, expiration date
        /// and description with this row's values.
        /// </summary>
        private static readonly Csla.PropertyInfo<bool> IsNeedToChangeDateProperty = RegisterProperty<bool>(c => c.IsNeedToChangeDate);
        public bool IsNeedToChangeDate
        {
            get { return GetProperty(IsNeedToChangeDateProperty); }
            set { SetProperty(IsNeedToChangeDateProperty, value); }
        }

        private static readonly Csla.PropertyInfo<DateTime> EffectiveStartDateProperty = RegisterProperty<DateTime>(c => c.EffectiveStartDate);
        public DateTime EffectiveStartDate
        {
            get { return GetProperty(EffectiveStartDateProperty); }
            set { SetProperty(EffectiveStartDateProperty, value); }
        }

        private static readonly Csla.PropertyInfo<DateTime> EffectiveEndDateProperty = RegisterProperty<DateTime>(c => c.EffectiveEndDate);
        public DateTime EffectiveEndDate
        {
            get { return GetProperty(EffectiveEndDateProperty); }
            set { SetProperty(EffectiveEndDateProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> AccountNumberProperty = RegisterProperty<string>(c => c.AccountNumber);
        public string AccountNumber
        {
            get { return GetProperty(AccountNumberProperty); }
            set { SetProperty(AccountNumberProperty, value); }
        }

        private static readonly Csla.PropertyInfo<int> BudgetYearProperty = RegisterProperty<int>(c => c.BudgetYear);
        public int BudgetYear
        {
            get { return GetProperty(BudgetYearProperty); }
            set { SetProperty(BudgetYearProperty, value); }
        }

        /// <summary>
        /// BudgetID is written onto the new account line. It is passed to BudgetYearValidRule,
        /// CheckAmountForPoRule and CheckBudgetDatesForPoRule.
        /// </summary>
        private static readonly Csla.PropertyInfo<int> BudgetIDProperty = RegisterProperty<int>(c => c.BudgetID);
        public int BudgetID
        {
            get { return GetProperty(BudgetIDProperty); }
            set { SetProperty(BudgetIDProperty, value); }
        }

        private static readonly Csla.PropertyInfo<decimal> FundedAmountProperty = RegisterProperty<decimal>(c => c.FundedAmount);
        public decimal FundedAmount
        {
            get { return GetProperty(FundedAmountProperty); }
            set { SetProperty(FundedAmountProperty, value); }
        }

        private static readonly Csla.PropertyInfo<decimal> MaxPurchaseLimitProperty = RegisterProperty<decimal>(c => c.MaxPurchaseLimit);
        public decimal MaxPurchaseLimit
        {
            get { return GetProperty(MaxPurchaseLimitProperty); }
            set { SetProperty(MaxPurchaseLimitProperty, value); }
        }

        /// <summary>
        /// CreatedDate and ModifiedDate come from the import row. They are passed to
        /// BusinessHelper.UpdateAuthorship after each record is saved, so stored authorship uses
        /// these values.
        /// </summary>
        private static readonly Csla.PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            set { SetProperty(CreatedDateProperty, value); }
        }

        private static readonly Csla.PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            set { SetProperty(ModifiedDateProperty, value); }
        }

        #endregion

        #region Factory Methods and Validation Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Rules added after this assignment go into the named set rather than the default one.
            // Save(ruleSet) has to select this set for them to be checked.
            BusinessRules.RuleSet = "PurchaseOrderImportRuleSet";
            PurchaseOrderImportRuleSet();
        }

        private void PurchaseOrderImportRuleSet()
        {
            // The MaxLength limits count characters. For example, a 25-character vendor code
            // passes and a 26-character one fails.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(VendorCodeProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.VendorCodeColumnName)));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(VendorCodeProperty, 25, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.VendorCodeColumnName)));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(VendorNameProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.VendorNameColumnName)));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(VendorNameProperty, 40, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.VendorNameColumnName)));

            // VendorValidRule is added after the required and length checks on vendor code and
            // name, and it receives VendorIDProperty as well.
            BusinessRules.AddRule(new VendorValidRule(VendorCodeProperty, VendorNameProperty, VendorIDProperty, false, "Category"));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PurchaseOrderNumberProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.PurchaseOrderNumberColumnName)));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PurchaseOrderNumberProperty, 15, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.PurchaseOrderNumberColumnName)));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(EffectiveStartDateProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.EffectiveStartDateColumnName)));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(EffectiveEndDateProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.EffectiveEndDateColumnName)));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(DescriptionProperty, 60, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.DescriptionColumnName)));

            // This rule gets the vendor, number, dates and description, plus the flag and ID
            // properties that steer DataPortal_Insert, so it is added after the vendor and number
            // checks.
            BusinessRules.AddRule(new PurchaseOrderNumberExistsRule(VendorIDProperty, PurchaseOrderNumberProperty, EffectiveStartDateProperty, EffectiveEndDateProperty, DescriptionProperty, IsPurchaseOrderNumberExistProperty, IsNeedToChangeDateProperty, PurchaseOrderIDProperty));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AccountNumberProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.AccountNumberColumnName)));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AccountNumberProperty, 60, string.Format(ImportStringResources.MaxLengthMessage, ImportStringResources.AccountNumberColumnName)));

            BusinessRules.AddRule(new AccountNumberValidRule(AccountNumberProperty));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(BudgetYearProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.BudgetYearColumnName)));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(CreatedDateProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.CreatedDateColumnName)));

            // BudgetYearValidRule is given the budget year, account number, created date and
            // BudgetIDProperty. Both amount and date rules below also take BudgetIDProperty.
            BusinessRules.AddRule(new BudgetYearValidRule(BudgetYearProperty, AccountNumberProperty, CreatedDateProperty, false, BudgetIDProperty));


            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(FundedAmountProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.FundedAmountColumnName)));
            // The allowed range is 1 to 999999999999.999 inclusive. For example, 0.50 fails the
            // minimum, and 1234.567 passes even though the insert stores it rounded to two
            // decimals.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(FundedAmountProperty, 1, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.FundedAmountColumnName, Convert.ToString(1))));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(FundedAmountProperty, 999999999999.999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.FundedAmountColumnName, Convert.ToString(999999999999.999))));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(MaxPurchaseLimitProperty, string.Format(ImportStringResources.IsRequiredMessage, ImportStringResources.MaxPurchaseLimitColumnName)));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(MaxPurchaseLimitProperty, 1, string.Format(ImportStringResources.MinValueValidationMessage, ImportStringResources.MaxPurchaseLimitColumnName, Convert.ToString(1))));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(MaxPurchaseLimitProperty, 999999999999.999m, string.Format(ImportStringResources.MaxValueValidationMessage, ImportStringResources.MaxPurchaseLimitColumnName, Convert.ToString(999999999999.999))));

            // CheckAmountForPoRule compares the budget against the funded and limit amounts. It is
            // added after the range checks on both amounts.
            BusinessRules.AddRule(new CheckAmountForPoRule(BudgetIDProperty, FundedAmountProperty, MaxPurchaseLimitProperty));

            // CheckBudgetDatesForPoRule also reads the existence flag and ImportBehaviour, so how
            // dates are checked can depend on whether the purchase order number was already found.
            BusinessRules.AddRule(new CheckBudgetDatesForPoRule(IsPurchaseOrderNumberExistProperty, VendorIDProperty,PurchaseOrderNumberProperty, BudgetIDProperty, EffectiveStartDateProperty, EffectiveEndDateProperty, ImportBehaviourProperty));
        }

        /// <summary>
        /// DataPortal.Create returns a new object. Saving it routes to DataPortal_Insert because
        /// the object is new.
        /// </summary>
        public static PurchaseOrder NewPurchaseOrder()
        {
            return Csla.DataPortal.Create<PurchaseOrder>();
        }

        /// <summary>
        /// Every save inside this method runs in one TransactionScope. If any step throws, all the
        /// purchase order, account and authorship writes are rolled back together.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            VendorPurchaseOrder purchaseOrderInfo = null;
            try
            {
                // A new vendor purchase order is built only when the number was not found.
                // Otherwise the existing one is loaded, so both branches leave purchaseOrderInfo
                // set for the account step.
                if (!IsPurchaseOrderNumberExist)
                {
                    purchaseOrderInfo = VendorPurchaseOrder.NewVendorPurchaseOrder();
                    purchaseOrderInfo.VendorID = this.VendorID;
                    purchaseOrderInfo.PurchaseOrderNumber = this.PurchaseOrderNumber;
                    purchaseOrderInfo.PurchaseOrderDesc = this.Description;
                    purchaseOrderInfo.StartDate = this.EffectiveStartDate;
                    purchaseOrderInfo.ExpirationDate = this.EffectiveEndDate;
                    // Save returns the persisted object, so the reassignment is what makes the
                    // generated PurchaseOrderID available to UpdateAuthorship and the account
                    // line.
                    purchaseOrderInfo = purchaseOrderInfo.Save();
                    BusinessHelper.UpdateAuthorship("PurchaseOrder", purchaseOrderInfo.PurchaseOrderID, this.CreatedDate, this.ModifiedDate);
                }
                else
                {
                    purchaseOrderInfo = VendorPurchaseOrder.Get(this.PurchaseOrderID);
                }
                // When IsNeedToChangeDate is true, this block runs after either branch above. It
                // reloads by this.PurchaseOrderID and replaces purchaseOrderInfo, so the account
                // line links to that reloaded record.
                if (IsNeedToChangeDate)
                {
                    purchaseOrderInfo = VendorPurchaseOrder.Get(this.PurchaseOrderID);
                    purchaseOrderInfo.StartDate = this.EffectiveStartDate;
                    purchaseOrderInfo.ExpirationDate = this.EffectiveEndDate;
                    purchaseOrderInfo.PurchaseOrderDesc = this.Description;
                    purchaseOrderInfo = purchaseOrderInfo.Save();
                    BusinessHelper.UpdateAuthorship("PurchaseOrder", purchaseOrderInfo.PurchaseOrderID, this.CreatedDate, this.ModifiedDate);
                }

                // A new account line is added on every import, even when the purchase order
                // already existed. It starts with nothing encumbered or expended and is not
                // obsolete.
                var purchaseOrderAccountInfo = PurchaseOrderAccount.NewPurchaseOrderAccount();
                purchaseOrderAccountInfo.PurchaseOrderID = purchaseOrderInfo.PurchaseOrderID;
                // Math.Round on decimal uses banker's rounding by default. For example, 10.125
                // becomes 10.12 and 10.135 becomes 10.14.
                purchaseOrderAccountInfo.FundedAmount = Math.Round(FundedAmount, 2);
                purchaseOrderAccountInfo.MaxPurchaseLimit = Math.Round(MaxPurchaseLimit, 2);
                purchaseOrderAccountInfo.Encumbered = decimal.Zero;
                purchaseOrderAccountInfo.Expended = decimal.Zero;
                purchaseOrderAccountInfo.BudgetID = this.BudgetID;
                purchaseOrderAccountInfo.IsObsolete = false;
                purchaseOrderAccountInfo = purchaseOrderAccountInfo.Save();
                BusinessHelper.UpdateAuthorship("PurchaseOrderAccount", purchaseOrderAccountInfo.PurchaseOrderAccountID, this.CreatedDate, this.ModifiedDate);
            }
            catch (Exception ex)
            {
                // Both paths rethrow, so the TransactionScope is never completed and the caller
                // still sees the exception. Only errors that are not validation errors, such as a
                // ValidationException from a nested Save, are logged.
                if (!(ex is Csla.Rules.ValidationException))
                {
                    Logger.Error(ex);
                    throw;
                }
                throw;
            }
        }

        /// <summary>
        /// The chosen rule set is activated and fully checked before base.Save. CSLA's Save throws
        /// Csla.Rules.ValidationException instead of inserting when any rule in that set is broken.
        /// </summary>
        public PurchaseOrder Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return base.Save();
        }
        #endregion

    }
}
