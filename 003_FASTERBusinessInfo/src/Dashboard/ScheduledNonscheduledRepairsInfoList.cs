/*
 * Loads the scheduled versus nonscheduled repairs dashboard data as a read-only list of
 * ScheduledNonscheduledRepairsInfo items. A caller goes through GetInfoList, which packs its
 * arguments into a Criteria object and hands it to the CSLA DataPortal. The portal builds the list
 * through the private constructor and calls DataPortal_Fetch with that Criteria. DataPortal_Fetch
 * runs the Dashboard.ScheduledNonscheduledRepairs stored procedure for the current user and turns
 * each returned row into one item. The list accepts additions only while that load runs.
 */
using System;
using System.Linq;
using Csla;
using System.Data;
using System.Security.Principal;
using System.Data.Common;
using System.Web.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Dashboard
{
    #region Data Access

    /// <summary>
    /// CSLA read-only list whose first type argument is the class itself, so base members typed on
    /// it work with this concrete list.
    /// </summary>
    [Serializable()]
    public class ScheduledNonscheduledRepairsInfoList : ReadOnlyListBase<ScheduledNonscheduledRepairsInfoList, ScheduledNonscheduledRepairsInfo>
    {

        #region Constructor
        /// <summary>
        /// Private, so instances come only from the data portal through GetInfoList.
        /// </summary>
        private ScheduledNonscheduledRepairsInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Authorization hook for GetInfoList; it returns true for every caller, so the
        /// SecurityException branch there is not reached as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
       

        public static ScheduledNonscheduledRepairsInfoList GetInfoList(int timeframe, string maintShop, decimal thresholdValue, bool showOnlyBelowThreshold)
        {
            if (!ScheduledNonscheduledRepairsInfoList.CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ScheduledNonscheduledRepairsInfoList"));
            }

            // The data portal creates the list and calls DataPortal_Fetch, chosen because its
            // parameter type matches this Criteria.
            return DataPortal.Fetch<ScheduledNonscheduledRepairsInfoList>(new Criteria(timeframe, maintShop, thresholdValue, showOnlyBelowThreshold));
        }

        #endregion

        #region Data Access

        // called to load data from the database
        private void DataPortal_Fetch(Criteria criteria)
        {

            // Events are muted and the read-only lock is lifted so Add can fill the list without a
            // change notification per row; both are set back after the reader is drained.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager zennotia = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = zennotia.CreateCommand(CommandType.StoredProcedure, "Dashboard.ScheduledNonscheduledRepairs"))
                {

                    cmd.Parameters.Add(zennotia.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    // The threshold is sent only when ShowOnlyBelowThreshold is true; with false,
                    // a threshold of, say, 75 passed to GetInfoList never reaches the procedure.
                    if (criteria.ShowOnlyBelowThreshold)
                    {
                        cmd.Parameters.Add(zennotia.CreateParameter("@p_ThresholdValue", criteria.ThresholdValue));
                    }
                    // An empty shop string leaves out @p_MaintShops; a null string is not equal to
                    // string.Empty, so it is still added.
                    if (criteria.MaintShop != string.Empty)
                    {
                        
                        cmd.Parameters.Add(zennotia.CreateParameter("@p_MaintShops", criteria.MaintShop));
                    }
                    
                    // The command timeout comes from Function.DashboardKpiTimeout rather than the
                    // command default.
                    cmd.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Each result row becomes one item, in the order the procedure returns
                        // them; no rows leaves the list empty.
                        while (rdr.Read())
                        {
                            this.Add(new ScheduledNonscheduledRepairsInfo(rdr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }


        #endregion

        #region Criteria
        [Serializable()]
        public class Criteria
        {
            private readonly int _timeframe;
            private readonly string _maintShop;
            /// <summary>
            /// Nullable, but the full constructor always assigns it from a non-nullable decimal, so
            /// it is null only after the parameterless constructor.
            /// </summary>
            private readonly decimal? _thresholdValue;
            private readonly bool _showOnlyBelowThreshold;
            /// <summary>
            /// Leaves every field at its default: timeframe 0, shop null, threshold null and flag
            /// false.
            /// </summary>
            public Criteria()
            { /* default criteria not allowed */ }
            public Criteria(int timeframe, string maintShop, decimal thresholdValue, bool showOnlyBelowThreshold)
            {
                _timeframe = timeframe;
                _showOnlyBelowThreshold = showOnlyBelowThreshold;
                _thresholdValue = thresholdValue;
                _maintShop = maintShop;
            }

            public int TimeFrame
            {
                get { return _timeframe; }
            }

            public decimal? ThresholdValue
            {
                get { return _thresholdValue; }
            }

            public bool ShowOnlyBelowThreshold
            {
                get { return _showOnlyBelowThreshold; }
            }

            public string MaintShop
            {
                get { return _maintShop; }
            }  
        }
        #endregion

    }
    #endregion


}
