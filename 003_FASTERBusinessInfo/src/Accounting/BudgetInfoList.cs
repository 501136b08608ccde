/*
 * Loads read-only lists of BudgetInfo objects from the Accounting.BudgetGet stored procedure, one
 * list for each combination of filters. Each GetInfoList overload checks CanGetObject and passes a
 * different criteria type to DataPortal.Fetch. CSLA routes it to the DataPortal_Fetch overload
 * with the matching parameter: none, an int account ID, Criteria, BudgetStatusAndUserIDCriteria or
 * AccountCriteria. Every fetch unlocks the list, sends its parameters, builds a BudgetInfo from
 * each row through that class's internal constructor, and locks the list again.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
    
namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class BudgetInfoList : ReadOnlyListBase<BudgetInfoList, BudgetInfo>
    {
        private BudgetInfoList()
        {
        }

        /// <summary>
        /// Returns true unconditionally, so no factory method here throws SecurityException as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static BudgetInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetInfoList"));

            // With no criteria argument, CSLA routes the call to the parameterless
            // DataPortal_Fetch.
            return DataPortal.Fetch<BudgetInfoList>();
        }

        /// <summary>
        /// The int here is an account ID, unlike BudgetInfo.GetInfo(int), where the int is a budget
        /// ID.
        /// </summary>
        public static BudgetInfoList GetInfoList(int accountID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetInfoList"));

            return DataPortal.Fetch<BudgetInfoList>(accountID);
        }

        public static BudgetInfoList GetInfoList(int accountTypeID, string budgetStatus)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetInfoList"));

            return DataPortal.Fetch<BudgetInfoList>(new Criteria(accountTypeID, budgetStatus));
        }

        public static BudgetInfoList GetInfoList(string budgetStatus, int userID, string accountStatus)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetInfoList"));

            return DataPortal.Fetch<BudgetInfoList>(new BudgetStatusAndUserIDCriteria(budgetStatus, userID, accountStatus));
        }

        /// <summary>
        /// Arguments run accountID, budgetID, budgetYear, and AccountCriteria's constructor uses
        /// the same order. Both of the last two are int, so swapping them would compile and filter
        /// by the wrong values.
        /// </summary>
        public static BudgetInfoList GetInfoList(int accountID, int budgetID, int budgetYear)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetInfoList"));

            return DataPortal.Fetch<BudgetInfoList>(new AccountCriteria(accountID, budgetID, budgetYear));
        }

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            // Events stay muted and the read-only flag stays off only during the load. Every fetch
            // overload repeats this pair before and after, so the returned list is locked.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    cw.Parameters.Add(cm.CreateParameter("@p_AccountID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
                    {
                        // Each row goes to BudgetInfo's internal constructor, which reads the
                        // current row. An empty result gives an empty list rather than the
                        // exception BudgetInfo's single-row fetch throws.
                        while (dr.Read())
                            Add(new BudgetInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    // No parameters are added before the command runs.
                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new BudgetInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    cw.Parameters.Add(cm.CreateParameter("@p_AccountTypeID", criteria.AccountTypeID));
                    cw.Parameters.Add(cm.CreateParameter("@p_BudgetStatus", criteria.BudgetStatus));

                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new BudgetInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(BudgetStatusAndUserIDCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    // BudgetStatus and UserID are sent every time. AccountStatus is sent only when
                    // it is neither null nor empty, so passing "" and passing null build the same
                    // command.
                    cw.Parameters.Add(cm.CreateParameter("@p_BudgetStatus", criteria.BudgetStatus));
                    cw.Parameters.Add(cm.CreateParameter("@p_UserID", criteria.UserID));
                    if (!string.IsNullOrEmpty(criteria.AccountStatus))
                    {
                        cw.Parameters.Add(cm.CreateParameter("@p_AccountStatus", criteria.AccountStatus));
                    }

                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new BudgetInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(AccountCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetGet"))
                {
                    // All three values are sent even when zero, unlike BudgetInfo's web service
                    // fetch, which drops zero values.
                    cw.Parameters.Add(cm.CreateParameter("@p_AccountID", criteria.AccountID));
                    cw.Parameters.Add(cm.CreateParameter("@p_BudgetID", criteria.BudgetID));
                    cw.Parameters.Add(cm.CreateParameter("@p_BudgetYear", criteria.BudgetYear));

                    using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new BudgetInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        #region Criteria
        [Serializable]
        class Criteria
        {
            private readonly int _accountTypeID;
            /// <summary>
            /// The constructor overwrites this initializer, so a null budgetStatus argument stays
            /// null.
            /// </summary>
            private readonly string _budgetStatus = string.Empty;

            public int AccountTypeID { get { return _accountTypeID; } }
            public string BudgetStatus { get { return _budgetStatus; } }

            public Criteria(int accountTypeID, string budgetStatus)
            {
                _accountTypeID = accountTypeID;
                _budgetStatus = budgetStatus;
            }
        }
        #endregion

        #region BudgetStatusAndUserIDCriteria

        [Serializable]
        class BudgetStatusAndUserIDCriteria
        {
            private readonly int _userID;
            /// <summary>
            /// The constructor replaces these string.Empty initializers with its arguments, so a
            /// null passed in stays null. DataPortal_Fetch checks AccountStatus for that case
            /// before adding the parameter.
            /// </summary>
            private readonly string _budgetStatus = string.Empty;
            private readonly string _accountStatus = string.Empty;

            public string BudgetStatus { get { return _budgetStatus; } }
            public string AccountStatus { get { return _accountStatus; } }
            public int UserID { get { return _userID; } }

            public BudgetStatusAndUserIDCriteria(string budgetStatus, int userID, string accountStatus)
            {
                _budgetStatus = budgetStatus;
                _userID = userID;
                _accountStatus = accountStatus;
            }
        }
        #endregion


        #region AccountCriteria
        [Serializable]
        class AccountCriteria
        {
            private readonly int _accountID;
            private readonly int  _budgetYear;
            private readonly int _budgetID;
            

            public int AccountID { get { return _accountID; } }
            public int BudgetYear { get { return _budgetYear; } }
            public int BudgetID { get { return _budgetID; } }

            /// <summary>
            /// The constructor takes the budget ID before the year, although the fields are
            /// declared in the other order.
            /// </summary>
            public AccountCriteria(int accountID, int budgetID, int budgetYear)
            {
                _accountID = accountID;
                _budgetID = budgetID;
                _budgetYear = budgetYear;
            }
        }
        #endregion
        
    }
}
