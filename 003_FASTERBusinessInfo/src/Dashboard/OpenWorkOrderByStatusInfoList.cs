/*
 * Loads the open-work-order-by-status dashboard summary, one OpenWorkOrderByStatusInfo per status
 * row, as a read-only CSLA list. There is no criteria class. GetInfoList passes the shop string
 * straight to DataPortal.Fetch, which calls DataPortal_Fetch(string). That method runs
 * Dashboard.OpenWorkOrderByStatus for the current CSLA user and fills the list while it is
 * temporarily writable.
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
    public class OpenWorkOrderByStatusInfoList : ReadOnlyListBase<OpenWorkOrderByStatusInfoList, OpenWorkOrderByStatusInfo>
    {
        #region Constructor
        /// <summary>
        /// Private, so GetInfoList is the only public route to a list.
        /// </summary>
        private OpenWorkOrderByStatusInfoList()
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
        /// Factory method. Loads a collection of OpenWorkOrderByStatusInfo objects for the given shops.
        /// </summary>
        /// <returns>A collection of OpenWorkOrderByStatusInfo objects.</returns>
        public static OpenWorkOrderByStatusInfoList GetInfoList(string shops)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                        "OpenWorkOrderByStatusInfoList"));

            // The shop string itself is the criteria. CSLA matches it to DataPortal_Fetch(string)
            // by type, so changing that parameter's type would break the dispatch.
            return DataPortal.Fetch<OpenWorkOrderByStatusInfoList>(shops);
        }
        #endregion
        #region DataAccess
        private void DataPortal_Fetch(string shops)
        {
            // Add is refused while read-only, so the flag is lifted, and events are muted for the
            // bulk load.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.OpenWorkOrderByStatus"))
                {
                    // An exactly empty string omits the shop filter; any other value, including a
                    // comma-joined list or null, is added.
                    if(shops != string.Empty)
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_MaintShops", shops));
                    // The cast requires the current principal's identity to be a ZENNOTIAIdentity.
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_UserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
                    cm.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // One child per row; zero rows yields an empty list.
                            this.Add(new OpenWorkOrderByStatusInfo(dr));
                        }
                    }
                }
            }
            // The list is re-locked only after every row has been read.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
