using System;
using FASTER.Application.Common;
using Csla;
using Csla.Data;
using System.Data;

namespace FASTER.Application.Security
{
    /// <summary>
    /// Object for user to organization
    /// </summary>
    [Serializable]
    public class UserOrganization : BusinessBase<UserOrganization>
    {
        #region Business Methods
        /// <summary>
        /// Nested Class
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _UserID;
            /// <summary>
            /// UserID
            /// </summary>
            public int UserID { get { return _UserID; } }

            private readonly string _Organization;
            /// <summary>
            /// Organization
            /// </summary>
            public string Organization { get { return _Organization; } }

            /// <summary>
            /// Initializes a new instance of the Criteria class.
            /// </summary>
            public Criteria(int userID, string Organization)
            {
                this._UserID = userID;
                this._Organization = Organization;
            }
        }
        private static readonly Csla.PropertyInfo<int> UserIDProperty =
            RegisterProperty<int>(typeof(UserOrganization), new PropertyInfo<int>("UserID", "ID"));
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
            set { SetProperty(UserIDProperty, value); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty =
            RegisterProperty<string>(typeof(UserOrganization), new PropertyInfo<string>("Organization", "Organization Code"));
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            // The code is trimmed on set, so Exists and the delete key both work on trimmed
            // values.
            set { SetProperty(OrganizationProperty, Function.Trim(value)); }
        }

