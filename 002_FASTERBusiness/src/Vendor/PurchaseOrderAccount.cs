/*
 * Loads, validates and saves one purchase order account, which links a purchase order to a budget
 * with funded, encumbered and expended amounts, through CSLA data portal methods and Vendor stored
 * procedures. Factory methods check static permission methods and then call the data portal, which
 * runs the Create, Fetch, Insert, Update or Delete methods below. Fetch and every successful
 * insert or update record snapshot values (old funded amount, original default flag, original
 * budget and purchase order ids) and a checksum of the fields. Updates use the snapshots to
 * compute changes and the checksum to detect concurrent edits, and each save moves the linked
 * budget's encumbrances amount by the change in funded amount.
 */
using System;
using System.Data;
using System.Web;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Vendor;
using FASTER.Application.Security;
using Csla;
using Csla.Serialization;    
using Csla.Rules.CommonRules;    

namespace FASTER.Business.Vendor
{
    [Serializable()]
    public class PurchaseOrderAccount : BusinessBase<PurchaseOrderAccount> 
    {
        #region Private member variable(s)

        /// <summary>
        /// Registered properties hold the object's field data in CSLA's field manager, so
        /// LoadProperty and ReadProperty below bypass rules and authorization, while the public
        /// setters go through SetProperty.
        /// </summary>
        private static readonly PropertyInfo<int> PurchaseOrderAccountIDProperty =
            RegisterProperty<int>(typeof(PurchaseOrderAccount), new PropertyInfo<int>("PurchaseOrderAccountID", "Purchase Order Account ID"));
        private static readonly PropertyInfo<int> BudgetIDProperty =
            RegisterProperty<int>(typeof(PurchaseOrderAccount), new PropertyInfo<int>("BudgetID", "Budget ID"));
        private static readonly PropertyInfo<int> PurchaseOrderIDProperty =
            RegisterProperty<int>(typeof(PurchaseOrderAccount), new PropertyInfo<int>("PurchaseOrderID", "Purchase Order ID"));
        /// <summary>
        /// The Original and Old properties are snapshots that have no setters; Fetch,
        /// DataPortal_Insert and DataPortal_Update refresh them from the current values, and
        /// CheckUpdate, CheckAvailableAmount and UpdateBudget compare against them.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalBudgetIDProperty =
            RegisterProperty<int>(typeof(PurchaseOrderAccount), new PropertyInfo<int>("OriginalBudgetID", "Original Budget ID"));
        private static readonly PropertyInfo<int> OriginalPurchaseOrderIDProperty =
            RegisterProperty<int>(typeof(PurchaseOrderAccount), new PropertyInfo<int>("OriginalPurchaseOrderID", "Original Purchase Order ID"));
        private static readonly PropertyInfo<decimal> EncumberedProperty =
            RegisterProperty<decimal>(typeof(PurchaseOrderAccount), new PropertyInfo<decimal>("Encumbered", "Encumbered"));
        private static readonly PropertyInfo<decimal> ExpendedProperty =
            RegisterProperty<decimal>(typeof(PurchaseOrderAccount), new PropertyInfo<decimal>("Expended", "Expended"));
        private static readonly PropertyInfo<decimal> FundedAmountProperty =
            RegisterProperty<decimal>(typeof(PurchaseOrderAccount), new PropertyInfo<decimal>("FundedAmount", "Funded Amount"));
        private static readonly PropertyInfo<decimal> OldFundedAmountProperty =
            RegisterProperty<decimal>(p => p.OldFundedAmount);
        private static readonly PropertyInfo<decimal> MaxPurchaseLimitProperty =
            RegisterProperty<decimal>(typeof(PurchaseOrderAccount), new PropertyInfo<decimal>("MaxPurchaseLimit", "Maximum Purchase Limit"));        
        private static readonly PropertyInfo<bool> IsDefaultProperty =
            RegisterProperty<bool>(typeof(PurchaseOrderAccount), new PropertyInfo<bool>("IsDefault", "Is Default"));
        private static readonly PropertyInfo<bool> OriginalIsDefaultProperty =
            RegisterProperty<bool>(typeof(PurchaseOrderAccount), new PropertyInfo<bool>("OriginalIsDefault", "Original Is Default"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(PurchaseOrderAccount), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(PurchaseOrderAccount), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(PurchaseOrderAccount), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(PurchaseOrderAccount), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(PurchaseOrderAccount), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Set by callers to make DataPortal_Update run CheckAvailableAmount; it is neither loaded
        /// from nor written to the database.
        /// </summary>
        private static readonly PropertyInfo<bool> IsPurchaseOrderBudgetLineItemUpdateProperty =
            RegisterProperty<bool>(c => c.IsPurchaseOrderBudgetLineItemUpdate);
        /// <summary>
        /// Checksum of the field manager computed by Function.GetChecksum after each load or save;
        /// CheckConcurrency compares it with a freshly loaded copy. NotUndoable keeps it out of
        /// CSLA's n-level undo.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property =
            RegisterProperty<UInt32>(typeof(PurchaseOrderAccount), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        /// <summary>
        /// These lookup properties are neither loaded by Fetch nor sent by SetParameters; they are
        /// read only by the rules registered in AddBusinessRules, which resolve them into ids such
        /// as AccountID and BudgetID.
        /// </summary>
        private static readonly PropertyInfo<string> AccountNumberProperty =
            RegisterProperty<string>(c => c.AccountNumber);
        private static readonly PropertyInfo<int> AccountIDProperty =
            RegisterProperty<int>(c => c.AccountID);
        private static readonly PropertyInfo<int> BudgetYearIDProperty =
            RegisterProperty<int>(c => c.BudgetYearID);
        private static readonly PropertyInfo<int> BudgetYearProperty =
            RegisterProperty<int>(c => c.BudgetYear);
        private static readonly PropertyInfo<string> VendorCodeProperty =
            RegisterProperty<string>(c => c.VendorCode);
        private static readonly PropertyInfo<string> VendorNameProperty =
            RegisterProperty<string>(c => c.VendorName);
        private static readonly PropertyInfo<int> VendorIDProperty =
            RegisterProperty<int>(c => c.VendorID);
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty =
            RegisterProperty<string>(c => c.PurchaseOrderNumber);

        #endregion

        #region Public properties

        public Int32 PurchaseOrderAccountID
        {
            get { return GetProperty(PurchaseOrderAccountIDProperty); }
        }
        public Int32 BudgetID
        {
            get { return GetProperty(BudgetIDProperty); }
            set { SetProperty(BudgetIDProperty, value); }
        }        
        public Int32 PurchaseOrderID
        {
            get { return GetProperty(PurchaseOrderIDProperty); }
            set { SetProperty(PurchaseOrderIDProperty, value); }
        }
        public Int32 OriginalBudgetID
        {
            get { return GetProperty(OriginalBudgetIDProperty); }
        }
        public Int32 OriginalPurchaseOrderID
        {
            get { return GetProperty(OriginalPurchaseOrderIDProperty); }
        }
        public Decimal Encumbered
        {
            get { return GetProperty(EncumberedProperty); }
            set { SetProperty(EncumberedProperty, value); }
        }
        public Decimal Expended
        {
            get { return GetProperty(ExpendedProperty); }
            set { SetProperty(ExpendedProperty, value); }
        }
        public Decimal FundedAmount
        {
            get { return GetProperty(FundedAmountProperty); }
            set { SetProperty(FundedAmountProperty, value); }
        }
        public Decimal OldFundedAmount
        {
            get { return GetProperty(OldFundedAmountProperty); }
        }
        public Decimal MaxPurchaseLimit
        {
            get { return GetProperty(MaxPurchaseLimitProperty); }
            set { SetProperty(MaxPurchaseLimitProperty, value); }
        }
        public Boolean IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }
        public Boolean OriginalIsDefault
        {
            get { return GetProperty(OriginalIsDefaultProperty); }
        }
        public Boolean IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }
        /// <summary>
        /// The stored value is kept as loaded and converted with Function.ToLocalTime on every
        /// read.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        public DateTime ModifiedDate
        {            
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        public bool IsPurchaseOrderBudgetLineItemUpdate
        {
            get { return GetProperty(IsPurchaseOrderBudgetLineItemUpdateProperty); }
            set { SetProperty(IsPurchaseOrderBudgetLineItemUpdateProperty, value); }
        }
        [NotUndoable()]
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        public String AccountNumber
        {
            get { return GetProperty(AccountNumberProperty); }
            set { SetProperty(AccountNumberProperty, value); }
        }
        public Int32 AccountID
        {
            get { return GetProperty(AccountIDProperty); }
            set { SetProperty(AccountIDProperty, value); }
        }
        public Int32 BudgetYearID
        {
            get { return GetProperty(BudgetYearIDProperty); }
            set { SetProperty(BudgetYearIDProperty, value); }
        }
        public Int32 BudgetYear
        {
            get { return GetProperty(BudgetYearProperty); }
            set { SetProperty(BudgetYearProperty, value); }
        }
        public String VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
            set { SetProperty(VendorCodeProperty, value); }
        }
        public String VendorName
        {
            get { return GetProperty(VendorNameProperty); }
            set { SetProperty(VendorNameProperty, value); }
        }
        public Int32 VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }
        public String PurchaseOrderNumber
        {
            get { return GetProperty(PurchaseOrderNumberProperty); }
            set { SetProperty(PurchaseOrderNumberProperty, value); }
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// Registers three rule sets: Default, WebApi and PurchaseOrderAccount. AddRule attaches a
        /// rule to whichever set is current, so RuleSet is switched before each group and set back
        /// to Default at the end. Only one set is active at a time, chosen later by CheckRules,
        /// Save(string) or Child_Create(string).
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.RuleSet = "Default";

            // Default set ranges: funded amount and purchase limit must fall between 0 and
            // 999999999999.99, and budget id must be at least 1.
            BusinessRules.AddRule(new MinValue<Int32>(BudgetIDProperty, 1));            
            BusinessRules.AddRule(new MaxValue<Decimal>(EncumberedProperty, (Decimal)999999999999.99));
            BusinessRules.AddRule(new MaxValue<Decimal>(ExpendedProperty, (Decimal)999999999999.99));
            BusinessRules.AddRule(new MinValue<Decimal>(FundedAmountProperty, 0));
            BusinessRules.AddRule(new MaxValue<Decimal>(FundedAmountProperty, (Decimal)999999999999.99));
            BusinessRules.AddRule(new MinValue<Decimal>(MaxPurchaseLimitProperty, 0));
            BusinessRules.AddRule(new MaxValue<Decimal>(MaxPurchaseLimitProperty, (Decimal)999999999999.99));            

            BusinessRules.RuleSet = "WebApi";
            ValidateApiCommonRules();
            
            // This set repeats the WebApi rules and adds purchase order number and vendor checks.
            // Priority orders the rules, with lower values running first, so Required on the
            // number runs before MaxLength and the lookup rules.
            BusinessRules.RuleSet = "PurchaseOrderAccount";
            ValidateApiCommonRules();
            BusinessRules.AddRule(new Required(PurchaseOrderNumberProperty) { Priority = 0});
            BusinessRules.AddRule(new MaxLength(PurchaseOrderNumberProperty, 15) { Priority = 1});            
            BusinessRules.AddRule(new VendorIsExistsRule(VendorNameProperty, VendorCodeProperty, VendorIDProperty, 1, false));
            BusinessRules.AddRule(new VendorPurchaseOrderIsValidRule(PurchaseOrderNumberProperty, VendorIDProperty, PurchaseOrderIDProperty, 2));
            BusinessRules.AddRule(new ExpirationDateIsValidRule(BudgetYearIDProperty, AccountIDProperty, PurchaseOrderIDProperty, 1));

            BusinessRules.RuleSet = "Default";            
        }

