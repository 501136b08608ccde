/*
 * Defines a CSLA editable role object that loads, inserts, updates and deletes a role row and its
 * permission list through stored procedures, with a manage-roles setup permission guarding each
 * step. Static factories check that permission and hand off to the CSLA data portal, which calls
 * the DataPortal_ hooks. Those hooks stamp the current user id, run duplicate and checksum
 * concurrency checks, write the row and save the child permission list. They then reload the list,
 * refresh the original name, description and checksum, and clear this role's cached permission
 * entries. A nested command clones an existing role's permissions into a new role and can point
 * one user assignment at it, and the permission lookups by role id return false on failure.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Host.View;
using System.ComponentModel;
using System.Collections.Generic;

namespace FASTER.Application.Security
{
    /// <summary>
    /// Fields are held in CSLA managed properties. The saved checksum and the original name and
    /// description are the state that later update and delete calls compare against the database.
    /// </summary>
    [Serializable()]
    public class Role :BusinessBase<Role>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> RoleIDProperty = RegisterProperty<int>(p => p.RoleID, "ID");
        [DataObjectField(true, true)]
        public int RoleID
        {
            get { return GetProperty(RoleIDProperty); }
        }

        private static readonly PropertyInfo<string> RoleNameProperty = RegisterProperty<string>(p => p.RoleName, "Role Name");
        public string RoleName
        {
            get { return GetProperty(RoleNameProperty); }
            // Input passes through Function.Trim before it is stored, so the uniqueness lookups in
            // CheckInsert and CheckUpdate see the trimmed text.
            set { SetProperty(RoleNameProperty, Function.Trim(value)); }
        }

        private static readonly PropertyInfo<string> RoleDescProperty = RegisterProperty<string>(p => p.RoleDesc, "Role Description");
        public string RoleDesc
        {
            get { return GetProperty(RoleDescProperty); }
            set { SetProperty(RoleDescProperty, Function.Trim(value)); }
        }

        private static readonly PropertyInfo<bool> IsCustomProperty = RegisterProperty<bool>(p => p.IsCustom, "Custom Flag");
        public bool IsCustom
        {
            get { return GetProperty(IsCustomProperty); }
            set { SetProperty(IsCustomProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> RoleCreatedDateProperty = RegisterProperty<DateTime>(p => p.RoleCreatedDate, "Created Date");
        public DateTime RoleCreatedDate
        {
            // Returns the stored value passed through Function.ToLocalTime. The field itself keeps
            // the value loaded by Fetch or by the insert's output parameter, and that is what the
            // checksum sees.
            get { return Function.ToLocalTime(GetProperty(RoleCreatedDateProperty)); }
        }

        private static readonly PropertyInfo<int> RoleCreatedUserIDProperty = RegisterProperty<int>(p => p.RoleCreatedUserID, "CreatedBy UserID");
        public int RoleCreatedUserID { get { return GetProperty<int>(RoleCreatedUserIDProperty); } }

        private static readonly PropertyInfo<DateTime> RoleModifiedDateProperty = RegisterProperty<DateTime>(p => p.RoletModifiedDate, "Modified Date");
        public DateTime RoletModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(RoleModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> RoleModifiedUserIDProperty = RegisterProperty<int>(p => p.RoleModifiedUserID, "ModifiedBy UserID");
        public int RoleModifiedUserID { get { return GetProperty<int>(RoleModifiedUserIDProperty); } }

        /// <summary>
        /// Child list of permission rows. DataPortal_Create makes it empty, Fetch loads it by role
        /// id, and it is saved through DataPortal.UpdateChild on insert, update and delete.
        /// </summary>
        private static readonly PropertyInfo<RolePermissionList> RolePermissionListProperty = RegisterProperty<RolePermissionList>(p => p.RolePermissionList, "Role Permission List");
        public RolePermissionList RolePermissionList
        {
            get { return GetProperty(RolePermissionListProperty); }
        }

        /// <summary>
        /// Holds RoleName as last loaded or saved, not the edited value. CheckUpdate compares the
        /// current name against it to decide which uniqueness lookups to run.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalRoleNameProperty = RegisterProperty<string>(p => p.OriginalRoleName, "Name");
        public string OriginalRoleName
        {
            get { return GetProperty(OriginalRoleNameProperty); }
        }

        /// <summary>
        /// Description counterpart of OriginalRoleName, reset together with it after each load,
        /// insert and update.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalRoleDescProperty = RegisterProperty<string>(p => p.OriginalRoleDesc, "Desc");
        public string OriginalRoleDesc
        {
            get { return GetProperty(OriginalRoleDescProperty); }
        }

        /// <summary>
        /// Checksum of the managed fields, taken after each load or save. CheckConcurrency compares
        /// it with a checksum built from a fresh database read, so a stored difference blocks
        /// update and delete.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(p => p.Crc32, "Checksum");
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region CustomRole static method
        /// <summary>
        /// Rejects a null base role, then runs CustomRoleCommand through the data portal and
        /// returns the new role fetched by its id. userCode picks which user assignment, if any, is
        /// switched to the new role.
        /// </summary>
        public static Role CustomRole(Role baseRole, string roleName, string roleDesc, object userCode)
        {
            if (baseRole == null)
                throw new Exception("The base role cannot be null.");
            return DataPortal.Execute<CustomRoleCommand>(new CustomRoleCommand(baseRole, roleName, roleDesc, userCode)).CustomeRole;
        }

        /// <summary>
        /// Same as the four-argument form, but no assignment is updated and the new role is
        /// inserted with IsCustom false.
        /// </summary>
        public static Role CustomRole(Role baseRole, string roleName, string roleDesc)
        {
            if (baseRole == null)
                throw new Exception("The base role cannot be null.");
            return DataPortal.Execute<CustomRoleCommand>(new CustomRoleCommand(baseRole, roleName, roleDesc)).CustomeRole;
        }
        #endregion

        #region Custom Role command class
        /// <summary>
        /// One data portal command that checks the name and description are free, inserts the role,
        /// copies the base role's permissions and then updates at most one user assignment.
        /// </summary>
        [Serializable()]
        private class CustomRoleCommand : CommandBase<CustomRoleCommand>
        {

            /// <summary>
            /// The type tests form an else-if chain, so one field at most is set. A null userCode,
            /// or one of any other type, leaves all four null and no assignment is updated.
            /// _IsCustom keeps its initializer value of true.
            /// </summary>
            public CustomRoleCommand(Role baseRole, string roleName, string roleDesc, object userCode)
            {
                _BaseRole = baseRole;
                _RoleName = roleName;
                _RoleDesc = roleDesc;
                if (userCode is UserOrganization)
                {
                    _UserOrganization = (UserOrganization)userCode;
                }
                else if (userCode is UserStoreroom)
                {
                    _UserStoreroom = (UserStoreroom)userCode;
                }
                else if (userCode is UserMaintShop)
                {
                    _UserMaintShop = (UserMaintShop)userCode;
                }
                else if (userCode is UserFuelSite)
                {
                    _UserFuelSite = (UserFuelSite)userCode;
                }
            }

            /// <summary>
            /// Sets _IsCustom to false, overriding the field initializer. This is the only path
            /// that inserts a non-custom role through the command.
            /// </summary>
            public CustomRoleCommand(Role baseRole, string roleName, string roleDesc)
            {
                _BaseRole = baseRole;
                _RoleName = roleName;
                _RoleDesc = roleDesc;
                _IsCustom = false;
            }

            /// <summary>
            /// The TransactionScope attribute ties the role insert, the permission copies and the
            /// assignment update together. An exception from CheckInsert or any CheckRowsAffected
            /// call leaves the scope uncompleted, so none of the writes is kept.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Runs before the insert, so a duplicate name or description stops the command
                    // before anything is written.
                    CheckInsert(_RoleName, _RoleDesc);
                    using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.Role_Insert"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_RoleName", _RoleName));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_RoleDesc", _RoleDesc));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_IsCustom", _IsCustom));
                        // The new id comes back through this output parameter and is read after
                        // ExecuteNonQuery. It is also the id that CustomeRole later fetches.
                        command.Parameters.Add(connectionManager.CreateOutParameter("@p_RoleID", DbType.Int32));
                        Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.CustomRoleNew, this);

                        _NewRoleID = (int)command.Parameters["@p_RoleID"].Value;
                        // Copies permissions from the base role's list as the caller holds it in
                        // memory, one insert per entry. An empty list gives a role with no
                        // permission rows.
                        foreach (RolePermission rolePermission in _BaseRole.RolePermissionList)
                        {
                            InsertPermission(_NewRoleID, rolePermission);
                        }
                        // The four checks are independent, but the constructor sets one of these
                        // fields at most, so one update at most runs.
                        if (_UserOrganization != null)
                        {
                            UpdateUserOrganization(_NewRoleID);
                        }
                        if (_UserStoreroom != null)
                        {
                            UpdateStoreroom(_NewRoleID);
                        }
                        if (_UserMaintShop != null)
                        {
                            UpdateUserMaintShop(_NewRoleID);
                        }
                        if (_UserFuelSite != null)
                        {
                            UpdateUserFuelSite(_NewRoleID);
                        }
                    }
                }
            }

            /// <summary>
            /// Looks the role up by name first. Only when that finds nothing does it add the
            /// description and null the name, so the second lookup matches on description alone. A
            /// non-null scalar from either lookup throws EntityExist.
            /// </summary>
            private void CheckInsert(string RoleName, string RoleDesc)
            {
                bool found = false;
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.Role_Get"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_RoleName", RoleName));
                        found = object.Equals(command.ExecuteScalar(), null).Equals(false);

                        if (found.Equals(false))
                        {
                            command.Parameters.Add(connectionManager.CreateParameter("@p_RoleDesc", RoleDesc));
                            // The name parameter stays in the command but is set to null, so this
                            // second call searches by description only.
                            command.Parameters["@p_RoleName"].Value = null;
                            found = object.Equals(command.ExecuteScalar(), null).Equals(false);
                        }
                    }
                }

                if (found)
                    throw new DataPortalException(StringResources.EntityExist, this);
            }

            /// <summary>
            /// Inserts one permission row for the new role, copying the base entry's PermissionID
            /// and HasPermission. Function.CheckRowsAffected checks the affected-row count, with
            /// the RolePermissionNew message.
            /// </summary>
            private void InsertPermission(int _newRoleID, RolePermission permission)
            {
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.RolePermissionInsert"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_RoleID", _newRoleID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_PermissionID", permission.PermissionID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_HasPermission", permission.HasPermission));
                        Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.RolePermissionNew, this);
                    }
                }
            }

            /// <summary>
            /// Rewrites the user-organization assignment with the new role id, keeping the user,
            /// organization and default flag from the object that was passed in.
            /// </summary>
            private void UpdateUserOrganization(int newRoleID)
            {
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.UserOrganizationUpdate"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_UserID", _UserOrganization.UserID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_Organization", _UserOrganization.Organization));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_RoleID", newRoleID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_IsDefault", _UserOrganization.IsDefault));
                        Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.UserOrganizationUpdate, this);
                    }
                }
            }

            /// <summary>
            /// Same pattern as UpdateUserOrganization, but for the user's storeroom assignment.
            /// </summary>
            private void UpdateStoreroom(int newRoleID)
            {
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.UserStoreroomUpdate"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_UserID", _UserStoreroom.UserID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_Storeroom", _UserStoreroom.Storeroom));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_RoleID", newRoleID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_IsDefault", _UserStoreroom.IsDefault));
                        Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.UserStoreroomUpdate, this);
                    }
                }
            }

            /// <summary>
            /// Same pattern as UpdateUserOrganization, but for the user's maintenance shop
            /// assignment.
            /// </summary>
            private void UpdateUserMaintShop(int newRoleID)
            {
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.UserMaintShopUpdate"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_UserID", _UserMaintShop.UserID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_MaintShop", _UserMaintShop.MaintShop));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_RoleID", newRoleID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_IsDefault", _UserMaintShop.IsDefault));
                        Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.UserMaintShopUpdate, this);
                    }
                }
            }

            /// <summary>
            /// Same pattern as UpdateUserOrganization, but for the user's fuel site assignment.
            /// </summary>
            private void UpdateUserFuelSite(int newRoleID)
            {
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.UserFuelSiteUpdate"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_UserID", _UserFuelSite.UserID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_FuelSite", _UserFuelSite.FuelSite));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_RoleID", newRoleID));
                        command.Parameters.Add(connectionManager.CreateParameter("@p_IsDefault", _UserFuelSite.IsDefault));
                        Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.UserFuelSiteUpdate, this);
                    }
                }
            }

            /// <summary>
            /// Set by the constructors and read in DataPortal_Execute. _NewRoleID is the only field
            /// written during execution.
            /// </summary>
            private readonly Role _BaseRole;
            private int _NewRoleID;
            private readonly string _RoleName = string.Empty;
            private readonly string _RoleDesc = string.Empty;
            private readonly bool _IsCustom = true;
            private readonly UserOrganization _UserOrganization;
            private readonly UserStoreroom _UserStoreroom;
            private readonly UserMaintShop _UserMaintShop;
            private readonly UserFuelSite _UserFuelSite;
            /// <summary>
            /// Reads the role back through GetRole, so the caller needs the manage-roles permission
            /// or gets a SecurityException. Each read of this property does a new fetch.
            /// </summary>
            public Role CustomeRole
            {
                get { return Role.GetRole(_NewRoleID); }
            }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// The permission gate used by NewRole, GetRole, DeleteRole and Save. It delegates to
        /// SetupPermission.Check with SetupManageRoles.
        /// </summary>
        public static bool CanManageObject()
        {
            return SetupPermission.Check(SetupPerm.SetupManageRoles);
        }

        /// <summary>
        /// Throws SecurityException before any data access if the user lacks the permission.
        /// Otherwise the data portal runs DataPortal_Create.
        /// </summary>
        public static Role NewRole()
        {
            if (!CanManageObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "Role"));

            return DataPortal.Create<Role>();
        }

        /// <summary>
        /// Permission-checked fetch. The data portal passes roleID to DataPortal_Fetch, which
        /// throws if no row comes back.
        /// </summary>
        public static Role GetRole(int roleID)
        {
            if (!CanManageObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "Role"));

            return DataPortal.Fetch<Role>(roleID);
        }

        /// <summary>
        /// Unlike GetRole, this makes no permission check itself; it asks the sliding cache for a
        /// Role keyed by these strings and roleID. If the cache instance is null it logs an error
        /// and returns null, so callers must handle null.
        /// </summary>
        public static Role GetRoleFromCache(int roleID)
        {
            Logger.Info(" GetRoleFromCache Called ");
            
            FasterCache cacheManager = CacheManager.Instance;
            if (cacheManager != null)
            {
                return cacheManager.GetFromSlidingCache<Role>(
                        "Role",
                        "GetRole",
                        true,
                        roleID);
            }

            Logger.Error(" GetRoleFromCache is Null ");

            return null;
        }

        /// <summary>
        /// Deletes by id without loading the role first. The data portal runs DataPortal_Delete
        /// with this id, and that method loads the row itself when the instance is new.
        /// </summary>
        public static void DeleteRole(int roleID)
        {
            if (!CanManageObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "Role"));

            DataPortal.Delete<Role>(roleID);
        }

        private Role()
        {
            /* Set properties with FieldManager.SetFieldData */
            /* require use of MarkAsChild() or MarkNew() methods. */
        }

        /// <summary>
        /// Builds an already-persisted copy straight from a reader row; CheckConcurrency uses it to
        /// get the database's current checksum. MarkOld runs first so the object is flagged as
        /// existing before Fetch fills it.
        /// </summary>
        internal Role(SafeDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Saveable Overrides
        /// <summary>
        /// Hides the CSLA Save so that any save requires the manage-roles permission. base.Save
        /// then sends a deleted object to DataPortal_DeleteSelf, a new one to DataPortal_Insert and
        /// others to DataPortal_Update.
        /// </summary>
        public new Role Save()
        {
            if (this.IsDeleted && !CanManageObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "Role"));
            if (this.IsNew && !CanManageObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "Role"));
            if (!CanManageObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "Role"));

            return base.Save();
        }
        #endregion

        #region String representation
        /// <summary>
        /// Reads the fields directly, without authorization checks. For example, name Admin and
        /// description All rights give [Admin || All rights].
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0} || {1}]", ReadProperty(RoleNameProperty), ReadProperty(RoleDescProperty));
        }
        #endregion

        #region DataPortal Hooks
        /// <summary>
        /// RunLocal keeps creation on the calling side with no database call. The creator id comes
        /// from the current identity, and the cast throws InvalidCastException if that identity is
        /// of another type.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            LoadProperty(RoleCreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            LoadProperty(RolePermissionListProperty, Security.RolePermissionList.NewRolePermissionList());
            base.DataPortal_Create();
        }

        /// <summary>
        /// Used by GetRole and by DataPortal_Delete. It looks the role up by id and loads only the
        /// first row, throwing DataPortalException with RoleGet if none is returned.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.Role_Get"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_RoleID", criteria));
                    using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.RoleGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads each field from one reader row, then fetches the permission list by id in a
        /// separate call. The originals and the checksum come last, so the checksum covers
        /// everything loaded before it.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            int roleID = rdr.GetInt32("RoleID");
            LoadProperty(RoleIDProperty, roleID);
            LoadProperty(RoleNameProperty, rdr.GetString("RoleName"));
            LoadProperty(RoleDescProperty, rdr.GetString("RoleDesc"));
            LoadProperty(IsCustomProperty, rdr.GetBoolean("IsCustom"));
            LoadProperty(RoleCreatedDateProperty, rdr.GetDateTime("RoleCreatedDate"));
            LoadProperty(RoleCreatedUserIDProperty, rdr.GetInt32("RoleCreatedUserID"));
            LoadProperty(RoleModifiedDateProperty, rdr.GetDateTime("RoleModifiedDate"));
            LoadProperty(RoleModifiedUserIDProperty, rdr.GetInt32("RoleModifiedUserID"));
            LoadProperty(RolePermissionListProperty, FASTER.Application.Security.RolePermissionList.GetRolePermissionList(roleID));

            /* save original values for concurrency check */
            LoadProperty(OriginalRoleNameProperty, rdr.GetString("RoleName"));
            LoadProperty(OriginalRoleDescProperty, rdr.GetString("RoleDesc"));

            // Taken after all other loads. CheckConcurrency computes the same checksum on a fresh
            // copy built by this same method, so the two values match only while the stored row
            // and permissions are unchanged.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion

        #region Insert, Update & Delete methods
        /// <summary>
        /// Inserts inside a transaction in this order: uniqueness check, row insert, output values
        /// read back, permissions saved, then the object is refreshed so the next update's
        /// concurrency check matches the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs the three-step name and description lookup before writing. The first hit
                // throws with its own message.
                CheckInsert(ReadProperty(RoleNameProperty), ReadProperty(RoleDescProperty));
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.Role_Insert"))
                {
                    // SetValues also stamps the modifying user id from the current identity and
                    // adds the @p_RoleModifiedDate output parameter that is read a few lines
                    // below.
                    SetValues(command, connectionManager);
                    command.Parameters.Add(connectionManager.CreateOutParameter("@p_RoleCreatedDate", DbType.DateTime));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_RoleCreatedUserID", ReadProperty(RoleCreatedUserIDProperty)));
                    command.Parameters.Add(connectionManager.CreateOutParameter("@p_RoleID", DbType.Int32));
                    Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.RoleNew, this);

                    int roleID = (int)command.Parameters["@p_RoleID"].Value;
                    LoadProperty(RoleIDProperty, roleID);

                    DateTime roleCreatedDate = (DateTime)command.Parameters["@p_RoleCreatedDate"].Value;
                    LoadProperty(RoleCreatedDateProperty, roleCreatedDate);

                    DateTime roleModifiedDate = (DateTime)command.Parameters["@p_RoleModifiedDate"].Value;
                    LoadProperty(RoleModifiedDateProperty, roleModifiedDate);

                    // The new id is handed to the permission list before UpdateChild saves it, so
                    // the child rows point at the role just inserted.
                    ReadProperty(RolePermissionListProperty).PopulatePermissions(roleID);
                    DataPortal.UpdateChild(ReadProperty(RolePermissionListProperty));

                    // Reloading the list and resetting the originals and checksum after the save
                    // makes this object match what CheckConcurrency will read back next time.
                    LoadProperty(RolePermissionListProperty, Security.RolePermissionList.GetRolePermissionList(roleID));
                    LoadProperty(OriginalRoleNameProperty, ReadProperty(RoleNameProperty));
                    LoadProperty(OriginalRoleDescProperty, ReadProperty(RoleDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    // Clears this role's cached permission entries so later checks see the new
                    // data.
                    InvalidateCache(roleID);
                }
            }
        }

        /// <summary>
        /// Update order: concurrency check against the saved checksum, uniqueness checks only for
        /// changed fields, then the row update and child save, then the same refresh as insert.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            int roleID = ReadProperty(RoleIDProperty);
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Must run before the write. Once the row is updated, a fresh read would no longer
                // match the checksum loaded earlier.
                CheckConcurrency(ReadProperty(RoleIDProperty));
                CheckUpdate(ReadProperty(RoleNameProperty), ReadProperty(RoleDescProperty));
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.Role_Update"))
                {
                    SetValues(command, connectionManager);
                    command.Parameters.Add(connectionManager.CreateParameter("@p_RoleID", ReadProperty(RoleIDProperty)));
                    Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.RoleUpdate, this);

                    DateTime roleModifiedDate = (DateTime)command.Parameters["@p_RoleModifiedDate"].Value;
                    LoadProperty(RoleModifiedDateProperty, roleModifiedDate);

                    // Saves the child permission list as it stands. Unlike insert, there is no
                    // PopulatePermissions call before it.
                    DataPortal.UpdateChild(ReadProperty(RolePermissionListProperty));

                    LoadProperty(RolePermissionListProperty, Security.RolePermissionList.GetRolePermissionList(roleID));
                    LoadProperty(OriginalRoleNameProperty, ReadProperty(RoleNameProperty));
                    LoadProperty(OriginalRoleDescProperty, ReadProperty(RoleDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    InvalidateCache(roleID);
                }
            }
        }

        /// <summary>
        /// Shared by insert and update, it adds the name, description, custom flag, modifying user
        /// id and the modified-date output parameter. It also changes object state, loading the
        /// current identity's user id into RoleModifiedUserID before sending it.
        /// </summary>
        private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
        {
            LoadProperty(RoleModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_RoleName", ReadProperty(RoleNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RoleDesc", ReadProperty(RoleDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsCustom", ReadProperty(IsCustomProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_RoleModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RoleModifiedUserID", ReadProperty(RoleModifiedUserIDProperty)));
        }

        /// <summary>
        /// Deletes by this object's id inside a transaction, reusing the criteria delete below.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(RoleIDProperty));
        }

        /// <summary>
        /// Reached through DeleteRole, the instance is new and empty, so it first fetches the row
        /// to get the stored checksum and permissions. The concurrency check then compares that
        /// with a second read, and the permissions are removed before the role row.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int roleID)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                if (IsNew)
                    DataPortal_Fetch(roleID);
                CheckConcurrency(roleID);
                HandleChildren();
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.Role_Delete"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_RoleID", roleID));
                    Function.CheckRowsAffected(command.ExecuteNonQuery(), true, ExceptionResources.RoleDelete, this);

                    InvalidateCache(roleID);
                }
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Clearing the CSLA list marks every permission as deleted, and UpdateChild with this role
        /// as parent then writes those deletions. It runs before Role_Delete, so the permission
        /// rows go first.
        /// </summary>
        private void HandleChildren()
        {
            RolePermissionList.Clear();
            DataPortal.UpdateChild(ReadProperty(RolePermissionListProperty), this);
        }

        /// <summary>
        /// Runs three lookups on one command: name and description together, then name with
        /// description null, then description with name null. It stops at the first non-null scalar
        /// with RoleNameAndRoleDescExist, RoleNameExist or RoleDescExist in turn, and returns
        /// normally if none hits.
        /// </summary>
        private void CheckInsert(string RoleName, string RoleDesc)
        {
            bool found = false;
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.Role_Get"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_RoleName", RoleName));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_RoleDesc", RoleDesc));
                    found = !object.Equals(command.ExecuteScalar(), null);

                    if (found)
                    {
                        throw new DataPortalException(StringResources.RoleNameAndRoleDescExist, this);
                    }
                    else
                    {
                        command.Parameters["@p_RoleDesc"].Value = null;
                        found = !object.Equals(command.ExecuteScalar(), null);
                        //Throw exception if RoleName exists
                        if (found)
                        {
                            throw new DataPortalException(StringResources.RoleNameExist, this);
                        }
                        else
                        {
                            command.Parameters["@p_RoleName"].Value = null;
                            // The description is restored here because the previous step set it to
                            // null.
                            command.Parameters["@p_RoleDesc"].Value = RoleDesc;
                            found = !object.Equals(command.ExecuteScalar(), null);
                            //Throw exception if RoleDesc exists
                            if (found)
                            {
                                throw new DataPortalException(StringResources.RoleDescExist, this);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the role from the database and compares its checksum with the one saved at
        /// load. A missing row throws EntityNotExist and a different checksum throws
        /// ConcurrencyException. In-memory edits don't touch the saved checksum, so only changes in
        /// the database are detected.
        /// </summary>
        private void CheckConcurrency(int roleID)
        {
            Role checkRole = null;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.Role_Get"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_RoleID", roleID));
                    using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            checkRole = new Role(reader);
                        }
                    }
                }
            }

            if (object.Equals(checkRole, null))
            {
                //item doesnt exist
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Role"), this);
            }
            else
            {
                bool unchanged = ReadProperty(Crc32Property).Equals(checkRole.Crc32);
                if (unchanged.Equals(false))
                {
                    //this item has been modified
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Role"), this);
                }
            }
        }

        /// <summary>
        /// Runs only the lookups that the change calls for: NoChange skips the database,
        /// ParamOneOnly checks the name, ParamTwoOnly checks the description, and any other state
        /// runs the full CheckInsert. For example, renaming Clerk to Buyer with the same
        /// description looks up Buyer alone.
        /// </summary>
        private void CheckUpdate(string RoleName, string RoleDesc)
        {
            ChangeState cState = Function.GetChangeState(ReadProperty(OriginalRoleNameProperty),
                                                            RoleName,
                                                            ReadProperty(OriginalRoleDescProperty),
                                                            RoleDesc);
            if (cState.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Security.Role_Get"))
                {
                    if (cState.Equals(ChangeState.ParamOneOnly))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_RoleName", RoleName));
                        if (!object.Equals(command.ExecuteScalar(), null))
                        {
                            throw new DataPortalException(StringResources.RoleNameExist, this);
                        }
                    }
                    else if (cState.Equals(ChangeState.ParamTwoOnly))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_RoleDesc", RoleDesc));
                        if (!object.Equals(command.ExecuteScalar(), null))
                        {
                            throw new DataPortalException(StringResources.RoleDescExist, this);
                        }
                    }
                    else
                    {
                        CheckInsert(RoleName, RoleDesc);
                    }
                }
            }
        }
        #endregion

        #region Check role permission static method
        /// <summary>
        /// Returns RoleInfo.HasPermission for the role and code and lets exceptions reach the
        /// caller, unlike the public overload.
        /// </summary>
        internal static bool CheckRolePermission(int roleID, string permissionCode, Dictionary<int, RoleInfo> roleInfoCache)
        {
            bool hasPermission = RoleInfo.HasPermission(roleID, permissionCode);
            return hasPermission;
        }

        /// <summary>
        /// Returns false on failure. A DataPortalException is logged as an error, any other
        /// exception as a warning prefixed with the RoleInfoGet message, and both cases give false.
        /// </summary>
        public static bool CheckRolePermission(int roleID, string permissionCode)
        {
            try
            {
                return RoleInfo.HasPermission(roleID, permissionCode);
            }
            catch (DataPortalException ex)
            {
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                Logger.Warning(string.Format("{0}: {1}", ExceptionResources.RoleInfoGet, ex.Message));
            }
            return false;
        }
        #endregion

        #region Invalidate Cache
        #region InvalidateCacheCommand class
        /// <summary>
        /// Removes this role's cached permission entries when executed through the data portal.
        /// </summary>
        [Serializable()]
        private class InvalidateCacheCommand : CommandBase<CustomRoleCommand>
        {
            private readonly int roleID;

            public InvalidateCacheCommand(int roleID)
            {
                this.roleID = roleID;
            }

            protected override void DataPortal_Execute()
            {
                // The per-permission key is built with an empty permission code and passed to
                // InvalidateAny. The role's list key is removed with Invalidate.
                DataPortalCache.InvalidateAny(string.Format(CacheKeyResources.RolePermissionInfo_RoleID_PermissionCode, roleID, string.Empty));
                DataPortalCache.Invalidate(string.Format(CacheKeyResources.RolePermissionInfoList_RoleID, roleID));
            }
        }
        #endregion
        /// <summary>
        /// Insert, update and delete each call this after their database write, inside their
        /// transaction. It is public, so other code can also clear a role's permission caches.
        /// </summary>
        public static void InvalidateCache(int roleID)
        {
            DataPortal.Execute(new InvalidateCacheCommand(roleID));
        }

        #endregion
    }
}
