/*
 * Reads a single summary row for one accounting statement from the
 * Accounting.AccountingStatementGetCount stored procedure: its start and end dates and its
 * billable, non-billable and total line item counts. GetInfoForWebService wraps the nullable
 * statement id in WebServiceCriteria and sends it through the CSLA data portal to
 * DataPortal_Fetch, which maps the first reader row through FetchWebService. The internal reader
 * constructor reuses the same mapping for a reader that is already positioned on a row.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class AccountingStatementSummaryInfo : ReadOnlyBase<AccountingStatementSummaryInfo>
    {
        /// <summary>
        /// Each registered property is filled only by LoadProperty in FetchWebService and is
        /// exposed through a read-only getter.
        /// </summary>
        private static readonly PropertyInfo<int> StatementIDProperty = RegisterProperty<int>(c => c.StatementID);
        public int StatementID { get { return GetProperty(StatementIDProperty); } }

        private static readonly PropertyInfo<DateTime> StatementStartDateProperty = RegisterProperty<DateTime>(c => c.StatementStartDate);

        /// <summary>
        /// Gets Statement Start Date.
        /// </summary>
        /// <value>The Statement Start Date.</value>
        public DateTime StatementStartDate
        {
            // Function.ToLocalTime is applied here on every read; FetchWebService stores
            // the value as read.
            get { return Function.ToLocalTime(GetProperty(StatementStartDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> StatementEndDateProperty = RegisterProperty<DateTime>(c => c.StatementEndDate);

        /// <summary>
        /// Converted on every read in the same way as StatementStartDate.
        /// </summary>
        public DateTime StatementEndDate
        {
            get { return Function.ToLocalTime(GetProperty(StatementEndDateProperty)); }
        }

        private static readonly PropertyInfo<int> BillableLineItemsProperty = RegisterProperty<int>(c => c.BillableLineItems);

        public int BillableLineItems { get { return GetProperty(BillableLineItemsProperty); } }

        private static readonly PropertyInfo<int> NonBillableLineItemsProperty = RegisterProperty<int>(c => c.NonBillableLineItems);

        public int NonBillableLineItems { get { return GetProperty(NonBillableLineItemsProperty); } }

        /// <summary>
        /// TotalLineItems is read from its own column and is not computed from the billable and
        /// non-billable counts.
        /// </summary>
        private static readonly PropertyInfo<int> TotalLineItemsProperty = RegisterProperty<int>(c => c.TotalLineItems);
        public int TotalLineItems { get { return GetProperty(TotalLineItemsProperty); } }

        #region Constructors

        private AccountingStatementSummaryInfo() { /* require use of factory methods */ }

        internal AccountingStatementSummaryInfo(NullableDataReader dr)
        { FetchWebService(dr); }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static AccountingStatementSummaryInfo GetInfoForWebService(int? statementId)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AccountInfo"));

            return DataPortal.Fetch<AccountingStatementSummaryInfo>(new WebServiceCriteria(statementId));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Serializable so the data portal can carry it; its type selects the DataPortal_Fetch
        /// overload below.
        /// </summary>
        [Serializable]
        private class WebServiceCriteria
        {
            private readonly int? _statementId;
            public int? StatementId { get { return _statementId; } }

            public WebServiceCriteria(int? statementId)
            {
                _statementId = statementId;
            }
        }

        private void DataPortal_Fetch(WebServiceCriteria criteria)
        {
            using (ZennotiaConnectionManager conn = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper com = conn.CreateCommand(CommandType.StoredProcedure, "Accounting.AccountingStatementGetCount"))
            {
                com.Parameters.Add(conn.CreateParameter("@p_StatementId", criteria.StatementId));
                // Only the first row is read. If there is no row, nothing is loaded and the object
                // comes back with default values: 0 for each count and the id, and
                // DateTime.MinValue before conversion for each date.
                using (NullableDataReader dr = new NullableDataReader(com.ExecuteReader(true)))
                    if (dr.Read())
                        FetchWebService(dr);
            }
        }

        /// <summary>
        /// Column names must match the result set of whichever reader it is given, whether that
        /// comes from DataPortal_Fetch or from the internal constructor.
        /// </summary>
        private void FetchWebService(NullableDataReader dr)
        {
            LoadProperty(StatementIDProperty, dr.GetInt32("StatementID"));
            LoadProperty(StatementStartDateProperty, dr.GetDateTime("StatementStartDate"));
            LoadProperty(StatementEndDateProperty, dr.GetDateTime("StatementEndDate"));
            LoadProperty(BillableLineItemsProperty, dr.GetInt32("BillableLineItems"));
            LoadProperty(NonBillableLineItemsProperty, dr.GetInt32("NonBillableLineItems"));
            LoadProperty(TotalLineItemsProperty, dr.GetInt32("TotalLineItems"));
        }
        #endregion
    }
}