        /// <summary>
        /// Adds its rules to the rule set that is current when it is called, so it must be preceded
        /// by setting BusinessRules.RuleSet. Here funded amount and purchase limit range from 0.01
        /// to 1000000000000.00, so zero, which passes the Default set, is rejected.
        /// </summary>
        public void ValidateApiCommonRules()
        {
            BusinessRules.AddRule(new MinValue<Decimal>(FundedAmountProperty, (Decimal)0.01));
            BusinessRules.AddRule(new MaxValue<Decimal>(FundedAmountProperty, (Decimal)1000000000000.00));
            BusinessRules.AddRule(new MinValue<Decimal>(MaxPurchaseLimitProperty, (Decimal)0.01));
            BusinessRules.AddRule(new MaxValue<Decimal>(MaxPurchaseLimitProperty, (Decimal)1000000000000.00));

            BusinessRules.AddRule(new Required(AccountNumberProperty));            
            BusinessRules.AddRule(new MaxLength(AccountNumberProperty, 60));            
            // The account rule resolves AccountNumber into AccountID, and the budget rules resolve
            // BudgetYear into BudgetYearID and then BudgetYearID plus AccountID into BudgetID.
            BusinessRules.AddRule(new AccountIsValidRule(AccountNumberProperty, AccountIDProperty, 2));            

            BusinessRules.AddRule(new BudgetYearIsValidRule(BudgetYearProperty, BudgetYearIDProperty, 0));            
            BusinessRules.AddRule(new BudgetIsValidRule(BudgetYearIDProperty, AccountIDProperty, BudgetIDProperty, 2));            
        }

