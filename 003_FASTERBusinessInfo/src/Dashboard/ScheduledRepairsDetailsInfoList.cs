/*
 * Loads per-shop scheduled repair detail rows for a dashboard drill-down as a read-only list of
 * ScheduledRepairsDetailsInfo. GetInfoList wraps the shop and timeframe in a private Criteria and
 * passes it to the CSLA DataPortal, which builds the list and calls DataPortal_Fetch. That method
 * runs Dashboard.ScheduledRepairsDetails and adds one item per returned row. The list is open for
 * changes only while it loads.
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

    [Serializable()]
    public class ScheduledRepairsDetailsInfoList : ReadOnlyListBase<ScheduledRepairsDetailsInfoList, ScheduledRepairsDetailsInfo>
    {

        #region Constructor
        private ScheduledRepairsDetailsInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true for every caller, so GetInfoList's SecurityException branch is not reached
        /// as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
   
        public static ScheduledRepairsDetailsInfoList GetInfoList(string maintShop, int timeframe)
        {
            if (!ScheduledRepairsDetailsInfoList.CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ScheduledRepairsDetailsInfoList"));
            }

            // Criteria is private, so this factory is the only way to start the fetch.
            return DataPortal.Fetch<ScheduledRepairsDetailsInfoList>(new Criteria(maintShop, timeframe));
        }

        #endregion

        #region Data Access

        // called to load data from the database
        private void DataPortal_Fetch(Criteria criteria)
        {

            // Lifts the read-only lock and mutes change events for the bulk Add; both are set back
            // once the reader is drained.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager zennotia = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = zennotia.CreateCommand(CommandType.StoredProcedure, "Dashboard.ScheduledRepairsDetails"))
                {
                    // Unlike the summary list's optional shop filter, the shop is always sent
                    // here, even when it is empty.
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_MaintShop", criteria.MaintShop));
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    // The user id here is read from the CSLA identity cast to ZENNOTIAIdentity,
                    // while other dashboard lists call Function.GetCurrentUserID; the cast throws
                    // if the current identity is of another type.
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_UserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
                    // Uses the same dashboard timeout as the other lists instead of the command
                    // default.
                    cmd.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // One item per row; an empty result gives an empty list.
                        while (rdr.Read())
                        {
                            this.Add(new ScheduledRepairsDetailsInfo(rdr));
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
        private class Criteria
        {
            /// <summary>
            /// The initializer holds only when the parameterless constructor is used; the full
            /// constructor overwrites it, and a null passed in stays null.
            /// </summary>
            private readonly string _maintShop = string.Empty;
            private readonly int _timeframe;

            public Criteria()
            { /* default criteria not allowed */ }

            public Criteria(string maintShop, int timeframe)
            {
                _maintShop = maintShop;
                _timeframe = timeframe;
            }

            public string MaintShop
            {
                get { return _maintShop; }
            }

            public int TimeFrame
            {
                get { return _timeframe; }
            }
        }
        #endregion

    }
    #endregion


}
