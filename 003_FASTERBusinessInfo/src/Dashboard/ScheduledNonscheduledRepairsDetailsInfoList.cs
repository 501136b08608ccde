/*
 * Loads the per-shop scheduled versus non-scheduled repair percentages as a read-only CSLA list.
 * GetInfoList wraps the time frame, shop filter, threshold and threshold switch in Criteria and
 * passes it to DataPortal.Fetch, which calls DataPortal_Fetch. That method calls
 * Dashboard.ScheduledNonscheduledRepairsDetails. It sends the threshold only when the switch is on
 * and the shop filter only when non-empty, then adds one ScheduledNonscheduledRepairsDetailsInfo
 * per returned row.
 */
using System;
using System.Data.SqlClient;

using Csla;
using System.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable()]
    public class ScheduledNonscheduledRepairsDetailsInfoList : ReadOnlyListBase<ScheduledNonscheduledRepairsDetailsInfoList, ScheduledNonscheduledRepairsDetailsInfo>
    {
        #region Child Class
        /// <summary>
        /// Serializable carrier for the filters across the data portal; its fields are written only
        /// in the constructor.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private int _timeframe;
            private string _maintShop;
            /// <summary>
            /// Declared nullable, but the constructor takes a plain decimal, so after construction
            /// it always holds a value.
            /// </summary>
            private decimal? _thresholdValue;
            private bool _showOnlyBelowThreshold;

            /// <summary>
            /// Argument order is time frame, shop, threshold, switch, matching GetInfoList.
            /// </summary>
            public Criteria(int timeframe, string maintShop, decimal thresholdValue, bool showOnlyBelowThreshold)
            {
                _timeframe = timeframe;
                _maintShop = maintShop;
                _showOnlyBelowThreshold = showOnlyBelowThreshold;
                _thresholdValue = thresholdValue;
            }

            public int TimeFrame
            {
                get { return _timeframe; }
            }
            public string MaintShop
            {
                get { return _maintShop; }
            }
            public decimal? ThresholdValue
            {
                get { return _thresholdValue; }
            }
            public bool ShowOnlyBelowThreshold
            {
                get { return _showOnlyBelowThreshold; }
            }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Private, so GetInfoList is the only way for callers to get a list.
        /// </summary>
        private ScheduledNonscheduledRepairsDetailsInfoList()
        { /* Empty constructor is required by Csla framework.*/     }
        #endregion
        #region Factory Methods

        /// <summary>
        /// GetInfoList throws a SecurityException when this returns false; it always returns true
        /// here.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a collection of ScheduledNonscheduledRepairsDetailsInfo objects, based on Critieria.
        /// </summary>
        /// <returns>A collection of ScheduledNonscheduledRepairsDetailsInfo objects.</returns>
        public static ScheduledNonscheduledRepairsDetailsInfoList GetInfoList(int timeframe, string maintShop, 
            decimal thresholdValue, bool showOnlyBelowThreshold)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                        "ScheduledNonscheduledRepairsDetailsInfoList"));

            // The data portal dispatches to DataPortal_Fetch by the Criteria type.
            return DataPortal.Fetch<ScheduledNonscheduledRepairsDetailsInfoList>(
                new Criteria(timeframe, maintShop, thresholdValue, showOnlyBelowThreshold));
        }

        #endregion

        #region DataAccess
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Add is refused while read-only, so the flag is lifted and list-changed events are
            // muted during the load.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.ScheduledNonscheduledRepairsDetails"))
                {
                    // TimeFrame and the user id are sent on every call. Example: GetInfoList(30,
                    // "", 80m, false) sends only @p_TimeFrame=30 and @p_UserID, because the 80
                    // threshold is dropped when the switch is off and an empty shop string omits
                    // @p_MaintShops.
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    if(criteria.ShowOnlyBelowThreshold)
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_ThresholdValue", criteria.ThresholdValue));
                    // The user id comes from the CSLA principal's identity here, not from
                    // Function.GetCurrentUserID as in the comeback lists.
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_UserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
                    // A single MaintShop field feeds the @p_MaintShops parameter; it is left out
                    // only when exactly empty.
                    if (criteria.MaintShop != string.Empty)
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_MaintShops", criteria.MaintShop));
                    cm.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // One child per row in returned order; zero rows gives an empty list.
                            this.Add(new ScheduledNonscheduledRepairsDetailsInfo(dr));
                        }
                    }
                }
            }
            // The list is locked and events restored after the reader and connection have been
            // disposed.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
