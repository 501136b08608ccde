/*
 * Holds one editable grant of a permission to a role, created as a child of a list and written
 * back through the Security.RolePermissionInsert, RolePermissionUpdate and RolePermissionDelete
 * procedures. Objects come from three paths: a blank new child, a child built from a reader row
 * and marked old, or a child fetched by role and permission ID. Insert, update and delete each
 * send the role and permission IDs, pass the affected-row count to Function.CheckRowsAffected, and
 * then clear the cached RolePermissionInfo entry for this role and permission code, both locally
 * and through DataPortalCache.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Host.View;

using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    [Serializable()]
    public class RolePermission : BusinessBase<RolePermission>
    {

        #region Attributes

        private static readonly PropertyInfo<Int32> RoleIDProperty = RegisterProperty<Int32>(typeof(RolePermission), new PropertyInfo<int>("RoleID", "Role ID"));

        private static readonly PropertyInfo<Int32> PermissionIDProperty = RegisterProperty<Int32>(typeof(RolePermission), new PropertyInfo<int>("PermissionID", "Permission ID"));

        private static readonly PropertyInfo<Boolean> HasPermissionProperty = RegisterProperty<Boolean>(typeof(RolePermission), new PropertyInfo<Boolean>("HasPermission", "Permission Flag"));

        /// <summary>
        /// Registered with the friendly name "Permission Description", but the value held is the
        /// PermissionCode column.
        /// </summary>
        private static readonly PropertyInfo<String> PermissionCodeProperty = RegisterProperty<string>(typeof(RolePermission), new PropertyInfo<string>("PermissionCode", "Permission Description"));

        /// <summary>
        /// Not read from a column: Fetch derives it from the permission ID.
        /// </summary>
        private static readonly PropertyInfo<String> DomainProperty = RegisterProperty<string>(typeof(RolePermission), new PropertyInfo<string>("Domain", "Domain"));

        private static readonly PropertyInfo<String> RoleNameProperty = RegisterProperty<string>(typeof(RolePermission), new PropertyInfo<string>("RoleName", "Role Name"));
        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a new, blank child. RolePermissionList.PopulatePermissions fills in its
        /// properties before adding it.
        /// </summary>
        internal static RolePermission NewRolePermission()
        {
            return DataPortal.CreateChild<RolePermission>();
        }

        /// <summary>
        /// Passes the reader to Child_Create(SafeDataReader), which loads the current row, so the
        /// reader must already be positioned on a row.
        /// </summary>
        internal static RolePermission NewRolePermission(SafeDataReader rdr)
        {
            return DataPortal.CreateChild<RolePermission>(rdr);
        }

        internal static RolePermission GetRolePermission(int roleID, int permissionID)
        {
            // Fetches by the two IDs. If no row matches, the result keeps default values rather
            // than throwing.
            return DataPortal.FetchChild<RolePermission>(new Criteria(roleID, permissionID));
        }

        internal static void DeleteRolePermission(int roleID, int permissionID)
        {
            DataPortal.Delete<RolePermission>(new Criteria(roleID, permissionID));
        }



        private RolePermission()
        { /* require use of factory methods */ }

        /// <summary>
        /// Runs the base child initialisation first, then MarkOld so the object counts as an
        /// existing row. A later save of a changed instance goes to Child_Update, not Child_Insert.
        /// </summary>
        private void Child_Create(SafeDataReader rdr)
        {
            Child_Create();

            //  "old" is considered the default state
            MarkOld();

            //  Fetch data from the safe datareader
            Fetch(rdr);
        }

        /// <summary>
        /// Reads Security.RolePermissionGet for one role and permission. Criteria.UserID carries
        /// the role ID here.
        /// </summary>
        private void Child_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx =
            ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.RolePermissionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", criteria.UserID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionID", criteria.PermissionID));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is loaded. With no row the object stays at its
                        // defaults.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches from the data reader
        /// </summary>
        /// <param name="rdr">Reader with role permission information</param>
        private void Fetch(SafeDataReader rdr)
        {
            // Example: a row with RoleID 3 and PermissionID 12 loads both IDs, the HasPermission
            // flag, the code and the role name from columns, and Domain from
            // Common.Function.DomainName(12).
            Int32 newPermissionID = rdr.GetInt32("PermissionID");

            LoadProperty<Int32>(RoleIDProperty, rdr.GetInt32("RoleID"));
            LoadProperty<Int32>(PermissionIDProperty, newPermissionID);
            LoadProperty<Boolean>(HasPermissionProperty, rdr.GetBoolean("HasPermission"));

            LoadProperty<String>(PermissionCodeProperty, rdr.GetString("PermissionCode"));
            LoadProperty<String>(DomainProperty, Common.Function.DomainName(newPermissionID));
            LoadProperty<String>(RoleNameProperty, rdr.GetString("RoleName"));
        }

        #endregion

        #region Insert/Update/Delete

        /// <summary>
        /// Orchestrates the insert of a role permission
        /// </summary>
        private void Child_Insert()
        {
            using (ZennotiaConnectionManager ctx =
              ZennotiaConnectionManager.GetMultiTennantManager(null))
            { 
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.RolePermissionInsert"))
                {
                    // SetValues adds only the role ID, permission ID and flag. The permission code
                    // and role name are not sent.
                    SetValues(cmd, ctx);

                    // The affected-row count goes to Function.CheckRowsAffected with the insert
                    // error resource and this object, before the cache entry is cleared.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RolePermissionNew, this);
                }

                // Reached only if the command and the row check return without throwing, so the
                // cache is cleared after the write.
                InvalidateCache();
            }
        }

        /// <summary>
        /// Orchestrates the update of a role permission
        /// </summary>
        private void Child_Update()
        {
            using (ZennotiaConnectionManager ctx =
              ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.RolePermissionUpdate"))
                {
                    SetValues(cmd, ctx);
                    // Same sequence as insert, using the update procedure and error resource.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RolePermissionUpdate, this);
                }

                InvalidateCache();
            }

        }

        /// <summary>
        /// Sets the values on a command prior to execution
        /// </summary>
        /// <param name="cmd">The command to set</param>
        private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
        {
            // ReadProperty reads the values without the authorization checks that GetProperty
            // applies.
            cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", ReadProperty<Int32>(RoleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionID", ReadProperty<Int32>(PermissionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_HasPermission", ReadProperty<Boolean>(HasPermissionProperty)));
        }

        /// <summary>
        /// Deletes the role permission
        /// </summary>
        private void Child_DeleteSelf()
        {
            // A delete clears the cache after the write succeeds, like insert and update.
            using (ZennotiaConnectionManager ctx =
              ZennotiaConnectionManager.GetMultiTennantManager(null))
            { 
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.RolePermissionDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", ReadProperty<Int32>(RoleIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionID", ReadProperty<Int32>(PermissionIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.RolePermissionDelete, this);
                }

                InvalidateCache();
            }
        }

        #endregion

        #region Helper Methods

        private void InvalidateCache()
        {
            FasterCache cache = CacheManager.Instance;
            // The key is built from RoleID and PermissionCode. For example, role 7 with code
            // "EDIT" gives "_RolePermissionInfo_7_EDIT_". The entry is removed from
            // CacheManager.Instance, and the key is also passed with the type name to
            // DataPortalCache.InvalidateWebApiCache.
            String cacheKey = String.Format("_RolePermissionInfo_{0}_{1}_", RoleID, PermissionCode);

            cache.Remove(cacheKey);
            DataPortalCache.InvalidateWebApiCache(this.GetType().Name, cacheKey);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Setters go through SetProperty, so changing a value marks the object dirty and due for
        /// saving.
        /// </summary>
        public Int32 RoleID
        {
            get { return GetProperty<Int32>(RoleIDProperty); }
            set { SetProperty<Int32>(RoleIDProperty, value); }
        }

        public Int32 PermissionID
        {
            get { return GetProperty<Int32>(PermissionIDProperty); }
            set { SetProperty<Int32>(PermissionIDProperty, value); }
        }

        public Boolean HasPermission
        {
            get { return GetProperty<Boolean>(HasPermissionProperty); }
            set { SetProperty<Boolean>(HasPermissionProperty, value); }
        }

        public String PermissionCode
        {
            get { return GetProperty<String>(PermissionCodeProperty); }
            set { SetProperty<String>(PermissionCodeProperty, value); }
        }

        public String Domain
        {
            get { return GetProperty<String>(DomainProperty); }
            set { SetProperty(DomainProperty, value); }
        }

        public String RoleName
        {
            get { return GetProperty<String>(RoleNameProperty); }
            set { SetProperty<String>(RoleNameProperty, value); }
        }
        #endregion

        #region nested class

        /// <summary>
        /// Serializable so it can travel through the data portal. UserID returns the role ID given
        /// to the constructor.
        /// </summary>
        [Serializable()]
        private class Criteria
        {

            #region Attributes

            private readonly int _RoleID;

            private readonly int _PermissionID;

            #endregion

            #region Public Properties
            /// <summary>
            /// Gets the role ID used in the criteria.
            /// </summary>
            public int UserID
            {
                get { return _RoleID; }
            }

            public int PermissionID
            {
                get { return _PermissionID; }
            }

            #endregion

            #region Factory Methods
            /// <summary>
            /// Instantiates a new instance of a <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="roleID">The role id.</param>
            /// <param name="permissionID">The permission id.</param>
            public Criteria(int roleID, int permissionID)
            {
                _RoleID = roleID;
                _PermissionID = permissionID;
            }

            #endregion
        }
        #endregion

    }
}
