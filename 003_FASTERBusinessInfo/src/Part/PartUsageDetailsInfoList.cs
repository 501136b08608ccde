/*
 * Fetches part usage rows through WebService.PartUsageDetailsGet for a set of storerooms and an
 * optional date range. GetInfoList wraps its arguments in PartUsageSearchCriteria, which copies
 * the storeroom names into a one-column DataTable, and the data portal passes that criteria to
 * DataPortal_Fetch. The fetch sends the table as a single parameter and converts both dates to
 * UTC. It then adds one PartUsageDetailsInfo per returned row, with that class's web-service
 * loading path switched on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// This class provide part usage details for a particular date range. 
    /// </summary>
    [Serializable()]
    public class PartUsageDetailsInfoList : ReadOnlyListBase<PartUsageDetailsInfoList, PartUsageDetailsInfo>
    {
        # region Search Criteria
        /// <summary>
        /// Serializable so that it can cross the data portal. The storerooms are held as a
        /// DataTable so they can be sent as one procedure parameter.
        /// </summary>
        [Serializable()]
        private class PartUsageSearchCriteria
        {
            private readonly DataTable _storerooms;
            private readonly DateTime? _fromDate;
            private readonly DateTime? _toDate;
            private readonly bool _noNetChangeInQty;

            /// <summary>
            /// A null storerooms list throws inside the foreach, and an empty list yields a table
            /// with its column but no rows. Duplicate names are kept as separate rows.
            /// </summary>
            public PartUsageSearchCriteria(List<string> storerooms, DateTime? fromDate, DateTime? toDate, bool noNetChangeInQty)
            {
                _storerooms = new DataTable();
                _storerooms.Columns.Add("Storeroom", typeof(string));
                foreach (string str in storerooms)
                {
                    _storerooms.Rows.Add(new object[] { str });
                }

                this._fromDate = fromDate;
                this._toDate = toDate;
                _noNetChangeInQty = noNetChangeInQty;
            }
            public DataTable Storerooms
            {
                get { return _storerooms; }
            }
            public DateTime? FromDate
            {
                get { return _fromDate; }
            }
            public DateTime? ToDate
            {
                get { return _toDate; }
            }

            public bool NoNetChangeInQty
            {
                get { return _noNetChangeInQty; }
            }
        }
        #endregion

        #region Constructor

        private PartUsageDetailsInfoList()
        { }

        #endregion

        #region Security Helper

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Methods

        public static PartUsageDetailsInfoList GetInfoList(List<string> storerooms, DateTime? fromDate, DateTime? toDate, bool noNetChangeInQty)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "PartUsageDetailsInfoList"));

            PartUsageSearchCriteria criteria = new PartUsageSearchCriteria(storerooms, fromDate, toDate, noNetChangeInQty);
            return DataPortal.Fetch<PartUsageDetailsInfoList>(criteria);
        }

        /// <summary>
        /// Change events are suppressed and the list unlocked only while rows are added from the
        /// reader; both are restored at the end.
        /// </summary>
        private void DataPortal_Fetch(PartUsageSearchCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (ZennotiaConnectionManager connManager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connManager.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.PartUsageDetailsGet"))
            {
                cmd.Parameters.Add(connManager.CreateParameter("@p_StoreroomList", criteria.Storerooms));
                // The dates are converted to UTC here rather than in the criteria getters. Unlike
                // the transfer search, the end date is sent without an end-of-day extension.
                cmd.Parameters.Add(connManager.CreateParameter("@p_FromDate", criteria.FromDate.ToUtc()));
                cmd.Parameters.Add(connManager.CreateParameter("@p_ToDate", criteria.ToDate.ToUtc()));
                cmd.Parameters.Add(connManager.CreateParameter("@p_NoNetChangeReturn", criteria.NoNetChangeInQty));

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        // Passing true makes the constructor load the row; with false the item
                        // would hold only defaults.
                        this.Add(new PartUsageDetailsInfo(dr, true));
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
}
