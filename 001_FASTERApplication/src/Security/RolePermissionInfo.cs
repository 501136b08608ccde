/*
 * Loads one role-permission pair as a read-only object, either by role and permission ID straight
 * through the data portal or by role and permission code through DataPortalCache under a formatted
 * key. The data portal picks the DataPortal_Fetch overload from the criteria type, Criteria or
 * PermissionCodeCriteria; both call Security.RolePermissionGet, throw when no row comes back, and
 * share Fetch to copy the row. Lists build items from an open reader through the internal
 * constructor instead. A separate command removes a given key from CacheManager.Instance where the
 * data portal executes.
 */
using System;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    [Serializable()]
    public class RolePermissionInfo : ReadOnlyBase<RolePermissionInfo>
    {

        #region Attributes

        private static readonly PropertyInfo<Int32> RoleIDProperty = RegisterProperty<Int32>(typeof(RolePermissionInfo), new PropertyInfo<int>("RoleID", "Role ID"));

        private static readonly PropertyInfo<Int32> PermissionIDProperty = RegisterProperty<Int32>(typeof(RolePermissionInfo), new PropertyInfo<int>("PermissionID", "Permission ID"));

        private static readonly PropertyInfo<Boolean> HasPermissionProperty = RegisterProperty<Boolean>(typeof(RolePermissionInfo), new PropertyInfo<Boolean>("HasPermission", "Permission Flag"));

        private static readonly PropertyInfo<String> PermissionCodeProperty = RegisterProperty<string>(typeof(RolePermissionInfo), new PropertyInfo<string>("PermissionCode", "Permission Description"));

        /// <summary>
        /// Derived in Fetch from the permission ID rather than read from a column.
        /// </summary>
        private static readonly PropertyInfo<String> DomainProperty = RegisterProperty<string>(typeof(RolePermissionInfo), new PropertyInfo<string>("Domain", "Domain"));

        private static readonly PropertyInfo<String> RoleNameProperty = RegisterProperty<string>(typeof(RolePermissionInfo), new PropertyInfo<string>("RoleName", "Role Name"));

        #endregion

        #region Permissions

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Uncached path: every call reaches the database.
        /// </summary>
        public static RolePermissionInfo GetInfo(Int32 roleID, Int32 permissionID)
        {
            if (!CanGetObject())
                throw new SecurityException("Not allowed to view RolePermissionInfo");

            return DataPortal.Fetch<RolePermissionInfo>(new Criteria(roleID, permissionID));
        }

        public static RolePermissionInfo GetInfo(int roleID, string permissionCode)
        {
            if (!CanGetObject()) throw new SecurityException("Not allowed to view RolePermissionInfo");
            PermissionCodeCriteria criteria = new PermissionCodeCriteria(roleID, permissionCode);
            // The key comes from CacheKeyResources.RolePermissionInfo_RoleID_PermissionCode,
            // formatted with the role ID and code. DataPortalCache.DataPortalFetch is given both
            // the key and the criteria, so a repeat call with the same pair may return a cached
            // object. RoleInfo.HasPermission reads through this path, and RolePermission's save
            // paths remove a key built from the same two values.
            RolePermissionInfo info = DataPortalCache.DataPortalFetch<RolePermissionInfo, PermissionCodeCriteria>(
                string.Format(CacheKeyResources.RolePermissionInfo_RoleID_PermissionCode, roleID, permissionCode), criteria);
            return info;
        }

        private RolePermissionInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used by RolePermissionInfoList for each row it reads. The reader must already be on a
        /// row.
        /// </summary>
        internal RolePermissionInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(Criteria criteria)
        {
            // The manager is given the text "roleID,permissionID", for example "3,12" for role 3
            // and permission 12, where the list classes pass null.
            using (ZennotiaConnectionManager ctx =
              ZennotiaConnectionManager.GetMultiTennantManager(string.Format("{0},{1}", criteria.RoleID, criteria.PermissionID)))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Security.RolePermissionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", criteria.RoleID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionID", criteria.PermissionID));

                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // A missing row throws DataPortalException, unlike
                        // RolePermission.Child_Fetch, which leaves default values.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(
                              "RolePermissionInfo could not be retrieved.", this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(PermissionCodeCriteria criteria)
        {
            // Same as the ID overload, except the manager text is "roleID,code" and the procedure
            // gets @p_PermissionCode in place of @p_PermissionID.
            using (ZennotiaConnectionManager ctx =
              ZennotiaConnectionManager.GetMultiTennantManager(string.Format("{0},{1}", criteria.RoleID, criteria.PermissionCode)))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Security.RolePermissionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", criteria.RoleID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionCode", criteria.PermissionCode));

                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(
                              "RolePermissionInfo could not be retrieved.", this);
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            // Copies the row the same way as RolePermission.Fetch. For PermissionID 12, Domain is
            // Common.Function.DomainName(12).
            Int32 newPermissionID = rdr.GetInt32("PermissionID");
            
            LoadProperty<Int32>(RoleIDProperty, rdr.GetInt32("RoleID"));
            LoadProperty<Int32>(PermissionIDProperty, newPermissionID);
            LoadProperty<Boolean>(HasPermissionProperty, rdr.GetBoolean("HasPermission"));
            LoadProperty<String>(PermissionCodeProperty, rdr.GetString("PermissionCode"));
            LoadProperty<String>(DomainProperty, Common.Function.DomainName(newPermissionID));
            LoadProperty<String>(RoleNameProperty, rdr.GetString("RoleName"));
        }

        /// <summary>
        /// Runs InvalidateCacheCommand through the data portal, so the removal happens where the
        /// data portal executes. The caller must pass the full key.
        /// </summary>
        public static void InvalidateCache(string cacheKey)
        {
            DataPortal.Execute<InvalidateCacheCommand>(new InvalidateCacheCommand(cacheKey));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Marks RoleID as the primary key and an identity column for data-bound controls.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, true)]
        public Int32 RoleID
        {
            get { return GetProperty<Int32>(RoleIDProperty); }
        }

        public Int32 PermissionID
        {
            get { return GetProperty<Int32>(PermissionIDProperty); }
        }

        public Boolean HasPermission
        {
            get { return GetProperty<Boolean>(HasPermissionProperty); }
        }

        public String PermissionCode
        {
            get { return GetProperty<String>(PermissionCodeProperty); }
        }

        public String Domain
        {
            get { return GetProperty<String>(DomainProperty); }
        }

        public String RoleName
        {
            get { return GetProperty<String>(RoleNameProperty); }
        }

        #endregion

        #region nested class

        [Serializable()]
        class Criteria
        {
            #region Attributes

            private readonly int _roleID;

            private readonly int _permissionID;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets the role ID used in the criteria.
            /// </summary>
            public int RoleID
            {
                get { return _roleID; }
            }

            public int PermissionID
            {
                get { return _permissionID; }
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
                _roleID = roleID;
                _permissionID = permissionID;
            }

            #endregion
        }

        /// <summary>
        /// Criteria for the lookup by code. Its type routes the fetch to
        /// DataPortal_Fetch(PermissionCodeCriteria).
        /// </summary>
        [Serializable()]
        class PermissionCodeCriteria
        {
            #region Attributes

            private readonly int _roleID;

            private readonly string _permissionCode;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets the role ID used in the criteria.
            /// </summary>
            public int RoleID
            {
                get { return _roleID; }
            }

            public string PermissionCode
            {
                get { return _permissionCode; }
            }

            #endregion

            #region Factory Methods
            /// <summary>
            /// Instantiates a new instance of a <see cref="PermissionCodeCriteria"/> class.
            /// </summary>
            /// <param name="roleID">The role ID.</param>
            /// <param name="permissionCode">The permission code.</param>
            public PermissionCodeCriteria(int roleID, string permissionCode)
            {
                _roleID = roleID;
                _permissionCode = permissionCode;
            }

            #endregion
        }

        /// <summary>
        /// Invalidates the cache.
        /// </summary>
        [Serializable()]
        class InvalidateCacheCommand : CommandBase<InvalidateCacheCommand>
        {
            #region Private Fields

            private readonly string cacheKey;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="InvalidateCacheCommand"/> class.
            /// </summary>
            /// <param name="cacheKey">The cache key.</param>
            public InvalidateCacheCommand(string cacheKey)
            {
                this.cacheKey = cacheKey;
            }

            #endregion

            #region Command Override Methods

            /// <summary>
            /// Executes the business logic when the command object
            /// is invoked on the server.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                // Removes the key only from CacheManager.Instance. RolePermission.InvalidateCache
                // also calls DataPortalCache.InvalidateWebApiCache.
                CacheManager.Instance.Remove(cacheKey);
            }

            #endregion
        }

        #endregion

    }
}
