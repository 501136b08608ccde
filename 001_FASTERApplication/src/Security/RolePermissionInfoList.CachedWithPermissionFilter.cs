/*
 * A read-only list of role permission entries, filled from the Security.RolePermissionGet stored
 * procedure. Lookup by role ID alone goes through DataPortalCache under a per-role key. Lookup by
 * role ID plus a permission flag goes straight to DataPortal with a Criteria object. Each
 * DataPortal_Fetch overload unlocks the list, adds one RolePermissionInfo per reader row and then
 * locks it again.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    [Serializable]
    public class RolePermissionInfoList : ReadOnlyListBase<RolePermissionInfoList, RolePermissionInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Determines whether the current user can get
        /// a requested object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returning true lets both factory methods go on to the fetch, since each checks this
            // before any data access.
            return true;
        }
        #endregion

        #region  Factory Methods 


        /// <summary>
        /// Factory method. Retrieves a list of <see cref="RolePermissionInfo"/> objects
        /// for the specified role.
        /// </summary>
        public static RolePermissionInfoList GetInfoList(int roleID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException($"Not allowed to view {nameof(RolePermissionInfoList)}");

            // The role ID is put into the resource format string, so each role has its own cache
            // key.
            string key = string.Format(CacheKeyResources.RolePermissionInfoList_RoleID, roleID);
            return DataPortalCache.DataPortalFetch<RolePermissionInfoList, int>(key, roleID);
        }

        /// <summary>
        /// Factory method. Retrieves a list of <see cref="RolePermissionInfo"/> objects
        /// for the specified role.
        /// </summary>
        public static RolePermissionInfoList GetInfoList(int roleID, bool hasPermission)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException($"Not allowed to view {nameof(RolePermissionInfoList)}");

            // DataPortal.Fetch takes one criteria object, so both values are packed into Criteria,
            // which sends the call to the DataPortal_Fetch(Criteria) overload.
            return DataPortal.Fetch<RolePermissionInfoList>(new Criteria(roleID, hasPermission));
        }

        #endregion

        #region  Data Access 

        /// <summary>
        /// Creates an empty list.
        /// </summary>
        private RolePermissionInfoList() { /* require use of factory method */ }

        private void DataPortal_Fetch(int roleID)
        {
            // Notifications are paused and the read-only lock is lifted because Add is refused
            // while IsReadOnly is true. Both are restored after loading.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Security.RolePermissionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", roleID));
                    using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Each row becomes one item, so an empty result set gives an empty, locked
                        // list.
                        while (dr.Read())
                            this.Add(new RolePermissionInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Security.RolePermissionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", criteria.RoleID));
                    // This is the same procedure as the role-only fetch, but with an extra
                    // @p_HasPermission argument taken from the criteria.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HasPermission", criteria.HasPermission));
                    using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            this.Add(new RolePermissionInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Serializable lets the criteria travel through the data portal along with the list type.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _roleID;
            private readonly bool _hasPermission;

            public int RoleID { get { return _roleID; } }
            public bool HasPermission { get { return _hasPermission; } }

            public Criteria(int roleID, bool hasPermission)
            {
                _roleID = roleID;
                _hasPermission = hasPermission;

            }
        }
        #endregion
    }
}