        private static readonly PropertyInfo<int> RoleIDProperty =
            RegisterProperty<int>(typeof(UserOrganization), new PropertyInfo<int>("RoleID","Role ID"));
        public int RoleID
        {
            get { return GetProperty(RoleIDProperty); }
            set { SetProperty(RoleIDProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsDefaultProperty =
            RegisterProperty<bool>(typeof(UserOrganization), new PropertyInfo<bool>("IsDefault", "Default Flag"));
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        private static readonly PropertyInfo<string> RoleNameProperty =
            RegisterProperty<string>(typeof(UserOrganization), new PropertyInfo<string>("RoleName", "Role Name"));
        public string RoleName
        {
            get { return GetProperty(RoleNameProperty); }
            set { SetProperty(RoleNameProperty, value); }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty =
            RegisterProperty<string>(typeof(UserOrganization), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        /// <summary>
        /// Organization Description
        /// </summary>
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
            // The description is trimmed as well, unlike the shop description in UserMaintShop.
            set { SetProperty(OrganizationDescProperty, Function.Trim(value)); }
        }


        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(UserOrganization), new PropertyInfo<bool>("IsObsolete", "Obsolete flag"));

        /// <summary>
        /// Indicates if the organization is obsolete or not
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }

        }

        /// <summary>
        /// Gets a string representation of this object.
        /// </summary>
        public override string ToString()
        {
            // Shows "Description [Code]"; for example a description "Head Office" with code "HO"
            // gives "Head Office [HO]".
            return String.Format("{0} [{1}]",
                ReadProperty(OrganizationDescProperty),
                ReadProperty(OrganizationProperty));
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="UserOrganization" /> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="UserOrganization"/> object.</returns>
        public static UserOrganization NewUserOrganization()
        {
            return DataPortal.CreateChild<UserOrganization>();
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="UserOrganization" /> object, based on given parameters.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        /// <returns>A reference to the created <see cref="UserOrganization"/> object.</returns>
        internal static UserOrganization NewUserOrganization(SafeDataReader rdr)
        {
            return DataPortal.CreateChild<UserOrganization>(rdr);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="UserOrganization" /> object, based on given parameters.
        /// </summary>
        /// <param name="userID">The UserID parameter of the UserOrganization to fetch.</param>
        /// <param name="Organization">The Organization parameter of the UserOrganization to fetch.</param>
        /// <returns>A reference to the fetched <see cref="UserOrganization"/> object.</returns>
        internal static UserOrganization GetUserOrganization(int userID, string Organization)
        {
            return DataPortal.FetchChild<UserOrganization>(new Criteria(userID, Organization));
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="UserOrganization" /> object, based on given parameters.
        /// </summary>
        /// <param name="userID">The UserID of the UserOrganization to delete.</param>
        /// <param name="Organization">The Organization of the UserOrganization to delete.</param>
        internal static void DeleteUserOrganization(int userID, string Organization)
        {
            DataPortal.Delete<UserOrganization>(new Criteria(userID, Organization));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserOrganization" /> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead. </remarks>
        private UserOrganization()
        { /* Require use of factory methods */ }

        #endregion

        #region DataPortal Hooks

        /// <summary>
        /// Load <see cref="UserOrganization" />.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        private void Child_Create(SafeDataReader rdr)
        {
            Child_Create();
            MarkOld();
            // Loads the row after MarkOld, so the object starts out old and clean. An edited
            // object is saved through Child_Update, not Child_Insert.
            Fetch(rdr);
        }


        /// <summary>
        /// Load a <see cref="UserOrganization" /> object, based on given parameters.
        /// </summary>
        /// <param name="criteria">The instance of the UserOrganization to fetch.</param>
        private void Child_Fetch(UserOrganization.Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserOrganizationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.UserID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", criteria.Organization));
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used. If no row matches, the object keeps its
                        // default values and no error is raised.
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="UserOrganization" /> object from the database, based on given criteria.
        /// </summary>
        /// <param name="rdr">The SafeDataReader Object.</param>
        private void Fetch(SafeDataReader rdr)
        {
            // Column names must match the Security.UserOrganizationGet result set. SafeDataReader
            // maps a null column to a default value, such as 0, false or an empty string.
            LoadProperty(UserIDProperty, rdr.GetInt32("UserID"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
            LoadProperty(RoleIDProperty, rdr.GetInt32("RoleID"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
            LoadProperty(RoleNameProperty, rdr.GetString("RoleName"));
            LoadProperty(OrganizationDescProperty, rdr.GetString("OrganizationDesc"));
            // IsObsolete has no setter and is only set from the loaded row.
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }

        /// <summary>
        /// Inserts a new <see cref="UserOrganization" /> object in the database.
        /// </summary>
        private void Child_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserOrganizationInsert"))
                {
                    SetValues(cmd, ctx);
                    // Passes the affected row count to CheckRowsAffected along with the error
                    // resource, so an insert that changes no rows can be reported as a failure.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.UserOrganizationNew, this);
                }
            }
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="UserOrganization"/> object.
        /// </summary>
        private void Child_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserOrganizationUpdate"))
                {
                    SetValues(cmd, ctx);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.UserOrganizationUpdate, this);
                }
            }
        }

        /// <summary>
        /// Set Stored Procedure Parameter values
        /// </summary>
        /// <param name="cmd">CommandWrapper object</param>
        /// <param name="ctx">ZennotiaConnectionManager object</param>
        private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
        {
            // SetValues is shared by insert and update, so both procedures take these same four
            // parameters. The description and role name are never written.
            cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", ReadProperty(RoleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", ReadProperty(IsDefaultProperty)));
        }

        /// <summary>
        /// Self deletes the <see cref="UserOrganization"/> object from database.
        /// </summary>
        private void Child_DeleteSelf()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                    "Security.UserOrganizationDelete"))
                {
                    // The delete key is user plus organization code, the same pair Exists
                    // compares.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.UserOrganizationDelete, this);
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// List of UserOrganization
    /// </summary>
    [Serializable]
    public class UserOrganizationList : BusinessListBase<UserOrganizationList, UserOrganization>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserOrganizationList" /> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead. </remarks>
        private UserOrganizationList()
        { /* Require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new Empty <see cref="UserOrganizationList"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="UserOrganizationList"/> object.</returns>
        internal static UserOrganizationList NewUserOrganizationList()
        {
            return DataPortal.CreateChild<UserOrganizationList>();
        }

        /// <summary>
        /// Factory method. Loads a Child <see cref="UserOrganizationList"/> object, based on given UserID.
        /// </summary>
        /// <param name="userID">The UserID parameter.</param>
        /// <returns>A reference to the fetched <see cref="UserOrganizationList"/> object.</returns>
        public static UserOrganizationList GetUserOrganizationList(int userID)
        {
            return DataPortal.FetchChild<UserOrganizationList>(userID);
        }
        #endregion

        #region DataPortal Hooks

        /// <summary>
        /// Load a <see cref="UserOrganizationList"/> collection Child object, based on given userID.
        /// </summary>
        /// <param name="criteria">The userID of the UserOrganizationList to fetch.</param>
        protected void Child_Fetch(int criteria)
        {
            // Change notifications are held off while rows load and turned back on afterwards. If
            // the fetch throws, they are not restored.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserOrganizationGet"))
                {
                    // With only the user ID given, the procedure returns all of that user's
                    // organization rows.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria));
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(rdr);
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Loads <see cref="UserOrganizationList"/> collection.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        protected void Fetch(SafeDataReader rdr)
        {
            while (rdr.Read())
            {
                // Loaded entries come in as existing children, so saving the list updates them
                // rather than inserting them.
                UserOrganization item = UserOrganization.NewUserOrganization(rdr);
                Add(item);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Check if the values exists in collection
        /// </summary>
        /// <param name="item">Items to be checked</param>
        public bool Exists(UserOrganization item)
        {
            foreach (UserOrganization i in this)
            {
                // Duplicates are entries with the same user and organization code. Role and
                // default flag are ignored. The comparison is ordinal and case-sensitive.
                if (item.UserID == i.UserID && item.Organization == i.Organization)
                {
                    return true;
                }
            }

            return false;
        }


        #endregion
    }
}