        /// <summary>
        /// Selects a rule set and runs all its rules against the current values; the selection
        /// stays in place for later property changes.
        /// </summary>
        public void CheckRules(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
        }
        #endregion
        #region Constructor(s)

        /// <summary>
        /// Private so that instances come only from the factory methods and the data portal.
        /// </summary>
        private PurchaseOrderAccount()
        { /* require use of factory methods */
        }

        /// <summary>
        /// Builds an existing, non-new object straight from a reader already positioned on a row;
        /// CheckConcurrency uses it to load the stored copy for checksum comparison.
        /// </summary>
        internal PurchaseOrderAccount(NullableDataReader dr)
        {
            MarkOld();
            // load all properties from the database
            Fetch(dr);            
        }

        #endregion

        #region Authorization

        /// <summary>
        /// Adding, getting and editing are always allowed; only deleting is checked against a
        /// vendor permission.
        /// </summary>
        public static bool CanAddObject()
        {
            Boolean isAuthorized = true;
            return isAuthorized;
        }

        public static bool CanGetObject()
        {
            Boolean isAuthorized = true;
            return isAuthorized;
        }

        public static bool CanDeleteObject()
        {
            bool IsAuthorized = FASTER.Application.Security.VendorPermission.Check(VendorPerm.AllowPurchaseOrderAccountDelete);
            return IsAuthorized;
        }

