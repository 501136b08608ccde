/*
 * Loads a read-only list of PartIssueCountInfo rows for a date range and a storeroom through the
 * CSLA data portal. GetInfoList calls CanGetObject, wraps its three arguments in a
 * PartIssueCriteria and hands it to DataPortal.Fetch. The data portal then runs DataPortal_Fetch,
 * which calls the stored procedure with the current user ID and the three criteria values and adds
 * one item per returned row. While it loads, the list is unlocked and its change events are
 * silenced; afterwards both are restored.
 */
using System;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartIssueCountInfoList : ReadOnlyListBase<PartIssueCountInfoList, PartIssueCountInfo>
    {
        #region Constructors

        private PartIssueCountInfoList()
        { }

        #endregion

        #region Public Methods


        /// <summary>
        /// Returns true unconditionally, so the permission check in GetInfoList never throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static PartIssueCountInfoList GetInfoList(DateTime? startDate, DateTime? endDate, string storeroom)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartIssueCountInfoList"));
            // The data portal chooses the DataPortal_Fetch overload whose parameter type matches
            // this criteria object, here PartIssueCriteria.
            return DataPortal.Fetch<PartIssueCountInfoList>(new PartIssueCriteria(startDate, endDate, storeroom));
        }
        #endregion


        protected void DataPortal_Fetch(PartIssueCriteria partIssueCriteria)
        {
            // Events are switched off so that bound consumers get no notice for each Add.
            // IsReadOnly is cleared because a read-only list rejects Add.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartIssueStockNonStockCountGet"))
                {
                    // The user ID comes from Function.GetCurrentUserID and not from the caller, so
                    // the same criteria can give different results for different users.
                    cmd.Parameters.Add(cm.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(cm.CreateParameter("@p_StartDate", partIssueCriteria.StartDate));
                    cmd.Parameters.Add(cm.CreateParameter("@p_EndDate", partIssueCriteria.EndDate));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Storeroom", partIssueCriteria.Storeroom));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                        while (dr.Read())
                            Add(new PartIssueCountInfo(dr));
                }
            }
            // The list is locked before events are turned back on, so consumers only ever see a
            // finished, read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #region Criteria
        /// <summary>
        /// Serializable, like the other criteria classes, so the data portal can send it.
        /// </summary>
        [Serializable]
        public class PartIssueCriteria
        {
            /// <summary>
            /// The fields are readonly and set only by the constructor, so the criteria cannot
            /// change once built.
            /// </summary>
            private readonly DateTime? _startDate;
            private readonly DateTime? _endDate;
            private readonly string _storeroom;


            public DateTime? StartDate
            {
                get { return _startDate; }
            }

            public DateTime? EndDate
            {
                get { return _endDate; }
            }

            public string Storeroom
            {
                get { return _storeroom; }
            }

            /// <summary>
            /// Nothing is checked here: null dates, a start date later than the end date, or any
            /// storeroom string go to the procedure parameters unchanged.
            /// </summary>
            public PartIssueCriteria(DateTime? startDate, DateTime? endDate, string storeroom)
            {
                _startDate = startDate;
                _endDate = endDate;
                _storeroom = storeroom;


            }
        }
        #endregion

    }
}
