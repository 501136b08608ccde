/*
 * Loads a read-only list of account search results through the CSLA data portal, in one of two
 * ways. GetInfoList passes a BasicSearchCriteria that routes to a stored procedure chosen by the
 * exact-match flag. GetAdvancedResultsInfoList passes an AccountSearchCriteria that routes to SQL
 * text built by GetSearchQuery and GetConditionalParameters. Both fetch overloads unlock the list,
 * add one AccountSearchInfo per data row and lock it again. The contains and advanced searches
 * first read a one-row count result set to set ExceedsMaxRecords, then read the rows themselves
 * from the next result set.
 */
using System;
using System.Data;
using System.Security;
using System.Text;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    #region AccountSearchInfoList

    /// <summary>
    /// AccountSearchInfoList (read only list).<br/>
    /// This is a generated <see cref="AccountSearchInfoList"/> business object.
    /// This class is a root object.
    /// </summary>
    /// <remarks>
    /// The items of the <see cref="AccountSearchInfo"/> list
    /// are considered to be the same as the <see cref="AccountSearchInfo"/> object.
    /// </remarks>
    [Serializable]
    public class AccountSearchInfoList : ReadOnlyListBase<AccountSearchInfoList, AccountSearchInfo>
    {

        #region Business Methods
        /// <summary>
        /// Basic search criteria
        /// </summary>
        [Serializable]
        class BasicSearchCriteria
        {
            /// <summary>
            /// Set once by the constructor; the criteria object travels to the data portal and
            /// picks the basic DataPortal_Fetch overload by its type.
            /// </summary>
            private readonly string _searchString = string.Empty;
            private readonly bool _exactMatchFlag;

            /// <summary>
            /// Gets the SearchString
            /// </summary>
            public string SearchString
            {
                get
                {
                    return _searchString;
                }
            }

            /// <summary>
            /// Gets the ExactMatchFlag
            /// </summary>
            public bool ExactMatchFlag
            {
                get
                {
                    return _exactMatchFlag;
                }
            }

            /// <summary>
            /// Stores the text and flag as given; the fetch uses the flag both to choose the
            /// procedure and to decide whether a row limit and a count result set are involved.
            /// </summary>
            public BasicSearchCriteria(string searchString, bool exactMatchFlag)
            {
                _searchString = searchString;
                _exactMatchFlag = exactMatchFlag;
            }
        }

        #endregion Business Methods
        /// <summary>
        /// Record overflow
        /// </summary>
        /// <remarks>Used with non-exact match searches</remarks>
        public bool ExceedsMaxRecords { get; set; }

        #region Constructors

        /// <summary>
        /// Empty Constructor
        /// </summary>
        private AccountSearchInfoList()
        {
            /* Require use of factory method */
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Returns True if the User Role can view object
        /// </summary>
        /// <returns>True if the User Role can view object</returns>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so both factories go on to the data portal fetch.
            return true;
        }

        /// <summary>
        ///  Gets a Linked Basic Search collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AccountSearchInfoList"/> collection.</returns>
        public static AccountSearchInfoList GetInfoList(string searchString, bool exactMatchFlag)
        {
            // Checked before any database work; a false result raises SecurityException with the
            // type name formatted into the resource message.
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountSearchInfoList"));
            }
            // DataPortal.Fetch dispatches on the criteria type, so a BasicSearchCriteria reaches
            // the stored-procedure overload of DataPortal_Fetch.
            return DataPortal.Fetch<AccountSearchInfoList>(new BasicSearchCriteria(searchString, exactMatchFlag));
        }

        /// <summary>
        /// Gets an Advanced Search collection.
        /// </summary>
        /// <param name="accountSearchCriteria">Search Criteria</param>
        /// <returns>A reference to the fetched <see cref="AccountSearchInfoList"/> collection.</returns>
        public static AccountSearchInfoList GetAdvancedResultsInfoList(AccountSearchCriteria accountSearchCriteria)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountSearchInfoList"));
            }
            // An AccountSearchCriteria argument reaches the overload that builds and runs dynamic
            // SQL text.
            return DataPortal.Fetch<AccountSearchInfoList>(accountSearchCriteria);
        }

        /// <summary>
        /// Loads a <see cref="AccountSearchInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(BasicSearchCriteria criteria)
        {
            // Turns off change notifications and lifts the read-only lock so the Add calls below
            // can fill the list; both are restored after the reader closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The row limit comes from a configured maximum under the account-search key and is
            // used both as a procedure parameter and for the overflow check.
            int numberOfRecordToDisplay = FASTER.Application.Common.Function.GetSearchMaxCount(SearchMaxLimitKeys.AccountSearchMaxCount.ToString());

            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The procedure name depends only on ExactMatchFlag; see GetStoredProcedure.
                using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(criteria.ExactMatchFlag)))
                {
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AccountNumber", criteria.SearchString));

                    // Only the contains procedure takes a row limit; the exact procedure receives
                    // just the user ID and account number.
                    if (!criteria.ExactMatchFlag)
                    {
                        cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_NumberOfRecordToDisplay", numberOfRecordToDisplay));
                    }

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The contains procedure returns two result sets: a single row with
                        // NumberOfRecord, then the account rows. If the first Read finds nothing,
                        // the list stays empty and ExceedsMaxRecords keeps its default of false.
                        if (!criteria.ExactMatchFlag)
                        {
                            if (dr.Read())
                            {
                                // With a limit of 100 and a reported count of 150, 150 > 100 sets
                                // ExceedsMaxRecords to true; a count of exactly 100 leaves it
                                // false.
                                ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > numberOfRecordToDisplay;

                                // Advances past the count row to the account rows; each row
                                // becomes one AccountSearchInfo.
                                if (dr.NextResult())
                                {
                                    while (dr.Read())
                                    {
                                        Add(new AccountSearchInfo(dr));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The exact procedure returns the account rows directly with no count
                            // result set, so ExceedsMaxRecords is not set here.
                            while (dr.Read())
                            {
                                Add(new AccountSearchInfo(dr));
                            }
                        }
                    }
                }
            }

            // Locks the list again and restores notifications in the reverse order of the opening
            // steps.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="AccountSearchInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(AccountSearchCriteria accountSearchCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            int numberOfRecordToDisplay = Function.GetSearchMaxCount(SearchMaxLimitKeys.AccountSearchMaxCount.ToString());

            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The SQL text and the parameters below are built from the same criteria under the
                // same conditions. Each placeholder the query contains has a matching parameter
                // added here, and each parameter added here has a placeholder, so the two must
                // change together.
                using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.Text, GetSearchQuery(accountSearchCriteria, numberOfRecordToDisplay)))
                {
                    // The user ID is always added because GetConditionalParameters always emits
                    // the user-organization condition.
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    // An empty string and an ID of zero both mean the criterion is unused, so
                    // neither a parameter nor a SQL condition is produced for it.
                    if (accountSearchCriteria.SearchString != string.Empty)
                    {
                        cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AccountNumber", accountSearchCriteria.SearchString));
                    }

                    if (accountSearchCriteria.AccountTypeID != 0)
                    {
                        cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AccountTypeID", accountSearchCriteria.AccountTypeID));
                    }

                    if (accountSearchCriteria.AccountStatusID != 0)
                    {
                        cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_AccountStatusID", accountSearchCriteria.AccountStatusID));
                    }

                    if (accountSearchCriteria.OrganizationId != string.Empty)
                    {
                        cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_OrganizationID", accountSearchCriteria.OrganizationId));
                    }

                    // OtherType selects at most one extra filter whose value comes from
                    // OtherValueText. An unrecognised type adds nothing.
                    switch (accountSearchCriteria.OtherType)
                    {
                        case "Comments":
                            if (accountSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_Comments", accountSearchCriteria.OtherValueText));
                            }
                            break;
                        case "External Account Code":
                            if (accountSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ExternalAccountCode", accountSearchCriteria.OtherValueText));
                            }
                            break;
                        case "External Group":
                            if (accountSearchCriteria.OtherValueText != string.Empty)
                            {
                                // Convert.ToInt32 throws FormatException when the text is not a
                                // whole number, so these numeric filters need numeric text from
                                // the caller.
                                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ExternalGroupID", Convert.ToInt32(accountSearchCriteria.OtherValueText)));
                            }
                            break;
                        case "Fiscal Year":
                            if (accountSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_BudgetYearID", Convert.ToInt32(accountSearchCriteria.OtherValueText)));
                            }
                            break;
                        case "Sub Account Of":
                            if (accountSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_SubAccountID", Convert.ToInt32(accountSearchCriteria.OtherValueText)));
                            }
                            break;
                        case "Tax Line Mapping":
                            if (accountSearchCriteria.OtherValueText != string.Empty)
                            {
                                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_TaxLineID", Convert.ToInt32(accountSearchCriteria.OtherValueText)));
                            }
                            break;
                        case "Unencumbered Balance":
                            if (accountSearchCriteria.OtherValueText != string.Empty)
                            {
                                // The unencumbered filter is parsed as decimal, so text such as
                                // 250.75 is accepted here.
                                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_UnEncumberedAmount", Convert.ToDecimal(accountSearchCriteria.OtherValueText)));
                            }
                            break;
                        default:
                            // Do nothing
                            break;
                    }

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The built batch returns the count of rows placed in the temporary table
                        // first, then at most numberOfRecordToDisplay rows. SET ROWCOUNT caps that
                        // table at the limit plus 10. With a limit of 100, at most 110 rows are
                        // inserted, so a count of 110 makes 110 > 100 and sets ExceedsMaxRecords.
                        if (dr.Read())
                        {
                            ExceedsMaxRecords = dr.GetInt32("NumberOfRecord") > numberOfRecordToDisplay;

                            if (dr.NextResult())
                            {
                                while (dr.Read())
                                {
                                    Add(new AccountSearchInfo(dr));
                                }
                            }
                        }
                    }
                }
            }


            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Maps the flag to one of two procedure names: the exact variant for true and the contains
        /// variant for false.
        /// </summary>
        private string GetStoredProcedure(bool exactMatchFlag)
        {
            string retValue;

            if (exactMatchFlag)
            {
                retValue = "Accounting.AccountSearchExactGet";
            }
            else
            {
                retValue = "Accounting.AccountSearchContainsGet";
            }
            return retValue;
        }

        private string GetSearchQuery(AccountSearchCriteria accountSearchCriteria, int numberOfRecordToDisplay)
        {
            string conditionalParameters = string.Empty;

            StringBuilder retVal = new StringBuilder(string.Format("SET ROWCOUNT {0} ", numberOfRecordToDisplay + 10));
            retVal.Append("SELECT DISTINCT Account.AccountID,Account.Number,Account.Name,TLOrganization.Organization,TLOrganization.OrganizationDesc,Account.Status,TLAccountStatus.AccountStatusDesc,Faster.TLBudgetYear.BudgetYear,Budget.Encumbrances,((Budget.Amount + Budget.AmendedAmount)-Budget.Encumbrances) as 'Unencumbered', [faster].[fx_BudgetSpentGet]( Budget.BudgetID ) AS 'Expended' INTO #TempAccountSearch " +
                "FROM  Accounting.Account INNER JOIN  Accounting.Budget ON Account.AccountID=Budget.AccountID " +
                "INNER JOIN  faster.TLOrganization ON Account.Organization=TLOrganization.Organization " +
                "INNER JOIN  faster.TLAccountStatus on Account.Status=TLAccountStatus.AccountStatusID " +
                "INNER JOIN faster.TLBudgetYear ON faster.TLBudgetYear.BudgetYearID=Accounting.Budget.BudgetYearID " +
                "LEFT OUTER JOIN Security.UserOrganization ON Security.UserOrganization.Organization = Account.Organization");

            // The returned clause always ends with the user-organization condition, so it is never
            // empty and any OtherType filter below is joined to it with AND.
            conditionalParameters = GetConditionalParameters(accountSearchCriteria);

            // Comments and External Account Code switch between equality and a contains LIKE, so a
            // non-exact Comments search adds AND ([Comment] LIKE '%' + @p_Comments + '%'). The
            // other types use equality, except Unencumbered Balance, which compares with <=.
            switch (accountSearchCriteria.OtherType)
            {
                case "Comments":
                    if (accountSearchCriteria.OtherValueText != string.Empty)
                    {
                        if (conditionalParameters != string.Empty)
                        {
                            retVal.Append(conditionalParameters);
                            if (accountSearchCriteria.ExactMatchFlag)
                            {
                                retVal.Append(" AND ([Comment] = @p_Comments) ");
                            }
                            else
                            {
                                retVal.Append(" AND ([Comment] LIKE '%' + @p_Comments + '%') ");
                            }
                        }
                        else
                        {
                            if (accountSearchCriteria.ExactMatchFlag)
                            {
                                retVal.Append(" WHERE ([Comment] = @p_Comments) ");
                            }
                            else
                            {
                                retVal.Append(" WHERE ([Comment] LIKE '%' + @p_Comments + '%') ");
                            }
                        }
                    }
                    else
                    {
                        // With no OtherValueText only the shared clause is appended, matching the
                        // fetch, which adds no parameter in that case.
                        retVal.Append(conditionalParameters);
                    }
                    break;
                case "External Account Code":
                    if (accountSearchCriteria.OtherValueText != string.Empty)
                    {
                        if (conditionalParameters != string.Empty)
                        {
                            retVal.Append(conditionalParameters);
                            if (accountSearchCriteria.ExactMatchFlag)
                            {
                                retVal.Append(" AND ([Account].[ExternalAccount] =  @p_ExternalAccountCode )");
                            }
                            else
                            {
                                retVal.Append(" AND ([Account].[ExternalAccount] LIKE  '%' +  @p_ExternalAccountCode + '%' )");
                            }
                        }
                        else
                        {
                            if (accountSearchCriteria.ExactMatchFlag)
                            {
                                retVal.Append(" WHERE ([Account].[ExternalAccount] =  @p_ExternalAccountCode )");
                            }
                            else
                            {
                                retVal.Append(" WHERE ([Account].[ExternalAccount] LIKE  '%' +  @p_ExternalAccountCode + '%' )");
                            }
                        }
                    }
                    else
                    {
                        retVal.Append(conditionalParameters);
                    }
                    break;
                case "External Group":
                    // These branches append the shared clause and add the type filter only when
                    // OtherValueText is non-empty, the same condition under which the fetch adds
                    // the numeric parameter.
                    if (conditionalParameters != string.Empty)
                    {
                        retVal.Append(conditionalParameters);
                        if (accountSearchCriteria.OtherValueText != string.Empty)
                        {
                            retVal.Append(" AND ([Account].[ExternalGroup] = @p_ExternalGroupID)");
                        }
                    }
                    else
                    {
                        if (accountSearchCriteria.OtherValueText != string.Empty)
                        {
                            retVal.Append(" WHERE ([Account].[ExternalGroup] = @p_ExternalGroupID)");
                        }
                    }
                    break;
                case "Fiscal Year":
                    if (conditionalParameters != string.Empty)
                    {
                        retVal.Append(conditionalParameters);
                        if (accountSearchCriteria.OtherValueText != string.Empty)
                        {
                            retVal.Append(" AND (faster.[TLBudgetYear].[BudgetYearID] = @p_BudgetYearID)");
                        }
                    }
                    else
                    {
                        if (accountSearchCriteria.OtherValueText != string.Empty)
                        {
                            retVal.Append(" WHERE (faster.[TLBudgetYear].[BudgetYearID] = @p_BudgetYearID)");
                        }
                    }
                    break;
                case "Sub Account Of":
                    if (conditionalParameters != string.Empty)
                    {
                        retVal.Append(conditionalParameters);
                        if (accountSearchCriteria.OtherValueText != string.Empty)
                        {
                            retVal.Append(" AND ([Account].[SubaccountOf] = @p_SubAccountID)");
                        }
                    }
                    else
                    {
                        if (accountSearchCriteria.OtherValueText != string.Empty)
                        {
                            retVal.Append(" WHERE ([Account].[SubaccountOf] = @p_SubAccountID)");
                        }
                    }
                    break;
                case "Tax Line Mapping":
                    if (conditionalParameters != string.Empty)
                    {
                        retVal.Append(conditionalParameters);
                        if (accountSearchCriteria.OtherValueText != string.Empty)
                        {
                            retVal.Append(" AND ([Account].[TaxLineMapping] = @p_TaxLineID)");
                        }
                    }
                    else
                    {
                        if (accountSearchCriteria.OtherValueText != string.Empty)
                        {
                            retVal.Append(" WHERE ([Account].[TaxLineMapping] = @p_TaxLineID)");
                        }
                    }
                    break;
                case "Unencumbered Balance":
                    if (conditionalParameters != string.Empty)
                    {
                        retVal.Append(conditionalParameters);
                        if (accountSearchCriteria.OtherValueText != string.Empty)
                        {
                            // Keeps budget rows whose unencumbered amount is at most the given
                            // value; with 500, a row with 1000 + 0 - 600 = 400 is kept and one
                            // with 900 is not.
                            retVal.Append(" AND (([Budget].[Amount] +  [Budget].[AmendedAmount])-[Budget].[Encumbrances] <= @p_UnEncumberedAmount)");
                        }
                    }
                    else
                    {
                        if (accountSearchCriteria.OtherValueText != string.Empty)
                        {
                            retVal.Append(" WHERE (([Budget].[Amount] +  [Budget].[AmendedAmount])-[Budget].[Encumbrances] <= @p_UnEncumberedAmount)");
                        }
                    }
                    break;
                default:
                    // Rebuilds the same clause already held in conditionalParameters; no OtherType
                    // filter is added.
                    retVal.Append(GetConditionalParameters(accountSearchCriteria));
                    break;
            }

            // Orders the insert into the temporary table; the final TOP select below applies the
            // same order again on the table's columns.
            retVal.Append(" ORDER BY Faster.TLOrganization.Organization ASC, Faster.TLBudgetYear.BudgetYear DESC, Account.Number ASC");

            // With a limit of 100 this reads SELECT TOP(100) after the count select, which is the
            // order the fetch reads its two result sets in. @@ROWCOUNT here is the number of rows
            // the insert placed in the temporary table.
            retVal.Append(string.Format(" SELECT @@ROWCOUNT AS NumberOfRecord SELECT TOP({0}) * FROM #TempAccountSearch ORDER BY Organization ASC, BudgetYear DESC, Number ASC DROP Table #TempAccountSearch;", numberOfRecordToDisplay));
            return retVal.ToString();
        }

        /// <summary>
        /// Builds the WHERE part from status, type, organization and account number in that order.
        /// whereClause stays true until the first condition is written, so the first condition uses
        /// WHERE and the rest use AND. With status 2 and an organization set, the result is WHERE
        /// status, AND organization, AND user.
        /// </summary>
        private string GetConditionalParameters(AccountSearchCriteria accountSearchCriteria)
        {
            StringBuilder retVal = new StringBuilder();
            bool whereClause = true;

            if (accountSearchCriteria.AccountStatusID != 0)
            {
                retVal.Append(" WHERE ([Account].[Status] = @p_AccountStatusID) ");
                whereClause = false;
            }

            if (accountSearchCriteria.AccountTypeID != 0)
            {
                if (whereClause)
                {
                    retVal.Append(" WHERE ([Account].[AccountType] = @p_AccountTypeID) ");
                    whereClause = false;
                }
                else
                {
                    retVal.Append(" AND ([Account].[AccountType] = @p_AccountTypeID) ");
                }
            }

            if (accountSearchCriteria.OrganizationId != string.Empty)
            {
                if (whereClause)
                {
                    retVal.Append(" WHERE ([Account].[Organization] = @p_OrganizationID)");
                    whereClause = false;
                }
                else
                {
                    retVal.Append(" AND ([Account].[Organization] = @p_OrganizationID)");
                }
            }

            // The exact flag chooses between equality on the account number and a LIKE that wraps
            // the number in % wildcards on both sides.
            if (accountSearchCriteria.SearchString != string.Empty)
            {
                if (accountSearchCriteria.ExactMatchFlag == false)
                {
                    if (whereClause)
                    {
                        retVal.Append(" WHERE  ([Account].[Number] LIKE  '%' +  @p_AccountNumber + '%' )");
                        whereClause = false;
                    }
                    else
                    {
                        retVal.Append(" AND ([Account].[Number] LIKE  '%' +  @p_AccountNumber + '%' )");
                    }
                }
                else
                {
                    if (whereClause)
                    {
                        retVal.Append(" WHERE  ([Account].[Number] =  @p_AccountNumber )");
                        whereClause = false;
                    }
                    else
                    {
                        retVal.Append(" AND ([Account].[Number] =  @p_AccountNumber )");
                    }
                }
            }
            // The user condition is always appended, choosing its keyword by whether a WHERE is
            // already present; with no other criteria the result is just WHERE
            // (Security.UserOrganization.UserID = @p_UserID). Because this filters on a column of
            // the left-outer-joined table, accounts with no matching user-organization row are
            // excluded.
            if (retVal.ToString().Contains("WHERE"))
            {
                retVal.Append(" AND (Security.UserOrganization.UserID = @p_UserID)");
            }
            else
            {
                retVal.Append(" WHERE (Security.UserOrganization.UserID = @p_UserID)");
            }

            return retVal.ToString();
        }

        #endregion

    }

    #endregion

}
