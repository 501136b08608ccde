/*
 * Loads read-only lists of ReceivableInfo from the Accounting.ReceivableGet stored procedure in
 * three ways: every row, the rows for one statement id, or the rows matching a
 * ReceivablePaymentSearchCriteria of statement, department, account number and exact-match flag.
 * Each public GetInfoList overload checks CanGetObject and passes a different criteria type to the
 * CSLA data portal: none, an int, or the search object. The portal then picks the DataPortal_Fetch
 * overload whose parameter matches. All three fetches follow one pattern: open the read-only gate,
 * add one ReceivableInfo per reader row, then close the gate again.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable()]
    public class ReceivableInfoList : ReadOnlyListBase<ReceivableInfoList, ReceivableInfo>
    {
        #region Constructors

        private ReceivableInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The int is sent as the criteria object itself, which routes the call to
        /// DataPortal_Fetch(int).
        /// </summary>
        public static ReceivableInfoList GetInfoList(int statementID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReceivableInfoList"));

            return DataPortal.Fetch<ReceivableInfoList>(statementID);
        }

        public static ReceivableInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReceivableInfoList"));

            // Fetch with no criteria routes to the parameterless DataPortal_Fetch, which adds no
            // command parameters at all.
            return DataPortal.Fetch<ReceivableInfoList>();
        }

        // This Functions performs Search Receivables for Payment
        public static ReceivableInfoList GetInfoList(ReceivablePaymentSearchCriteria receivablePaymentSearchCriteria)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReceivableInfoList"));

            return DataPortal.Fetch<ReceivableInfoList>(receivablePaymentSearchCriteria);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Turning off ListChanged and lifting IsReadOnly lets Add run without raising a change
        /// event for every row; all three fetch overloads use the same pair of toggles.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper com = conn.CreateCommand(CommandType.StoredProcedure, "Accounting.ReceivableGet"))
            {
                using (NullableDataReader dr = new NullableDataReader(com.ExecuteReader(true)))
                    while (dr.Read())
                        Add(new ReceivableInfo(dr));
            }
            this.RaiseListChangedEvents = true;
            this.IsReadOnly = true;
        }

        private void DataPortal_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper com = conn.CreateCommand(CommandType.StoredProcedure, "Accounting.ReceivableGet"))
            {
                // Uses the same parameter name as the search overload, so a search object that
                // holds only a statement id still sends this parameter plus three more to the same
                // procedure.
                com.Parameters.Add(conn.CreateParameter("@p_StatementID", criteria));
                using (NullableDataReader dr = new NullableDataReader(com.ExecuteReader(true)))
                    while (dr.Read())
                        Add(new ReceivableInfo(dr));
            }
            this.RaiseListChangedEvents = true;
            this.IsReadOnly = true;
        }

        private void DataPortal_Fetch(ReceivablePaymentSearchCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper com = conn.CreateCommand(CommandType.StoredProcedure, "Accounting.ReceivableGet"))
            {
                // Every criteria property is sent, including null values and a false ExactMatch;
                // how each value narrows the rows is left to the procedure.
                com.Parameters.Add(conn.CreateParameter("@p_StatementID", criteria.StatementID));
                com.Parameters.Add(conn.CreateParameter("@p_DepartmentID", criteria.DepartmentID));
                com.Parameters.Add(conn.CreateParameter("@p_AccountNumber", criteria.AccountNumber));
                com.Parameters.Add(conn.CreateParameter("@p_ExactMatch", criteria.ExactMatch));
                using (NullableDataReader dr = new NullableDataReader(com.ExecuteReader(true)))
                    while (dr.Read())
                        Add(new ReceivableInfo(dr));
            }
            this.RaiseListChangedEvents = true;
            this.IsReadOnly = true;
        }
        #endregion

    }

    /// <summary>
    /// A plain serializable container, so it can travel through the data portal; its type also
    /// selects the matching DataPortal_Fetch overload. Every field starts unset, with null ids and
    /// account number and ExactMatch false.
    /// </summary>
    [Serializable()]
    public class ReceivablePaymentSearchCriteria
    {
        private int? _statementID = null;
        private int? _departmentID = null;
        private string _accountNumber = null;
        private bool _exactMatch = false;

        public int? StatementID
        {
            get { return _statementID; }
            set { _statementID = value; }
        }

        public int? DepartmentID
        {
            get { return _departmentID; }
            set { _departmentID = value; }
        }

        public string AccountNumber
        {
            get { return _accountNumber; }
            set { _accountNumber = value; }
        }

        public bool ExactMatch
        {
            get { return _exactMatch; }
            set { _exactMatch = value; }
        }

        /// <summary>
        /// Leaves every field at its default, so callers can set only the properties they need.
        /// </summary>
        public ReceivablePaymentSearchCriteria()
        {

        }

        public ReceivablePaymentSearchCriteria(int? statementID, int? departmentID, string accountNumber, bool exactMatch)
        {
            this._statementID = statementID;
            this._departmentID = departmentID;
            this._accountNumber = accountNumber;
            this._exactMatch = exactMatch;
        }
    }
}
