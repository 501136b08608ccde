/*
 * Loads a read-only credit card account record, with its budget figures, through the CSLA data
 * portal from the stored procedure Accounting.CreditCardAccountGet. GetInfo passes an account ID
 * and gets the full row through Fetch. GetInfoForWebService wraps a card, an optional budget and
 * an optional default flag in WebServiceCriteria and fills only three fields through
 * FetchWebService. Fetch calls FetchWebService for those three fields, then loads the rest and
 * derives AvailableAmount and AccountNumberWithName from values it has just loaded. The internal
 * constructor is a third entry point: it takes a reader that its caller has already moved onto a
 * row.
 */
using System;
using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Data;
using System.Security;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class CreditCardAccountInfo : ReadOnlyBase<CreditCardAccountInfo>
    {
        #region Declarations

        /// <summary>
        /// These registered properties back every public getter below; CSLA keeps their values in
        /// the base class field manager, so the static fields only describe the properties and hold
        /// no data.
        /// </summary>
        private static readonly PropertyInfo<Int32> CreditCardAccountIDProperty = RegisterProperty<Int32>(typeof(CreditCardAccountInfo), new PropertyInfo<Int32>("CreditCardAccountID", "Credit Card Account ID"));
        private static readonly PropertyInfo<Int32> CreditCardIDProperty = RegisterProperty<Int32>(typeof(CreditCardAccountInfo), new PropertyInfo<Int32>("CreditCardID", "Credit Card ID"));
        private static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(typeof(CreditCardAccountInfo), new PropertyInfo<bool>("IsDefault", "Is Default"));
        private static readonly PropertyInfo<Decimal> EncumberedProperty = RegisterProperty<Decimal>(typeof(CreditCardAccountInfo), new PropertyInfo<Decimal>("Encumbered ", "Encumbered"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(CreditCardAccountInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<Decimal> ExpendedProperty = RegisterProperty<Decimal>(typeof(CreditCardAccountInfo), new PropertyInfo<Decimal>("Expended", "Expended"));
        private static readonly PropertyInfo<Int32> BudgetIDProperty = RegisterProperty<Int32>(typeof(CreditCardAccountInfo), new PropertyInfo<Int32>("BudgetID", "Budget ID"));
        private static readonly PropertyInfo<Int16> BudgetYearProperty = RegisterProperty<Int16>(typeof(CreditCardAccountInfo), new PropertyInfo<Int16>("BudgetYear", "Budget Year"));
        private static readonly PropertyInfo<Decimal> BudgetAmendedAmountProperty = RegisterProperty<Decimal>(typeof(CreditCardAccountInfo), new PropertyInfo<Decimal>("BudgetAmendedAmount", "Budget Amended Amount"));
        private static readonly PropertyInfo<Decimal> BudgetEncumbrancesAmountProperty = RegisterProperty<Decimal>(typeof(CreditCardAccountInfo), new PropertyInfo<Decimal>("BudgetEncumbrancesAmount", "Budget Encumbrances Amount"));
        private static readonly PropertyInfo<Decimal> BudgetAmountProperty = RegisterProperty<Decimal>(typeof(CreditCardAccountInfo), new PropertyInfo<Decimal>("BudgetAmount", "Budget Amount"));
        private static readonly PropertyInfo<Decimal> AvailableAmountProperty = RegisterProperty<Decimal>(typeof(CreditCardAccountInfo), new PropertyInfo<Decimal>("AvailableAmount", "Available Amount"));
        private static readonly PropertyInfo<String> AccountNumberProperty = RegisterProperty<String>(typeof(CreditCardAccountInfo), new PropertyInfo<String>("AccountNumber", "Account Number"));
        private static readonly PropertyInfo<String> AccountNameProperty = RegisterProperty<String>(typeof(CreditCardAccountInfo), new PropertyInfo<String>("AccountName", "Account Name"));
        private static readonly PropertyInfo<Decimal> MaxPurchaseLimitProperty = RegisterProperty<Decimal>(typeof(CreditCardAccountInfo), new PropertyInfo<Decimal>("MaxPurchaseLimit ", "Max Purchase Limit"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<Int32>(typeof(CreditCardAccountInfo), new PropertyInfo<Int32>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<Int32>(typeof(CreditCardAccountInfo), new PropertyInfo<Int32>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(CreditCardAccountInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(CreditCardAccountInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// These four are registered from lambdas, so their names come from the properties they
        /// point at rather than from literal strings.
        /// </summary>
        private static readonly PropertyInfo<String> BudgetStatusProperty = RegisterProperty<String>(c => c.BudgetStatus);
        private static readonly PropertyInfo<String> AccountNumberWithNameProperty = RegisterProperty<String>(c => c.AccountNumberWithName);
        private static readonly PropertyInfo<Int32> AccountStatusProperty = RegisterProperty<Int32>(c => c.AccountStatus);
        private static readonly PropertyInfo<String> AccountStatusDescProperty = RegisterProperty<String>(c => c.AccountStatusDesc);

        public int CreditCardAccountID { get { return GetProperty(CreditCardAccountIDProperty); } }
        public int CreditCardID { get { return GetProperty(CreditCardIDProperty); } }
        public bool IsDefault { get { return GetProperty(IsDefaultProperty); } }
        public Decimal Encumbered { get { return GetProperty(EncumberedProperty); } }
        public bool IsObsolete { get { return GetProperty(IsObsoleteProperty); } }
        public Decimal Expended { get { return GetProperty(ExpendedProperty); } }
        public int BudgetID { get { return GetProperty(BudgetIDProperty); } }
        public Int16 BudgetYear { get { return GetProperty(BudgetYearProperty); } }
        public Decimal BudgetAmendedAmount { get { return GetProperty(BudgetAmendedAmountProperty); } }
        public Decimal BudgetEncumbrancesAmount { get { return GetProperty(BudgetEncumbrancesAmountProperty); } }
        public Decimal BudgetAmount { get { return GetProperty(BudgetAmountProperty); } }
        public Decimal AvailableAmount { get { return GetProperty(AvailableAmountProperty); } }
        public String AccountNumber { get { return GetProperty(AccountNumberProperty); } }
        public String AccountName { get { return GetProperty(AccountNameProperty); } }
        public Decimal MaxPurchaseLimit { get { return GetProperty(MaxPurchaseLimitProperty); } }
        public int CreatedUserID { get { return GetProperty(CreatedUserIDProperty); } }
        public int ModifiedUserID { get { return GetProperty(ModifiedUserIDProperty); } }
        /// <summary>
        /// Function.ToLocalTime is applied to the stored value on every read and the result is
        /// never written back, so ReadProperty inside the class still sees the value as loaded.
        /// </summary>
        public DateTime CreatedDate { get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); } }
        public DateTime ModifiedDate { get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); } }
        public String BudgetStatus { get { return GetProperty(BudgetStatusProperty); } }
        public String AccountNumberWithName { get { return GetProperty(AccountNumberWithNameProperty); } }
        public Int32 AccountStatus { get { return GetProperty(AccountStatusProperty); } }
        public String AccountStatusDesc { get { return GetProperty(AccountStatusDescProperty); } }

        #endregion

        #region Constructor
        /// <summary>
        /// Private so callers go through the factories or the internal constructor; the data portal
        /// still creates instances through it for its fetch methods.
        /// </summary>
        private CreditCardAccountInfo() { }

        /// <summary>
        /// Builds an instance from a reader the caller has already advanced with Read; the current
        /// row must carry every column Fetch reads.
        /// </summary>
        internal CreditCardAccountInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Criteria
        /// <summary>
        /// Criteria for the web service lookup. It is Serializable because DataPortal.Fetch may
        /// carry it across the portal, and its type is what routes the call to the matching
        /// DataPortal_Fetch overload.
        /// </summary>
        [Serializable]
        private class WebServiceCriteria
        {
            public int CreditCardID { get; set; }
            public int? BudgetID { get; set; }
            public bool? IsDefault { get; set; }
            /// <summary>
            /// The parameterless constructor sets IsDefault to false, while the three-argument one
            /// keeps whatever is passed, including null.
            /// </summary>
            public WebServiceCriteria() { IsDefault = false; }
            public WebServiceCriteria(int creditCardID, int? budgetID, bool? isDefault) 
            {
                CreditCardID = creditCardID;
                BudgetID = budgetID;
                IsDefault = isDefault;
            }
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Returns true unconditionally, so as the code stands the SecurityException branches in
        /// both factories are not reached.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// A plain int criteria makes the data portal call DataPortal_Fetch(int). If no row
        /// matches, that method throws DataPortalException, so no empty object is returned.
        /// </summary>
        public static CreditCardAccountInfo GetInfo(int creditCardAccountID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardAccountInfo"));
            return DataPortal.Fetch<CreditCardAccountInfo>(creditCardAccountID);
        }

        /// <summary>
        /// The returned object holds only CreditCardAccountID, IsObsolete and BudgetID. Every other
        /// property keeps its type default, such as 0, false or null.
        /// </summary>
        public static CreditCardAccountInfo GetInfoForWebService(int creditCardID, int? budgetID, bool? isDefault)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardAccountInfo"));
            return DataPortal.Fetch<CreditCardAccountInfo>(new WebServiceCriteria(creditCardID, budgetID, isDefault));
        }
        #endregion

        #region DataAccess

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connect = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = connect.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountGet"))
            {
                command.Parameters.Add(connect.CreateParameter("@p_CreditCardAccountID", criteria));
                using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                {
                    // An empty result throws rather than returning a default object, so an unknown
                    // ID shows up as an error for the caller.
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.CreditCardAccountInfoGet, this);
                }
            }
        }

        /// <summary>
        /// criteria is a WebServiceCriteria type
        /// </summary>
        private void DataPortal_Fetch(WebServiceCriteria criteria)
        {
            // Uses the same stored procedure as the ID lookup, but with a different parameter set.
            // A null BudgetID or IsDefault is handed to CreateParameter as is.
            using (ZennotiaConnectionManager connect = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = connect.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountGet"))
            {
                command.Parameters.Add(connect.CreateParameter("@p_CreditCardID", criteria.CreditCardID));
                command.Parameters.Add(connect.CreateParameter("@p_BudgetID", criteria.BudgetID));
                command.Parameters.Add(connect.CreateParameter("@p_IsDefault", criteria.IsDefault));
                using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                {
                    // Only FetchWebService runs on this path, so it reads just three columns from
                    // the row, not the full set that Fetch needs.
                    if (dr.Read())
                        FetchWebService(dr);
                    else
                        throw new DataPortalException(ExceptionResources.CreditCardAccountInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Loads the three fields that both fetch paths share; Fetch calls it first, so both paths
        /// read these columns the same way.
        /// </summary>
        private void FetchWebService(NullableDataReader dr)
        {
            LoadProperty(CreditCardAccountIDProperty, dr.GetInt32("CreditCardAccountID"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(BudgetIDProperty, dr.GetInt32("BudgetID"));
        }

        /// <summary>
        /// LoadProperty sets each value without running authorization or business rules, which
        /// suits a read-only object. Derived values are computed with ReadProperty after their
        /// inputs are loaded, so the order of these lines matters.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            FetchWebService(dr);
            LoadProperty(BudgetYearProperty, dr.GetInt16("BudgetYear"));
            LoadProperty(BudgetAmendedAmountProperty, dr.GetDecimal("AmendedAmount"));
            LoadProperty(BudgetEncumbrancesAmountProperty, dr.GetDecimal("Encumbrances"));
            LoadProperty(BudgetAmountProperty, dr.GetDecimal("Amount"));
            LoadProperty(EncumberedProperty, dr.GetDecimal("Encumbered"));
            LoadProperty(ExpendedProperty, dr.GetDecimal("Expended"));
            // AvailableAmount = Amount + AmendedAmount - Encumbrances; Encumbered and Expended
            // play no part in it. For example, 1000 + 250 - 400 gives 850.
            LoadProperty(AvailableAmountProperty, ReadProperty(BudgetAmountProperty) + ReadProperty(BudgetAmendedAmountProperty) - ReadProperty(BudgetEncumbrancesAmountProperty));
            LoadProperty(AccountNumberProperty, dr.GetString("Number"));
            LoadProperty(AccountNameProperty, dr.GetString("Name"));
            LoadProperty(CreditCardIDProperty, dr.GetInt32("CreditCardID"));
            LoadProperty(MaxPurchaseLimitProperty, dr.GetDecimal("MaxPurchaseLimit"));
            LoadProperty(IsDefaultProperty, dr.GetBoolean("IsDefault"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(BudgetStatusProperty, dr.GetString("BudgetStatus"));
            // Must come after the Number and Name loads: placed earlier, ReadProperty would return
            // null for both and the formatted text would lack them. The layout comes from the
            // DisplayNameCodeFormat resource.
            LoadProperty(AccountNumberWithNameProperty, String.Format(StringResources.DisplayNameCodeFormat, ReadProperty(AccountNumberProperty), ReadProperty(AccountNameProperty)));
            // The Status column is the numeric code and the AccountStatus column is its text; they
            // load into AccountStatus and AccountStatusDesc respectively, so column and property
            // names do not line up one-to-one.
            LoadProperty(AccountStatusProperty, dr.GetInt32("Status"));
            LoadProperty(AccountStatusDescProperty, dr.GetString("AccountStatus"));
        }
        #endregion
    }
}
