/*
 * Loads the open work orders behind one status slice of the open-work-order dashboard as a
 * read-only CSLA list. GetInfoList wraps the shop list and status in Criteria and calls
 * DataPortal.Fetch, which invokes DataPortal_Fetch. That method calls
 * Dashboard.OpenWorkOrderByStatusDetails, with the user id taken from the current CSLA principal.
 * It creates one OpenWorkOrderByStatusDetailsInfo per row while the list is temporarily writable.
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
    public class OpenWorkOrderByStatusDetailsInfoList : ReadOnlyListBase<OpenWorkOrderByStatusDetailsInfoList, OpenWorkOrderByStatusDetailsInfo>
    {
        #region Child Class
        /// <summary>
        /// Carries shops and status through the data portal; the fields are set only by the
        /// constructor, so a Criteria never changes after creation.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private string _shops;
            private string _status;
            public string Shops
            {
                get
                {
                    return _shops;
                }
            }
            public string Status
            {
                get
                {
                    return _status;
                }
            }
            /// <summary>
            /// Shops comes first, then status, matching GetInfoList's parameter order.
            /// </summary>
            public Criteria(string shops, string status)
            {
                _shops = shops;
                _status = status;
            }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Private, so lists come only from GetInfoList; CSLA reaches it through reflection.
        /// </summary>
        private OpenWorkOrderByStatusDetailsInfoList()
        { /* Empty constructor is required by Csla framework.*/    }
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
        /// Factory method. Loads a collection of OpenWorkOrderByStatusDetailsInfo objects, based on Critieria.
        /// </summary>
        /// <returns>A collection of OpenWorkOrderByStatusDetailsInfo objects.</returns>
        public static OpenWorkOrderByStatusDetailsInfoList GetInfoList(string shops, string status)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                        "OpenWorkOrderByStatusDetailsInfoList"));

            // The data portal dispatches to DataPortal_Fetch by the Criteria type.
            return DataPortal.Fetch<OpenWorkOrderByStatusDetailsInfoList>(
                 new Criteria(shops, status));
        }
        #endregion

        #region DataAccess
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Lifting IsReadOnly allows Add during the load; muting events stops per-row
            // notifications to bindings.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Dashboard.OpenWorkOrderByStatusDetails"))
                {
                    // An exactly empty shop string leaves @p_MaintShops out of the call, while
                    // Status is always sent, even when empty or null.
                    if (criteria.Shops != string.Empty)
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_MaintShops", criteria.Shops));
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_Status", criteria.Status));
                    // The user id is read by casting the CSLA identity to ZENNOTIAIdentity, so the
                    // current principal must carry that identity type or the cast throws.
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_UserID", ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId));
         
                    // Uses the shared dashboard timeout rather than the command's default.
                    cm.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes one child in returned order; no rows leaves an
                            // empty list.
                            this.Add(new OpenWorkOrderByStatusDetailsInfo(dr));
                        }
                    }
                }
            }
            // The list is locked and events restored after the reader and connection are disposed.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
