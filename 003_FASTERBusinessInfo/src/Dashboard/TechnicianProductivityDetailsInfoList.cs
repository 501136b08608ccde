/*
 * Loads per-technician productivity rows for one maintenance shop as a read-only list of
 * TechnicianProductivityDetailsInfo. GetInfoList puts the shop, the direct flag and the timeframe
 * into a private Criteria and passes it to the CSLA DataPortal, which creates the list and calls
 * DataPortal_Fetch. That method sends all three values plus the current user to
 * Dashboard.TechnicianProductivityDetails and adds one item per row. The list is open for changes
 * only during the load.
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
    public class TechnicianProductivityDetailsInfoList : ReadOnlyListBase<TechnicianProductivityDetailsInfoList, TechnicianProductivityDetailsInfo>
    {

        #region Constructor
        private TechnicianProductivityDetailsInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true for every caller, so the SecurityException branch in GetInfoList is not
        /// reached as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
   

        public static TechnicianProductivityDetailsInfoList GetInfoList(string maintShop,bool isDirect,int timeframe)
        {
            if (!TechnicianProductivityDetailsInfoList.CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TechnicianProductivityInfoList"));
            }

            // The data portal creates the list and calls DataPortal_Fetch, chosen because its
            // parameter type matches this private Criteria.
            return DataPortal.Fetch<TechnicianProductivityDetailsInfoList>(new Criteria(maintShop, isDirect, timeframe));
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
                using (CommandWrapper cmd = zennotia.CreateCommand(CommandType.StoredProcedure, "Dashboard.TechnicianProductivityDetails"))
                {
                    // Unlike the summary lists' optional filters, every parameter here is sent,
                    // including an empty shop string.
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_MaintShop", criteria.MaintShop));
                    // The flag is always added, so false is passed as a value rather than left
                    // out.
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_IsDirect", criteria.IsDirect));
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    // Dashboard timeout rather than the command default.
                    cmd.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // One item per row; an empty result gives an empty list.
                        while (rdr.Read())
                        {
                            this.Add(new TechnicianProductivityDetailsInfo(rdr));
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
            private readonly bool _isDirect;
            private readonly int _timeframe;
            /// <summary>
            /// Leaves the shop empty, the flag false and the timeframe 0.
            /// </summary>
            public Criteria()
            { /* default criteria not allowed */ }

            public Criteria(string maintShop, bool isDirect, int timeframe)
            {
                _maintShop = maintShop;
                _isDirect = isDirect;
                _timeframe = timeframe;
            }

            public string MaintShop
            {
                get { return _maintShop; }
            }

            public bool IsDirect
            {
                get { return _isDirect; }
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
