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
    public class ActiveWorkOrderCountInfoList : ReadOnlyListBase<ActiveWorkOrderCountInfoList, ActiveWorkOrderCountInfo>
    {
        #region Factroy Methods

        /// <summary>
        /// Constructor
        /// </summary>
        private ActiveWorkOrderCountInfoList()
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

        #region Factory Methods

        /// <summary>
        /// Factory Method, Get all Active Work Orders
        /// </summary>
        /// <returns></returns>
        public static ActiveWorkOrderCountInfoList GetInfoList(int maintShopID)
        {
            // CanGetObject always returns true, so this check never throws at present.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ActiveWorkOrderCountInfoList"));
            // The shop ID goes through the data portal as the argument to DataPortal_Fetch(int).
            return DataPortal.Fetch<ActiveWorkOrderCountInfoList>(new object[] { maintShopID });
        }

        #endregion  // Factory Methods

        #region DataPortal Methods

        /// <summary>
        /// DataPortal method to get the active work order counts of a maintenance shop
        /// </summary>
        /// <param name="criteria"></param>
        protected void DataPortal_Fetch(int criteria)
        {
            // List-changed events are switched off and the list is made writable only while it
            // fills, then both are restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = manager.CreateCommand(CommandType.StoredProcedure, "Maint.CountActiveWorkOrderGet"))
                {
                    // When the current user is not a ZENNOTIAIdentity, no user ID is sent and the
                    // procedure applies its own default.
                    var identity = Csla.ApplicationContext.User.Identity as ZENNOTIAIdentity;

                    if (identity != null)
                        command.Parameters.Add(manager.CreateParameter("@p_UserID", identity.UserId));
                    
                    // A shop ID of zero leaves @p_MaintShopID off, so the procedure's default is
                    // used and the result is not filtered to one shop.
                    if (criteria != 0)
                        command.Parameters.Add(manager.CreateParameter("@p_MaintShopID", criteria));

                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Every row becomes one item, and the list is empty if no rows come
                            // back.
                            this.Add(new ActiveWorkOrderCountInfo(dr));
                        }
                    }
                }
            }

            // If the fetch throws before reaching this point, these two flags are not restored.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion  // DataPortal Methods
    }
}
