/*
 * Loads one role as a read-only object from the Security.Role_Get procedure, either by role ID
 * through the data portal or from a reader row supplied by a list, and answers whether a role
 * holds a given permission code. Both load paths end in Fetch, which copies the row's columns into
 * registered properties and then fetches the role's permission list by the row's RoleID as a
 * separate data portal call. The permission check runs as a serializable command whose server-side
 * step asks RolePermissionInfo for the role and code, and answers false when that lookup yields
 * null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    [Serializable()]
    public class RoleInfo : ReadOnlyBase<RoleInfo>
    {
        #region Attributes

        // getter properties: these are read-only after this object is loaded
        private static readonly PropertyInfo<Int32> RoleIDProperty = RegisterProperty<Int32>(typeof(RoleInfo), new PropertyInfo<int>("RoleID", "ID"));

        private static readonly PropertyInfo<String> RoleNameProperty = RegisterProperty<string>(typeof(RoleInfo), new PropertyInfo<string>("RoleName", "Role Name"));

        private static readonly PropertyInfo<String> RoleDescProperty = RegisterProperty<string>(typeof(RoleInfo), new PropertyInfo<string>("RoleDesc", "Role Description"));

        private static readonly PropertyInfo<Boolean> IsCustomProperty = RegisterProperty<Boolean>(typeof(RoleInfo), new PropertyInfo<Boolean>("IsCustom", "Custom Flag"));

        private static readonly PropertyInfo<DateTime> RoleCreatedDateProperty = RegisterProperty<DateTime>(typeof(RoleInfo), new PropertyInfo<DateTime>("RoleCreatedDate", "Created Date"));

        private static readonly PropertyInfo<Int32> RoleCreatedUserIDProperty = RegisterProperty<Int32>(typeof(RoleInfo), new PropertyInfo<int>("RoleCreatedUserID", "CreatedBy UserID"));

        private static readonly PropertyInfo<DateTime> RoleModifiedDateProperty = RegisterProperty<DateTime>(typeof(RoleInfo), new PropertyInfo<DateTime>("RoleModifiedDate", "Modified Date"));

        private static readonly PropertyInfo<Int32> RoleModifiedUserIDProperty = RegisterProperty<Int32>(typeof(RoleInfo), new PropertyInfo<int>("RoleModifiedUserID", "ModifiedBy UserID"));

        /// <summary>
        /// Holds a nested read-only list that Fetch fills by a second fetch keyed on this role's
        /// ID, not from columns of the role row.
        /// </summary>
        private static readonly PropertyInfo<RolePermissionInfoList> RolePermissionInfoListProperty = RegisterProperty<RolePermissionInfoList>(typeof(RoleInfo), new PropertyInfo<RolePermissionInfoList>("RolePermissionInfoList", "Permission List"));


        #endregion

        #region Permissions

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// CanGetObject returns true here, so the call goes straight to DataPortal.Fetch, which
        /// dispatches to DataPortal_Fetch(Int32). A false result would throw SecurityException
        /// before any database work.
        /// </summary>
        public static RoleInfo GetInfo(Int32 roleID)
        {
            if (!CanGetObject())
                throw new SecurityException("Not allowed to view RoleInfo");

            return DataPortal.Fetch<RoleInfo>(roleID);
        }



        private RoleInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Builds a role from the reader's current row without a data portal call. The caller must
        /// already have advanced the reader with Read, as RoleInfoList does.
        /// </summary>
        internal RoleInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(Int32 roleID)
        {
            using (ZennotiaConnectionManager ctx =
              ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Security.Role_Get"))
                {
                    // Role_Get is given only @p_RoleID here. RoleInfoList calls the same procedure
                    // without it and reads every row.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", roleID));

                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used. An empty result throws DataPortalException,
                        // so GetInfo never returns a blank role.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(
                              "RoleInfo could not be retrieved [{0}].", this);
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            // The ID is read once into a local because it is both stored and passed to
            // RolePermissionInfoList.GetInfoList. For a row with RoleID 4, the permission list
            // comes from a separate Security.RolePermissionGet call for role 4, made while this
            // reader is still open.
            Int32 newRoleID = rdr.GetInt32("RoleID");

            LoadProperty<Int32>(RoleIDProperty, newRoleID);
            LoadProperty<String>(RoleNameProperty, rdr.GetString("RoleName"));
            LoadProperty<String>(RoleDescProperty, rdr.GetString("RoleDesc"));
            LoadProperty<Boolean>(IsCustomProperty, rdr.GetBoolean("IsCustom"));
            LoadProperty<RolePermissionInfoList>(RolePermissionInfoListProperty, RolePermissionInfoList.GetInfoList(newRoleID));
            LoadProperty<DateTime>(RoleCreatedDateProperty, rdr.GetDateTime("RoleCreatedDate"));
            LoadProperty<Int32>(RoleCreatedUserIDProperty, rdr.GetInt32("RoleCreatedUserID"));
            LoadProperty<DateTime>(RoleModifiedDateProperty, rdr.GetDateTime("RoleModifiedDate"));
            LoadProperty<Int32>(RoleModifiedUserIDProperty, rdr.GetInt32("RoleModifiedUserID"));
        }

        /// <summary>
        /// Determines if <see cref="Role"/> has specified <see cref="Permission"/>.
        /// </summary>
        /// <param name="roleID"><see cref="Role"/> ID.</param>
        /// <param name="permissionCode"><see cref="Permission"/> to test.</param>
        /// <returns><c>true</c> if role has permission, otherwise <c>false</c>.</returns>
        public static Boolean HasPermission(Int32 roleID, String permissionCode)
        {
            // Runs the command through the data portal and returns its HasPermission after
            // DataPortal_Execute has run. The answer is the fetched row's flag, or false if the
            // lookup gives null.
            return DataPortal.Execute<HasPermissionCommand>(new HasPermissionCommand(roleID, permissionCode)).HasPermission;
        }

        [Serializable()]
        private class HasPermissionCommand : CommandBase<HasPermissionCommand>
        {
            private readonly Int32 _roleID;
            private readonly String _permissionCode;

            private Boolean _hasPermission;

            public Boolean HasPermission
            {
                get { return _hasPermission; }
            }

            public HasPermissionCommand(Int32 roleID, String permissionCode)
            {
                _roleID = roleID;
                _permissionCode = permissionCode;

                // false is the default answer and changes only when a RolePermissionInfo comes
                // back.
                _hasPermission = false;
            }

            protected override void DataPortal_Execute()
            {
                // Goes through RolePermissionInfo.GetInfo(int, string), which reads via
                // DataPortalCache under a key formatted from the role ID and code, so repeat
                // checks for the same pair may be served from cache.
                RolePermissionInfo roleperm = RolePermissionInfo.GetInfo(_roleID, _permissionCode);
                if (roleperm != null)
                {
                    _hasPermission = roleperm.HasPermission;
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// DataObjectField(true, true) marks RoleID as the primary key and an identity column for
        /// data-bound controls.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, true)]
        public Int32 RoleID
        {
            get { return GetProperty<Int32>(RoleIDProperty); }
        }

        public String RoleName
        {
            get { return GetProperty<String>(RoleNameProperty); }
        }

        public String RoleDesc
        {
            get { return GetProperty<String>(RoleDescProperty); }
        }

        public Boolean IsCustom
        {
            get { return GetProperty<Boolean>(IsCustomProperty); }
        }

        public DateTime RoleCreatedDate
        {
            // The stored value stays as loaded. Each read converts it with Function.ToLocalTime,
            // so callers get the converted time, not the raw column.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(RoleCreatedDateProperty)); }
        }

        public Int32 RoleCreatedUserID
        {
            get { return GetProperty<Int32>(RoleCreatedUserIDProperty); }
        }

        public DateTime RoletModifiedDate
        {
            // Converted on each read, the same way as RoleCreatedDate.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(RoleModifiedDateProperty)); }
        }

        public Int32 RoleModifiedUserID
        {
            get { return GetProperty<Int32>(RoleModifiedUserIDProperty); }
        }

        public RolePermissionInfoList RolePermissionInfoList
        {
            get { return GetProperty<RolePermissionInfoList>(RolePermissionInfoListProperty); }
        }

        #endregion
    }
}
