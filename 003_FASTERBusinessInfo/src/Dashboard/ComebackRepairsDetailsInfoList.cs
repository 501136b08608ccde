/*
 * Loads the drill-down rows behind the comeback-repairs dashboard figure as a read-only CSLA list.
 * GetInfoList packs its four filters into the private Criteria and hands it to DataPortal.Fetch.
 * The data portal then calls DataPortal_Fetch with that same Criteria. DataPortal_Fetch runs the
 * Dashboard.ComeBackRepairsDetails stored procedure and turns each result row into a
 * ComebackRepairsDetailsInfo. The list is writable only while it is being filled, and it is locked
 * again before the caller receives it.
 */
using System;
using System.Data.SqlClient;

using Csla;
using System.Data;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable()]
    public class ComebackRepairsDetailsInfoList : ReadOnlyListBase<ComebackRepairsDetailsInfoList, ComebackRepairsDetailsInfo>
    {
        #region Child Class
        /// <summary>
        /// Carries the filter values through the data portal. It must stay serializable because
        /// CSLA may move it to another process before DataPortal_Fetch runs, and its values are
        /// fixed once constructed.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _timeFrame;
            /// <summary>
            /// These empty-string initialisers are always overwritten by the constructor, so
            /// whatever the caller passes, including null, is what DataPortal_Fetch compares
            /// against string.Empty.
            /// </summary>
            private readonly string _repairGroupCode = string.Empty;
            private readonly string _repairComponentCode = string.Empty;
            private readonly string _maintShop;

            public int TimeFrame
            {
                get { return _timeFrame; }
            }
            public string RepairGroupCode
            {
                get { return _repairGroupCode; }
            }
            public string RepairComponentCode
            {
                get { return _repairComponentCode; }
            }
            public string MaintShop
            {
                get { return _maintShop; }
            }
            public Criteria(int timeFrame, string repairGroupCode, string repairComponentCode, string maintShop)
            {
                _timeFrame = timeFrame;
                _repairGroupCode = repairGroupCode;
                _repairComponentCode = repairComponentCode;
                _maintShop = maintShop;
            }
        }
        #endregion
        #region Constructor
        public ComebackRepairsDetailsInfoList()
        {
            /* Empty constructor is required by Csla framework.*/
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// GetInfoList throws a SecurityException whenever this returns false; as written it
        /// returns true for every caller.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Factory method. Loads a collection of ComebackRepairsDetailsInfo objects 
        /// from the database.
        /// </summary>
        /// <returns>A collection of ComebackRepairsDetailsInfo objects.</returns>
        public static ComebackRepairsDetailsInfoList GetInfoList(int timeFrame, string repairGroupCode,
            string repairComponentCode, string maintShop)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                        "ComeBackRepairsDetailsInfoList"));

            // CSLA builds the list through the parameterless constructor and selects
            // DataPortal_Fetch by matching the Criteria argument type, so that method's signature
            // must keep taking this Criteria.
            return DataPortal.Fetch<ComebackRepairsDetailsInfoList>(
                new Criteria(timeFrame, repairGroupCode, repairComponentCode, maintShop));
        }
        #endregion
        #region DataAccess
        private void DataPortal_Fetch(Criteria criteria)
        {
            // ReadOnlyListBase refuses Add while IsReadOnly is true, so the flag is lifted for the
            // load. List-changed events are muted so bound controls are not notified once per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.ComeBackRepairsDetails"))
                {
                    // Only an exact empty string leaves out the group or component code; null is
                    // not equal to string.Empty, so a null code is still added. MaintShop and the
                    // user id are sent on every call.
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    if (criteria.RepairGroupCode != string.Empty)
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_RepairGroupCode", criteria.RepairGroupCode));
                    if(criteria.RepairComponentCode != string.Empty)
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_RepairComponentCode", criteria.RepairComponentCode));
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_MaintShop", criteria.MaintShop));
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    // The timeout comes from the shared dashboard setting, the same one every list
                    // in this folder applies to its stored procedure.
                    cm.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes one child in the order the procedure returns them;
                            // zero rows gives an empty list, not null.
                            this.Add(new ComebackRepairsDetailsInfo(dr));
                        }
                    }
                }
            }
            // The list is locked and events are re-enabled only after the reader and connection
            // have been disposed, so the caller receives a list it cannot add to.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
