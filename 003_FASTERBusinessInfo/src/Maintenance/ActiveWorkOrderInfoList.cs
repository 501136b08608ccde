/*
 * Loads a read-only list of active work orders for one maintenance shop, filtered by a status
 * description and an hours criteria string. GetInfoList packs its three arguments into an
 * ActiveWorkOrderCriteria and hands it to the CSLA data portal, which runs DataPortal_Fetch. That
 * method calls the Maint.ActiveWorkOrderGet stored procedure and turns each returned row into an
 * ActiveWorkOrderInfo, whose Fetch reads the AssetID, AssetNumber, DocumentID and StatusDesc
 * columns. The list is opened for writing only while it is being filled and is locked again
 * afterward.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Active Work Order List Object
    /// </summary>
    [Serializable()]
    public class ActiveWorkOrderInfoList : ReadOnlyListBase<ActiveWorkOrderInfoList, ActiveWorkOrderInfo>
    {
        #region Factroy Methods

        /// <summary>
        /// Constructor
        /// </summary>
        private ActiveWorkOrderInfoList()
        { }

        #endregion  // Factroy Methods

        #region Permission Methods

        /// <summary>
        /// Check CanGetObject permission
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion  // Permission Methods

        #region Criteria

        /// <summary>
        /// Serializable so it can be sent through the data portal. It carries the three filter
        /// values unchanged; the constructor overwrites the string.Empty initializers, so a null
        /// argument stays null here and is passed on as is.
        /// </summary>
        [Serializable()]
        public class ActiveWorkOrderCriteria
        {
            private readonly int _maintShopID;
            public int MaintShopID { get { return _maintShopID; } }

            private readonly string _statusDesc=string.Empty;
            public string StatusDesc { get { return _statusDesc; } }

            private readonly string _hoursCriteria=string.Empty;
            public string HoursCriteria { get { return _hoursCriteria; } }

            public ActiveWorkOrderCriteria(int maintShopID, string statusDesc, string hoursCriteria)
            {
                _maintShopID = maintShopID;
                _statusDesc = statusDesc;
                _hoursCriteria = hoursCriteria;
            }
        }

        #endregion  // Criteria

        #region Factory Methods

        /// <summary>
        /// Factory Method, Get all Active Work Orders
        /// </summary>
        /// <returns></returns>
        public static ActiveWorkOrderInfoList GetInfoList(int maintShopID, string statusDesc, string hoursCriteria)
        {
            // CanGetObject returns true, so as the code stands this check passes for every caller.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ActiveWorkOrderInfoList"));
            return DataPortal.Fetch<ActiveWorkOrderInfoList>(new object[] { new ActiveWorkOrderCriteria(maintShopID, statusDesc, hoursCriteria) });
        }

        #endregion  // Factory Methods

        #region DataPortal Methods

        /// <summary>
        /// DataPortal method to get a list of active work orders matching the criteria
        /// </summary>
        /// <param name="activeWorkOrderCriteria"></param>
        protected void DataPortal_Fetch(ActiveWorkOrderCriteria activeWorkOrderCriteria)
        {
            // Change notifications are silenced and read-only is lifted so the Add calls below are
            // allowed; both are restored, in reverse order, once the reader has been drained.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = manager.CreateCommand(CommandType.StoredProcedure, "Maint.ActiveWorkOrderGet"))
                {
                    // When the current user is not a ZENNOTIAIdentity, @p_UserID is left off.
                    var identity = Csla.ApplicationContext.User.Identity as ZENNOTIAIdentity;

                    if (identity != null)
                        command.Parameters.Add(manager.CreateParameter("@p_UserID", identity.UserId));
                    // A shop ID of 0 adds no @p_MaintShopID parameter and leaves the choice to the
                    // procedure; for example, GetInfoList(0, "Open", "24") sends at most the user
                    // ID plus the status and hours values.
                    if (activeWorkOrderCriteria.MaintShopID != 0)
                        command.Parameters.Add(manager.CreateParameter("@p_MaintShopID", activeWorkOrderCriteria.MaintShopID));

                    // Status and hours are always added, even when empty or null, unlike the two
                    // optional parameters above.
                    command.Parameters.Add(manager.CreateParameter("@p_StatusDesc", activeWorkOrderCriteria.StatusDesc));
                    command.Parameters.Add(manager.CreateParameter("@p_HoursCriteria", activeWorkOrderCriteria.HoursCriteria));

                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new ActiveWorkOrderInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion  // DataPortal Methods
    }
}
