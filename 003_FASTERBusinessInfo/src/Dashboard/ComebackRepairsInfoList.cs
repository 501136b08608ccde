/*
 * Loads the comeback-repairs dashboard summary, one ComebackRepairsInfo per shop row, as a
 * read-only CSLA list. GetInfoList bundles the time frame, repair group, repair component, the
 * shops-without-comebacks flag and a shop list into Criteria. It passes the Criteria to
 * DataPortal.Fetch, which calls DataPortal_Fetch. That method maps the criteria onto parameters of
 * Dashboard.ComeBackRepairs and adds one child per returned row while the list is temporarily
 * writable.
 */
using System;
using System.Data.SqlClient;

using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable()]
    public class ComebackRepairsInfoList : ReadOnlyListBase<ComebackRepairsInfoList, ComebackRepairsInfo>
    {
        #region Child Class
        /// <summary>
        /// Serializable filter bundle passed through the data portal into DataPortal_Fetch. Unlike
        /// the other lists' criteria it is public, so outside code can construct one, although
        /// GetInfoList builds its own.
        /// </summary>
        [Serializable]
        public class Criteria
        {
            private readonly int _timeFrame;
            private readonly string _repairGroupCode = string.Empty;
            private readonly string _repairComponentCode = string.Empty;
            private readonly string _maintShops = string.Empty;
            private readonly bool _shopWithoutCombacks;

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
            public bool ShopWithoutCombacks
            {
                get { return _shopWithoutCombacks; }
            }
            public string MaintShops
            {
                get { return _maintShops; }
            }
            
            /// <summary>
            /// The flag is the fourth argument, ahead of the shop list, in both this constructor
            /// and GetInfoList, so positional callers must keep that order.
            /// </summary>
            public Criteria(int timeFrame, string repairGroupCode, string repairComponentCode ,
                bool shopWithoutCombacks, string maintShops)
            {
                _timeFrame = timeFrame;
                _shopWithoutCombacks = shopWithoutCombacks;
                _repairGroupCode = repairGroupCode;
                _repairComponentCode = repairComponentCode;
                _maintShops = maintShops;
            }
        }
        #endregion
        #region Constructor
        public ComebackRepairsInfoList()
        {
            /* Empty constructor is required by Csla framework.*/
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// GetInfoList throws a SecurityException when this returns false; as written it always
        /// returns true.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
       

        /// <summary>
        /// Factory method. Loads a collection of ComebackRepairsInfo objects 
        /// from the database.
        /// </summary>
        /// <returns>A collection of ComeBackRepairsInfo objects.</returns>
        public static ComebackRepairsInfoList GetInfoList(int timeFrame, string repairGroupCode, 
            string repairComponentCode, bool shopWithoutCombacks , string maintShops)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                        "ComeBackRepairsInfoList"));

            // CSLA creates the list via the public parameterless constructor and dispatches to
            // DataPortal_Fetch by the Criteria type.
            return DataPortal.Fetch<ComebackRepairsInfoList>(
                new Criteria(timeFrame, repairGroupCode, repairComponentCode,shopWithoutCombacks,maintShops));
        }
        #endregion
        #region DataAccess
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Adding is refused while IsReadOnly is true, so it is lifted for the load, with
            // list-changed events muted so bindings are not refreshed per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.ComeBackRepairs"))
                {
                    // TimeFrame and the flag always go; each string filter goes only when it is
                    // not exactly string.Empty. Example: GetInfoList(30, "", "ENG", false, "")
                    // sends @p_TimeFrame=30, @p_ShopWithoutCombacks=false,
                    // @p_RepairComponentCode="ENG" and @p_UserID, with no group code and no shop
                    // list.
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_ShopWithoutCombacks", criteria.ShopWithoutCombacks));
                    if (criteria.RepairGroupCode != string.Empty)
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_RepairGroupCode", criteria.RepairGroupCode));
                    if(criteria.RepairComponentCode != string.Empty)
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_RepairComponentCode", criteria.RepairComponentCode));
                    if (criteria.MaintShops != string.Empty)
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_MaintShops", criteria.MaintShops));

                    // The user id comes from Function.GetCurrentUserID and is sent regardless of
                    // the other filters.
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    cm.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // One child per row in returned order; no rows leaves an empty list.
                            this.Add(new ComebackRepairsInfo(dr));
                        }
                    }
                }
            }
            // The list is locked and events are restored only after every row has been read, so
            // callers always receive a read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
