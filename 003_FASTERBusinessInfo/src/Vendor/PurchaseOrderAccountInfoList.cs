/*
 * Loads read-only lists of purchase-order account rows through the CSLA data portal, all from the
 * Vendor.PurchaseOrderAccountGet stored procedure. Each public GetInfoList overload passes
 * nothing, a Criteria object or a BudgetStatusCriteria object to DataPortal.Fetch, and the data
 * portal runs the private DataPortal_Fetch overload whose parameter type matches. All three
 * fetches follow one pattern: unlock the list, add one PurchaseOrderAccountInfo per reader row,
 * then lock it again. They differ only in which stored procedure parameters they send.
 */
using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Read-only collection that callers get only from the static GetInfoList factories, because
    /// the constructor is private.
    /// </summary>
    [Serializable()]
    public class PurchaseOrderAccountInfoList : ReadOnlyListBase<PurchaseOrderAccountInfoList, PurchaseOrderAccountInfo>
    {
        // Methods that provide functionality
        #region Factory Methods

        private PurchaseOrderAccountInfoList()
        { /* require use of factory method */ }

        /// <summary>
        /// Permission gate used by every factory below. It returns true with no further check, and
        /// the factories throw SecurityException only when it returns false.
        /// </summary>
        public static Boolean CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// With no argument, DataPortal.Fetch runs the parameterless DataPortal_Fetch, which sends
        /// no parameters to the stored procedure.
        /// </summary>
        public static PurchaseOrderAccountInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderAccountInfoList"));
            return DataPortal.Fetch<PurchaseOrderAccountInfoList>();
        }

        /// <summary>
        /// The optional filters travel as nullable values in a Criteria object, and
        /// DataPortal_Fetch(Criteria) decides which of them reach the database.
        /// </summary>
        public static PurchaseOrderAccountInfoList GetInfoList(int purchaseOrderID, bool? isObsolete, decimal? availableAmount, string accountStatus)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderAccountInfoList"));
            return DataPortal.Fetch<PurchaseOrderAccountInfoList>(new Criteria(purchaseOrderID, isObsolete, availableAmount, accountStatus));
        }

        /// <summary>
        /// The extra budgetStatus argument selects BudgetStatusCriteria, and with it the fetch that
        /// sends the amount and both status parameters unconditionally.
        /// </summary>
        public static PurchaseOrderAccountInfoList GetInfoList(int purchaseOrderID, bool? isObsolete, decimal? availableAmount, string accountStatus,string budgetStatus)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderAccountInfoList"));
            return DataPortal.Fetch<PurchaseOrderAccountInfoList>(new BudgetStatusCriteria(purchaseOrderID, isObsolete, availableAmount, accountStatus,budgetStatus));
        }

        #endregion

        // Methods that access DB
        #region Data Access

        [Serializable()]
        private class Criteria
        {
            /// <summary>
            /// Holds the filters for the query and is marked Serializable so it can be carried
            /// across the data portal to the fetch method.
            /// </summary>
            private readonly int _purchaseOrderID;
            private readonly bool? _isObsolete;
            private readonly decimal? _availableAmount;
            private readonly string _accountStatus;

            public int PurchaseOrderID { get { return _purchaseOrderID; } }
            public bool? IsObsolete { get { return _isObsolete; } }
            public decimal? AvailableAmount { get { return _availableAmount; } }
            public string AccountStatus { get { return _accountStatus; } } 
            

            public Criteria(int purchaseOrderID, bool? isObsolete, decimal? availableAmount, string accountStatus)
            {
                _purchaseOrderID = purchaseOrderID;
                _isObsolete = isObsolete;
                _availableAmount = availableAmount;
                _accountStatus = accountStatus;
            }
        }

        /// <summary>
        /// Has the same fields as Criteria plus a budget status. It must be a separate type because
        /// the data portal chooses the fetch overload by the type of the criteria.
        /// </summary>
        [Serializable()]
        private class BudgetStatusCriteria
        {
            private readonly int _purchaseOrderID;
            private readonly bool? _isObsolete;
            private readonly decimal? _availableAmount;
            private readonly string _accountStatus;
            private readonly string _budgetStatus;

            public int PurchaseOrderID { get { return _purchaseOrderID; } }
            public bool? IsObsolete { get { return _isObsolete; } }
            public decimal? AvailableAmount { get { return _availableAmount; } }
            public string AccountStatus { get { return _accountStatus; } }
            public string BudgetStatus { get { return _budgetStatus; } }


            public BudgetStatusCriteria(int purchaseOrderID, bool? isObsolete, decimal? availableAmount, string accountStatus, string budgetStatus)
            {
                _purchaseOrderID = purchaseOrderID;
                _isObsolete = isObsolete;
                _availableAmount = availableAmount;
                _accountStatus = accountStatus;
                _budgetStatus = budgetStatus;
            }
        }

        /// <summary>
        /// Get data from database
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change notifications are paused during the bulk load, and the read-only lock is
            // lifted because a locked ReadOnlyListBase refuses Add.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.PurchaseOrderAccountGet"))
                {
                    // Each row becomes one PurchaseOrderAccountInfo built from the reader. An
                    // empty result set leaves the list empty.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PurchaseOrderAccountInfo(dr));
                        }
                    }
                }
            }

            // Locks the list again before notifications resume, so callers receive a read-only
            // list.
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.PurchaseOrderAccountGet"))
                {
                    // The purchase order ID is always sent, and the other filters are added only
                    // when set. For example, GetInfoList(10, null, 500m, "") sends only
                    // @p_PurchaseOrderID = 10 and @p_AvailableAmount = 500, because IsObsolete is
                    // null and the account status is empty.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PurchaseOrderID", criteria.PurchaseOrderID));
                    if (criteria.IsObsolete.HasValue)
                        cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", criteria.IsObsolete.Value));
                    if (criteria.AvailableAmount.HasValue)
                        cmd.Parameters.Add(mgr.CreateParameter("@p_AvailableAmount", criteria.AvailableAmount.Value));
                    if(!string.IsNullOrEmpty(criteria.AccountStatus))
                        cmd.Parameters.Add(mgr.CreateParameter("@p_AccountStatus", criteria.AccountStatus));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PurchaseOrderAccountInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(BudgetStatusCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.PurchaseOrderAccountGet"))
                {
                    // Unlike the Criteria fetch, only IsObsolete is optional here. The amount, the
                    // account status and the budget status are always sent.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PurchaseOrderID", criteria.PurchaseOrderID));
                    if (criteria.IsObsolete.HasValue)
                        cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", criteria.IsObsolete.Value));
                    // AvailableAmount is read through .Value, so this overload needs a non-null
                    // amount. A null amount throws InvalidOperationException before the query
                    // runs.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AvailableAmount", criteria.AvailableAmount.Value));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AccountStatus", criteria.AccountStatus));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_BudgetStatus", criteria.BudgetStatus));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PurchaseOrderAccountInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
