/*
 * Loads read-only lists of credit card account rows from the Accounting.CreditCardAccountGet
 * stored procedure. Each public GetInfoList overload checks CanGetObject, then either passes the
 * bare card ID or wraps its arguments in a criteria object and hands it to the CSLA data portal.
 * The data portal calls the private DataPortal_Fetch overload whose parameter type matches. Every
 * fetch opens a multi-tenant connection, adds the parameters its criteria supply, and appends one
 * CreditCardAccountInfo per returned row. The list is unlocked for the load and locked again
 * afterwards, so callers receive it read-only.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Security;
using System.Data;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class CreditCardAccountInfoList : ReadOnlyListBase<CreditCardAccountInfoList, CreditCardAccountInfo>
    {
        #region Criteria

        /// <summary>
        /// Criteria for a fetch by card and optional account status. Its type alone selects
        /// DataPortal_Fetch(Criteria), so it must stay a separate serializable class from
        /// BudgetStatusCriteria even though the two share fields.
        /// </summary>
        [Serializable]
        class Criteria
        {
            readonly int _creaditCardID;
            readonly int? _accountStatusID;

            public int CreaditCardID
            {
                get { return _creaditCardID; }
            }
            public int? AccountStatusID
            {
                get { return _accountStatusID; }
            }

            public Criteria(int creaditCardID, int? accountStatusID)
            {
                _creaditCardID = creaditCardID;
                _accountStatusID = accountStatusID;
            }
        }

        /// <summary>
        /// Criteria that adds a budget status to the card and the optional account status. Passing
        /// it makes the data portal call DataPortal_Fetch(BudgetStatusCriteria).
        /// </summary>
        [Serializable]
        class BudgetStatusCriteria
        {
            readonly int _creaditCardID;
            readonly int? _accountStatusID;
            readonly string _budgetStatus;

            public int CreaditCardID
            {
                get { return _creaditCardID; }
            }
            public int? AccountStatusID
            {
                get { return _accountStatusID; }
            }
            public string BudgetStatus
            {
                get { return _budgetStatus; }
            }

            public BudgetStatusCriteria(int creaditCardID, int? accountStatusID, string budgetStatus)
            {
                _creaditCardID =  creaditCardID ;
                _accountStatusID = accountStatusID;
                _budgetStatus = budgetStatus;
            }
        }

        #endregion

        #region Factory Methods and Constructor
        
        /// <summary>
        /// Private, so instances come only from the data portal through the GetInfoList factories.
        /// </summary>
        private CreditCardAccountInfoList()
        {
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Passes the bare int, which the data portal matches to DataPortal_Fetch(int), so no
        /// status filter is sent.
        /// </summary>
        public static CreditCardAccountInfoList GetInfoList(int creditCardID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardAccountInfoList"));
            }

            return DataPortal.Fetch<CreditCardAccountInfoList>(creditCardID);
        }

        /// <summary>
        /// A null accountStatusID produces the same parameters as GetInfoList(creditCardID), but
        /// the call still goes through the Criteria overload.
        /// </summary>
        public static CreditCardAccountInfoList GetInfoList(int creditCardID, int? accountStatusID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardAccountInfoList"));
            }

            return DataPortal.Fetch<CreditCardAccountInfoList>(new Criteria(creditCardID, accountStatusID));
        }

        public static CreditCardAccountInfoList GetInfoList(int creditCardID, int? accountStatusID, string budgetStatus)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardAccountInfoList"));
            }

            return DataPortal.Fetch<CreditCardAccountInfoList>(new BudgetStatusCriteria(creditCardID, accountStatusID, budgetStatus));
        }

        /// <summary>
        /// The search criteria object is passed through unchanged, and its own type selects
        /// DataPortal_Fetch(CreditCardAccountSearchCriteria).
        /// </summary>
        public static CreditCardAccountInfoList GetInfoList(CreditCardAccountSearchCriteria searchCreditCardAccountCriteria)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "CreditCardAccountInfoList"));
            }

            return DataPortal.Fetch<CreditCardAccountInfoList>(searchCreditCardAccountCriteria);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Fetches by card ID only. When the procedure returns no rows, the list stays empty rather
        /// than failing.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Turning off notifications avoids one ListChanged event per added row. Clearing
            // IsReadOnly is needed because ReadOnlyListBase rejects Add while the list is
            // read-only.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.CreditCardAccountGet"))
                {
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_CreditCardID", criteria));
                    // The nested using blocks release the reader, the command and the connection
                    // before the list is relocked.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new CreditCardAccountInfo(dr));
                        }
                    }
                }
            }
            // Flags are restored in reverse order, so the caller gets a read-only list with change
            // notifications back on.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnManager.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountGet"))
                {
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_CreditCardID", criteria.CreaditCardID));
                    // Only a non-null status is sent, and .Value unwraps the int? so the parameter
                    // carries a plain int.
                    if (criteria.AccountStatusID != null)
                        cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_AccountStatusID", criteria.AccountStatusID.Value));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new CreditCardAccountInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sends the card ID, account number and exact-match flag every time. The account number is
        /// null when the criteria were built from an empty string.
        /// </summary>
        private void DataPortal_Fetch(CreditCardAccountSearchCriteria searchCreditCardAccountCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnManager.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountGet"))
                {
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_CreditCardID", searchCreditCardAccountCriteria.CreditCardID));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_AccountNumber", searchCreditCardAccountCriteria.AccountNumber));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_IsExactMatch", searchCreditCardAccountCriteria.IsExactMatch));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new CreditCardAccountInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }

        /// <summary>
        /// Follows the same steps as the Criteria fetch and also passes the budget status.
        /// </summary>
        private void DataPortal_Fetch(BudgetStatusCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager zennotiaConnManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnManager.CreateCommand(CommandType.StoredProcedure, "Accounting.CreditCardAccountGet"))
                {
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_CreditCardID", criteria.CreaditCardID));
                    if (criteria.AccountStatusID != null)
                        cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_AccountStatusID", criteria.AccountStatusID.Value));
                    cmd.Parameters.Add(zennotiaConnManager.CreateParameter("@p_BudgetStatus", criteria.BudgetStatus));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new CreditCardAccountInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