        public static bool CanEditObject()
        {
            Boolean isAuthorized = true;
            return isAuthorized;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a root object through DataPortal_Create, which turns rule checking off until a
        /// later Save(string) or CheckRules turns it on.
        /// </summary>
        public static PurchaseOrderAccount NewPurchaseOrderAccount()
        {
            if (!PurchaseOrderAccount.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PurchaseOrderAccount"));
            return DataPortal.Create<PurchaseOrderAccount>();
        }

        public static PurchaseOrderAccount NewChildPurchaseOrderAccount()
        {
            return DataPortal.CreateChild<PurchaseOrderAccount>();
        }

        /// <summary>
        /// Creates a child with rule checking enabled and the given rule set selected, through
        /// Child_Create(string).
        /// </summary>
        public static PurchaseOrderAccount NewChildPurchaseOrderAccount(string ruleSet)
        {
            return DataPortal.CreateChild<PurchaseOrderAccount>(ruleSet);
        }

        /// <summary>
        /// The child is marked old by Child_Create(bool), so saving it runs an update rather than
        /// an insert.
        /// </summary>
        internal static PurchaseOrderAccount NewPurchaseOrderAccount(bool isList)
        {
            if (!PurchaseOrderAccount.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PurchaseOrderAccount"));
            return DataPortal.CreateChild<PurchaseOrderAccount>(isList);
        }

        /// <summary>
        /// When isLegacy is true a missing row throws; when false, DataPortal_Fetch leaves the
        /// object with default values and no error.
        /// </summary>
        public static PurchaseOrderAccount Get(Int32 purchaseOrderAccountID, bool isLegacy = true)
        {
            if (!PurchaseOrderAccount.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderAccount"));
            return DataPortal.Fetch<PurchaseOrderAccount>(new DoubleCriteria<Int32, bool>(purchaseOrderAccountID, isLegacy));
        }

        /// <summary>
        /// Fetches through the Criteria overload, which always throws on a missing row and marks
        /// the result as a child.
        /// </summary>
        public static PurchaseOrderAccount GetChild(Int32 purchaseOrderAccountID)
        {
            if (!PurchaseOrderAccount.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderAccount"));
            return DataPortal.Fetch<PurchaseOrderAccount>(new Criteria(purchaseOrderAccountID));
        }

        /// <summary>
        /// Checks run in order: a deleted object needs delete permission; otherwise a new one needs
        /// add permission; an object past both checks needs edit permission. A deleted object that
        /// passes the delete check still goes on to the add and edit checks.
        /// </summary>
        public PurchaseOrderAccount Save()
        {
            if (IsDeleted && !PurchaseOrderAccount.CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PurchaseOrderAccount"));
            else if (IsNew && !PurchaseOrderAccount.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PurchaseOrderAccount"));
            else if (!PurchaseOrderAccount.CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PurchaseOrderAccount"));
            return base.Save();
        }

        /// <summary>
        /// Turns rule checking back on, since DataPortal_Create turns it off, then validates
        /// against the named rule set before the permission checks and save.
        /// </summary>
        public PurchaseOrderAccount Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.SuppressRuleChecking = false;
            BusinessRules.CheckRules();
            return this.Save();
        }

        #endregion

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Rule checking stays off for a new root object until Save(string), CheckRules or
            // DataPortal_Insert turns it back on.
            BusinessRules.SuppressRuleChecking = true;

            // Do any initialization here
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        [RunLocal]
        protected void Child_Create(string ruleSet)
        {
            // Runs the parameterless overload first so the created-by user is set before rule
            // checking is turned on under the chosen set.
            Child_Create();

            BusinessRules.SuppressRuleChecking = false;
            BusinessRules.RuleSet = ruleSet;
        }

        [RunLocal]
        protected override void Child_Create()
        {
            base.Child_Create();

            // Records the current user's id as the creator; Fetch overwrites it with the stored
            // value for existing rows.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        [RunLocal]
        private void Child_Create(bool isList)
        {
            this.Child_Create();
            // Marking old makes a later save call Child_Update, which goes through
            // DataPortal_Update and its concurrency check.
            this.MarkOld();
        }

        private void Child_Update()
        {
            DataPortal_Update();
        }

        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        /// <summary>
        /// Takes the purchase order id from the parent before inserting, so a child saved under a
        /// purchase order is linked to it.
        /// </summary>
        private void Child_Insert(VendorPurchaseOrder parent)
        {
            LoadProperty(PurchaseOrderIDProperty, parent.PurchaseOrderID);
            DataPortal_Insert();
        }

        /// <summary>
        /// Value1 is the account id and Value2 decides whether a missing row is an error.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<Int32, bool> criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor." + "PurchaseOrderAccountGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderAccountID", criteria.Value1));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else if (criteria.Value2 == true)
                        {
                            throw new DataPortalException(ExceptionResources.PurchaseOrderAccountGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used by GetChild; unlike the other overload, a missing row always throws.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor." + "PurchaseOrderAccountGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderAccountID", criteria.purchaseOrderAccountID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                            // mark as a child object
                            MarkAsChild();
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PurchaseOrderAccountGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: each snapshot is copied only after the value it mirrors is loaded, and
        /// the checksum is computed last so it covers every field loaded here.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PurchaseOrderAccountIDProperty, dr.GetInt32("PurchaseOrderAccountID"));
            LoadProperty(BudgetIDProperty, dr.GetInt32("BudgetID"));
            LoadProperty(PurchaseOrderIDProperty, dr.GetInt32("PurchaseOrderID"));
            LoadProperty(FundedAmountProperty, dr.GetDecimal("FundedAmount"));
            LoadProperty(OldFundedAmountProperty, ReadProperty(FundedAmountProperty));
            LoadProperty(EncumberedProperty, dr.GetDecimal("Encumbered"));
            LoadProperty(ExpendedProperty, dr.GetDecimal("Expended"));
            LoadProperty(MaxPurchaseLimitProperty, dr.GetDecimal("MaxPurchaseLimit"));
            LoadProperty(IsDefaultProperty, dr.GetBoolean("IsDefault"));
            LoadProperty(OriginalIsDefaultProperty, ReadProperty(IsDefaultProperty));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(OriginalBudgetIDProperty, ReadProperty(BudgetIDProperty));
            LoadProperty(OriginalPurchaseOrderIDProperty, ReadProperty(PurchaseOrderIDProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Runs inside a transaction scope, so the rule checks, the default clearing, the insert
        /// and the budget update commit or fail together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Re-enables rules that DataPortal_Create may have suppressed so CheckObjectRules
                // validates against the current rule set.
                BusinessRules.SuppressRuleChecking = false;

                CheckObjectRules();
                // Example: funded 500 with a purchase limit of 600 throws, while a limit of 500 or
                // less passes.
                CheckMaxPurchaseLimit(ReadProperty(FundedAmountProperty), ReadProperty(MaxPurchaseLimitProperty));
                CheckAvailableAmount();
                // Rejects the insert when the Get procedure returns a row for the same purchase
                // order and budget pair.
                CheckInsert(ReadProperty(PurchaseOrderIDProperty), ReadProperty(BudgetIDProperty));
                // Only one account per purchase order should be the default, so the existing
                // default is cleared before this row is stored with IsDefault set.
                if (ReadProperty(IsDefaultProperty))
                {
                    ClearDefaultPurchaseOrderBudgetLineItem(ReadProperty(PurchaseOrderIDProperty));
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor." + "PurchaseOrderAccountInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PurchaseOrderAccountID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PurchaseOrderAccountNew, this);

                    LoadProperty(PurchaseOrderAccountIDProperty, (Int32)cmd.Parameters["@p_PurchaseOrderAccountID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // @p_ModifiedDate is the output parameter added by SetParameters.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // UpdateBudget must run while OldFundedAmount still holds the previous value,
                    // since it adds the difference to the budget; the snapshots and checksum are
                    // reset only afterward so the next update starts from what was just saved.
                    UpdateBudget();
                    LoadProperty(OldFundedAmountProperty, ReadProperty(FundedAmountProperty));
                    LoadProperty(OriginalIsDefaultProperty, ReadProperty(IsDefaultProperty));
                    LoadProperty(OriginalBudgetIDProperty, ReadProperty(BudgetIDProperty));
                    LoadProperty(OriginalPurchaseOrderIDProperty, ReadProperty(PurchaseOrderIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Sends the fields shared by insert and update and adds the ModifiedDate output parameter
        /// that both callers read back. As a side effect, it stamps the current user as the
        /// modifier before the parameter is added.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetID", ReadProperty(BudgetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", ReadProperty(PurchaseOrderIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FundedAmount", ReadProperty(FundedAmountProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Encumbered", ReadProperty(EncumberedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Expended", ReadProperty(ExpendedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaxPurchaseLimit", ReadProperty(MaxPurchaseLimitProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", ReadProperty(IsDefaultProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        /// <summary>
        /// Transactional like the insert. Validation and the concurrency check all run before the
        /// update procedure, so any failure leaves the row and the budget unchanged.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("PurchaseOrderAccountUpdate DataPortal_Update");

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckMaxPurchaseLimit(ReadProperty(FundedAmountProperty), ReadProperty(MaxPurchaseLimitProperty));
                // Example: funded 100 with encumbered 60 and expended 50 throws because 110
                // exceeds 100.
                CheckFundedAmount(ReadProperty(FundedAmountProperty), ReadProperty(EncumberedProperty), ReadProperty(ExpendedProperty));
                if (IsPurchaseOrderBudgetLineItemUpdate)
                {
                    CheckAvailableAmount();
                }
                // Checks for a duplicate purchase order and budget pair only when either id
                // differs from its snapshot.
                CheckUpdate(ReadProperty(PurchaseOrderIDProperty), ReadProperty(BudgetIDProperty));
                CheckConcurrency(ReadProperty(PurchaseOrderAccountIDProperty));
                // Existing defaults are cleared only when IsDefault turns from false to true, so
                // saving an account that is already the default leaves it alone.
                if (ReadProperty(IsDefaultProperty) && !ReadProperty(OriginalIsDefaultProperty))
                {
                    ClearDefaultPurchaseOrderBudgetLineItem(ReadProperty(PurchaseOrderIDProperty));
                }
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor." + "PurchaseOrderAccountUpdate"))
                {                    
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderAccountID", ReadProperty(PurchaseOrderAccountIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PurchaseOrderAccountUpdate, this);

                    // After the update, the budget is adjusted by the funded amount's change, then
                    // the snapshots and checksum are refreshed just as in DataPortal_Insert.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    UpdateBudget();
                    LoadProperty(OldFundedAmountProperty, ReadProperty(FundedAmountProperty));
                    LoadProperty(OriginalIsDefaultProperty, ReadProperty(IsDefaultProperty));
                    LoadProperty(OriginalBudgetIDProperty, ReadProperty(BudgetIDProperty));
                    LoadProperty(OriginalPurchaseOrderIDProperty, ReadProperty(PurchaseOrderIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(PurchaseOrderAccountIDProperty));
        }

        /// <summary>
        /// The budget's encumbrances are reduced by this object's in-memory FundedAmount and
        /// BudgetID after the row is removed. A foreign key reference to the account blocks the
        /// delete before the procedure runs.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Int32 criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {                
                CheckConcurrency(criteria);

                if (ForeignKeyInfoList.GetForeignKeyCount("PurchaseOrderAccountID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor." + "PurchaseOrderAccountDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderAccountID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PurchaseOrderAccountDelete, this);                    
                    var parent = Accounting.Budget.Get(ReadProperty(BudgetIDProperty));
                    parent.EncumbrancesAmount = parent.EncumbrancesAmount - ReadProperty(FundedAmountProperty);
                    parent.Save();
                }
            }
        }

        /// <summary>
        /// Calls the Get procedure with purchase order and budget ids instead of an account id; any
        /// non-null scalar result counts as an existing row.
        /// </summary>
        private void CheckInsert(Int32 purchaseOrderID, Int32 budgetID)
        {
            bool exists = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor." + "PurchaseOrderAccountGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", purchaseOrderID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetID", budgetID));
                    exists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Available funds are budget plus amended minus encumbrances, and must cover the increase
        /// in funded amount. Example: 1000 + 200 − 900 = 300 available; a new account funded at 400
        /// (old 0) throws, while raising an account from 250 to 500 (increase 250) passes.
        /// </summary>
        private void CheckAvailableAmount()
        {
            var budgetInfo = BusinessInfo.Accounting.BudgetInfo.GetInfo(ReadProperty(BudgetIDProperty));
            if (budgetInfo.BudgetAmount + budgetInfo.AmendedAmount - budgetInfo.EncumbrancesAmount
                < ReadProperty(FundedAmountProperty) - ReadProperty(OldFundedAmountProperty))
            {
                throw new DataPortalException(StringResources.AmountExceedsAvailableFunds, this);
            }
        }

        private void CheckFundedAmount(decimal fundedAmount, decimal encumberedAmount, decimal expendedAmount)
        {
            if (fundedAmount < (encumberedAmount + expendedAmount))
            {
                throw new DataPortalException(StringResources.FundedAmountLessThanSumOfEncumberedExpended, this);
            }
        }

        /// <summary>
        /// Only a limit above the funded amount fails; equal values pass.
        /// </summary>
        private void CheckMaxPurchaseLimit(decimal fundedAmount, decimal maxPurchaseLimit)
        {
            if (maxPurchaseLimit > fundedAmount)
            {
                throw new DataPortalException(StringResources.MaxPurchaseLimitExceedsFundedAmount, this);
            }
        }

        /// <summary>
        /// Function.GetChangeState compares both snapshot ids with the new ones; ChangeState.None
        /// skips the duplicate lookup.
        /// </summary>
        private void CheckUpdate(Int32 purchaseOrderID, Int32 budgetID)
        {
            if (Function.GetChangeState(ReadProperty(OriginalPurchaseOrderIDProperty), purchaseOrderID
                , ReadProperty(OriginalBudgetIDProperty), budgetID).Equals(ChangeState.None))
            { return; }
            CheckInsert(purchaseOrderID, budgetID);
        }

        /// <summary>
        /// Reloads the stored row, whose Fetch computes a fresh checksum, and compares it with the
        /// checksum taken when this object was loaded or last saved. A missing row or any changed
        /// stored field makes the save fail.
        /// </summary>
        private void CheckConcurrency(Int32 purchaseOrderAccountID)
        {
            PurchaseOrderAccount current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor." + "PurchaseOrderAccountGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderAccountID", purchaseOrderAccountID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            current = new PurchaseOrderAccount(dr);
                        }
                    }
                }
            }
            if (object.Equals(current, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "PurchaseOrderAccount"), this);
            }
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "PurchaseOrderAccount"), this);
            }
        }

        /// <summary>
        /// Sets the purchase order id and runs the full insert path, including its rule, funds and
        /// duplicate checks, without going through the data portal.
        /// </summary>
        internal void Insert(Int32 purchaseOrderID)
        {
            LoadProperty(PurchaseOrderIDProperty, purchaseOrderID);
            DataPortal_Insert();
        }

        /// <summary>
        /// Adds the change in funded amount to the budget's encumbrances and saves the budget.
        /// Example: old 0 and funded 400 adds 400; old 250 and funded 500 adds 250; lowering from
        /// 500 to 300 adds −200.
        /// </summary>
        private void UpdateBudget()
        {
            var budget = Business.Accounting.Budget.Get(ReadProperty(BudgetIDProperty));
            if (ReadProperty(OldFundedAmountProperty) == 0)
            {
                budget.EncumbrancesAmount += ReadProperty(FundedAmountProperty);
            }
            else
            {
                budget.EncumbrancesAmount += (ReadProperty(FundedAmountProperty) - ReadProperty(OldFundedAmountProperty));
            }
            budget.Save();
        }

        /// <summary>
        /// Goes through the public setter, so the change is tracked and rules run like any other
        /// edit; the new total is stored on the next save.
        /// </summary>
        public void UpdateExpended(decimal actualCredit)
        {
            Expended += actualCredit;
        }

        /// <summary>
        /// Runs the clearing command through the data portal and returns its Cleared flag, which
        /// stays false when the procedure returns no value.
        /// </summary>
        public static bool ClearDefaultPurchaseOrderBudgetLineItem(Int32 purchaseOrderID)
        {
            return DataPortal.Execute(new ClearDefaultBudgetLineItem(purchaseOrderID)).Cleared;
        }
        #endregion

        #region Private Classes

        /// <summary>
        /// Single-id criteria that routes GetChild to the DataPortal_Fetch overload that marks the
        /// object as a child.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly Int32 _purchaseOrderAccountID;
            public Int32 purchaseOrderAccountID { get { return _purchaseOrderAccountID; } }
            public Criteria(Int32 purchaseOrderAccountID)
            {
                _purchaseOrderAccountID = purchaseOrderAccountID;
            }
        }

        [Serializable()]
        private class ClearDefaultBudgetLineItem : CommandBase<ClearDefaultBudgetLineItem>
        {
            private readonly Int32 _purchaseOrderID;
            /// <summary>
            /// Captured when the command is constructed, so the modifier id comes from the user on
            /// the calling side.
            /// </summary>
            private readonly Int32 _modifiedUserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;
            private bool _cleared = false;
            public bool Cleared { get { return _cleared; } }

            public ClearDefaultBudgetLineItem(Int32 purchaseOrderID)
            {
                _purchaseOrderID = purchaseOrderID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.ClearDefaultPurchaseOrderBudgetLineItem"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", _purchaseOrderID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", _modifiedUserID));

                        // The scalar result is cast to bool only when it is not null; otherwise
                        // Cleared keeps its false default.
                        var result = cmd.ExecuteScalar();
                        if (result != null)
                        { _cleared = (bool)result; }
                    }
                }
            }
        }

        #endregion
    }
}
