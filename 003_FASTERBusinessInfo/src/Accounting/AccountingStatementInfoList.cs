/*
 * Loads a read-only list of accounting statement rows by calling the
 * Accounting.AccountingStatementGet stored procedure with a bill type, a statement id and a
 * begin/end range. GetInfoList checks CanGetObject, wraps its four arguments in the private
 * Criteria object and hands it to the CSLA data portal. The portal then calls DataPortal_Fetch
 * with that object, which turns each reader row into one AccountingStatementInfo. The nested
 * TotalRecordsCommand calls the same procedure with a flag that asks for a single scalar count
 * instead of rows.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable()]
    public class AccountingStatementInfoList : ReadOnlyListBase<AccountingStatementInfoList, AccountingStatementInfo>
    {
        /// <summary>
        /// Serializable so the data portal can carry it to wherever DataPortal_Fetch runs; its type
        /// is also what selects that fetch overload.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly string _billType;
            private int _statementId;
            private int _beginRange;
            private int _endRange;

            public string BillType { get { return _billType; } }
            public int StatementId
            {
                get { return _statementId; }
                set { _statementId = value; }
            }
            public int BeginRange
            {
                get { return _beginRange; }
                set { _beginRange = value; }
            }
            public int EndRange
            {
                get { return _endRange; }
                set { _endRange = value; }
            }

            public Criteria(string billType, int statementId, int beginRange, int endRange)
            {
                _billType = billType;
                _statementId = statementId;
                _beginRange = beginRange;
                _endRange = endRange;
            }

        }

        #region Constructors

        private AccountingStatementInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static AccountingStatementInfoList GetInfoList(string billType, int statementId, int beginRange, int endRange)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountingStatementInfoList"));
            return DataPortal.Fetch<AccountingStatementInfoList>(new Criteria(billType, statementId, beginRange, endRange));
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(Criteria criteria)
        {
            // A CSLA read-only list allows Add only while IsReadOnly is false, and suppressing
            // ListChanged stops an event firing for every added row during the load; both settings
            // are put back after the reader is drained.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper com = conn.CreateCommand(CommandType.StoredProcedure, "Accounting.AccountingStatementGet"))
            {
                com.Parameters.Add(conn.CreateParameter("@p_BillType", criteria.BillType));
                com.Parameters.Add(conn.CreateParameter("@p_StatementId", criteria.StatementId));
                com.Parameters.Add(conn.CreateParameter("@p_BeginRange", criteria.BeginRange));
                com.Parameters.Add(conn.CreateParameter("@p_EndRange", criteria.EndRange));
                // An empty result set leaves the list empty rather than failing.
                using (NullableDataReader dr = new NullableDataReader(com.ExecuteReader(true)))
                    while (dr.Read())
                        Add(new AccountingStatementInfo(dr));
            }
            this.RaiseListChangedEvents = true;
            this.IsReadOnly = true;
        }

        #endregion

        /// <summary>
        /// Runs through DataPortal.Execute, so DataPortal_Execute fills _totalRecords wherever the
        /// portal runs, and the static GetTotalRecords then reads it from the command that comes
        /// back.
        /// </summary>
        [Serializable()]
        private class TotalRecordsCommand : CommandBase<TotalRecordsCommand>
        {
            private readonly int _statementID;
            private int _totalRecords;

            public int StatementID { get { return _statementID; } }

            public int TotalRecords { get { return _totalRecords; } }

            public static int GetTotalRecords(int statementID)
            {
                return DataPortal.Execute(new TotalRecordsCommand(statementID)).TotalRecords;
            }

            public TotalRecordsCommand(int statementID)
            {
                _statementID = statementID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper com = conn.CreateCommand(CommandType.StoredProcedure, "Accounting.AccountingStatementGet"))
                {
                    com.Parameters.Add(conn.CreateParameter("@p_StatementID", _statementID));
                    com.Parameters.Add(conn.CreateParameter("@p_GetTotalRecords", true));

                    // If the scalar comes back null, _totalRecords stays at its default of 0;
                    // otherwise the value is cast directly to int.
                    object result = com.ExecuteScalar();
                    if (result != null)
                        _totalRecords = (int)result;
                }
            }
        }
    }
}
