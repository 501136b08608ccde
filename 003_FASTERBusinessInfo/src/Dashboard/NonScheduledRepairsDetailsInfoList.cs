/*
 * Loads the non-scheduled repair detail rows for one maintenance shop and time frame as a
 * read-only CSLA list. GetInfoList wraps the shop code and time frame in Criteria and passes it to
 * DataPortal.Fetch. The data portal then calls DataPortal_Fetch, which runs
 * Dashboard.NonScheduledRepairsDetails. Each returned row becomes a
 * NonScheduledRepairsDetailsInfo, added while the list is temporarily writable.
 */
using System;
using System.Data.SqlClient;

using Csla;
using System.Data;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable()]
    public class NonScheduledRepairsDetailsInfoList : ReadOnlyListBase<NonScheduledRepairsDetailsInfoList, NonScheduledRepairsDetailsInfo>
    {
        #region Child Class
        /// <summary>
        /// Serializable so the data portal can carry it. The parameterless constructor leaves
        /// MaintShop empty and TimeFrame zero; GetInfoList uses the two-argument form.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _timeframe;
            private readonly string _maintShop = string.Empty;
            public Criteria() { }
            /// <summary>
            /// The shop comes before the time frame here, the reverse of the comeback lists, so
            /// argument order must follow this signature.
            /// </summary>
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

        #region Constructor

        /// <summary>
        /// Being private, it leaves GetInfoList as the only way for callers to obtain a list; CSLA
        /// still reaches it through reflection.
        /// </summary>
        private NonScheduledRepairsDetailsInfoList()
        { /* Empty constructor is required by Csla framework.*/  }
        #endregion
        #region Factory Methods

        /// <summary>
        /// GetInfoList throws a SecurityException when this returns false; here it always returns
        /// true.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a collection of NonScheduledRepairsDetailsInfo objects, based on Critieria.
        /// </summary>
        /// <returns>A collection of NonScheduledRepairsDetailsInfo objects.</returns>
        public static NonScheduledRepairsDetailsInfoList GetInfoList(string maintShop, int timeframe)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                        "NonScheduledRepairsDetailsInfoList"));

            // The data portal selects DataPortal_Fetch by the Criteria argument type.
            return DataPortal.Fetch<NonScheduledRepairsDetailsInfoList>(
                 new Criteria(maintShop, timeframe));
        }
        #endregion
        #region DataAccess
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Add is refused while the list is read-only, so the flag is lifted for the load and
            // change events are muted.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.NonScheduledRepairsDetails"))
                {
                    // All three parameters are sent unconditionally, so an empty or null shop code
                    // reaches the stored procedure as is rather than being left out.
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_MaintShop", criteria.MaintShop));
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cm.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // One child per row; zero rows gives an empty list.
                            this.Add(new NonScheduledRepairsDetailsInfo(dr));
                        }
                    }
                }
            }
            // The list is re-locked only after the reader is fully consumed and disposed.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
