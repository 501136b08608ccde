/*
 * Holds the editable permission grants of one role as a child list of RolePermission.
 * GetRolePermissionList fetches the existing rows from Security.RolePermissionGet and builds each
 * item marked old, while NewRolePermissionList starts an empty child list. PopulatePermissions
 * then adds a blank, ungranted entry for every permission in PermissionList that the list lacks.
 * This lets the list cover all permissions before it is saved.
 */
using System;
using System.Security;
using System.Data;

using Csla;
using Csla.Data;
using Csla.Core;

using FASTER.Host.View;

using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    [Serializable()]
    public class RolePermissionList : BusinessListBase<RolePermissionList, RolePermission>
    {

        #region Factory Methods

        private RolePermissionList()
        { /* require use of factory methods */ }

        /// <summary>
        /// Populates the permissions required.
        /// </summary>
        public void PopulatePermissions(Int32 roleID)
        {
            PermissionList permissions = PermissionList.GetPermissionList();
            // One blank object is reused across the loop and replaced only after it is added. When
            // a permission is already present, the object's values are overwritten by the next
            // permission instead.
            RolePermission permission = RolePermission.NewRolePermission();

            foreach (Permission p in permissions)
            {
                permission.RoleID = roleID;
                permission.PermissionID = p.PermissionID;
                permission.HasPermission = false;
                permission.PermissionCode = p.PermissionCode;
                permission.Domain = p.Domain;

                // Example: with role 5 already holding permission 2 and PermissionList giving 1, 2
                // and 3, entries for 1 and 3 are added with HasPermission false and 2 is skipped.
                // An empty PermissionList adds nothing.
                if (!Contains(permission))
                {
                    this.Add(permission);
                    permission = RolePermission.NewRolePermission();
                }
            }
        }

        /// <summary>
        /// Matches on role ID and permission ID only, scanning the list from the start, so each
        /// check costs one pass over the list.
        /// </summary>
        private Boolean Contains(RolePermission item)
        {
            foreach (RolePermission p in this)
            {
                if (p.RoleID == item.RoleID &&
                    p.PermissionID == item.PermissionID)
                {
                    return true;
                }
            }
            return false;
        }

        internal static RolePermissionList NewRolePermissionList()
        {
            // CreateChild returns an empty list flagged as a new child.
            return DataPortal.CreateChild<RolePermissionList>();
        }

        internal static RolePermissionList GetRolePermissionList(Int32 roleID)
        {
            // The role ID is the whole criteria; the data portal passes it to Child_Fetch(Int32).
            return DataPortal.FetchChild<RolePermissionList>(roleID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="RolePermissionList"/> collection from the database.
        /// </summary>
        protected void Child_Fetch(Int32 criteria)
        {
            // Notifications stay off during the load and are restored after the connection closes.
            this.RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx =
              ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd =
                  ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure,
                    "Security.RolePermissionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", criteria));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(dr);
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetches data from the database.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        protected void Fetch(SafeDataReader rdr)
        {
            while (rdr.Read())
            {
                // NewRolePermission(rdr) marks each item old, so a later save updates these rows
                // rather than inserting them.
                RolePermission rolePermission = RolePermission.NewRolePermission(rdr);
                this.Add(rolePermission);
            }
        }
                
        #endregion
    }
}
