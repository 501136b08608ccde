using System;
using System.Security;
using FASTER.Application.Common;
using Csla;
using Csla.Data;
using System.Data;

namespace FASTER.Application.Security
{
    /// <summary>
    /// Object for user to maint shop access
    /// </summary>
    [Serializable]
    public class UserMaintShop : BusinessBase<UserMaintShop>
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

            private readonly string _MaintShop;
            /// <summary>
            /// MaintShop
            /// </summary>
            public string MaintShop { get { return _MaintShop; } }
            private readonly bool _isDefault;
            /// <summary>
            /// isDefault
            /// </summary>
            public bool IsDefault { get { return _isDefault; } }

            /// <summary>
            /// Initializes a new instance of the Criteria class.
            /// </summary>
            public Criteria(int userID, string maintShop)
            {
                this._UserID = userID;
                this._MaintShop = maintShop;
            }
            /// <summary>
            /// This constructor leaves MaintShop null, and the other constructor leaves IsDefault
            /// false. Each fetch path reads only the fields its own constructor sets.
            /// </summary>
            public Criteria(int userID, bool isDefault)
            {
                this._UserID = userID;
                this._isDefault = isDefault;
            }
        }
        private static readonly Csla.PropertyInfo<int> UserIDProperty =
            RegisterProperty<int>(typeof(UserMaintShop), new PropertyInfo<int>("UserID", "ID"));
        /// <summary>
        /// User ID
        /// </summary>
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
            set { SetProperty(UserIDProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> MaintShopProperty =
            RegisterProperty<string>(typeof(UserMaintShop), new PropertyInfo<string>("MaintShop", "MaintShop Code"));
        /// <summary>
        /// Maint Shop Code
        /// </summary>
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
            // The value is trimmed before it is stored, so Exists and the key sent to the stored
            // procedures compare trimmed codes.
            set { SetProperty(MaintShopProperty, Function.Trim(value)); }
        }

        private static readonly Csla.PropertyInfo<int> MaintShopIDProperty =
            RegisterProperty<int>(typeof(UserMaintShop), new PropertyInfo<int>("MaintShopID", "MaintShop ID"));
        /// <summary>
        /// Maint Shop ID
        /// </summary>
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        private static readonly Csla.PropertyInfo<int> RoleIDProperty =
            RegisterProperty<int>(typeof(UserMaintShop), new PropertyInfo<int>("RoleID", "Role ID"));
        /// <summary>
        /// Role ID
        /// </summary>
        public int RoleID
        {
            get { return GetProperty(RoleIDProperty); }
            set { SetProperty(RoleIDProperty, value); }
        }

        private static readonly Csla.PropertyInfo<bool> IsDefaultProperty =
            RegisterProperty<bool>(typeof(UserMaintShop), new PropertyInfo<bool>("IsDefault", "Default Flag"));
        /// <summary>
        /// IsDefault
        /// </summary>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> RoleNameProperty =
            RegisterProperty<string>(typeof(UserMaintShop), new PropertyInfo<string>("RoleName", "Role Name"));
        /// <summary>
        /// Role Name
        /// </summary>
        public string RoleName
        {
            get { return GetProperty(RoleNameProperty); }
            set { SetProperty(RoleNameProperty, value); }
        }

        private static readonly Csla.PropertyInfo<string> MaintShopDescProperty =
            RegisterProperty<string>(typeof(UserMaintShop), new PropertyInfo<string>("MaintShopDesc", "Work Order Shop Description"));
        /// <summary>
        /// Maint Shop Description
        /// </summary>
        public string MaintShopDesc 
        {
            get { return GetProperty(MaintShopDescProperty); }
            set { SetProperty(MaintShopDescProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Indicates if the maintshop is obsolete or not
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
            // Formats as "Description [Code]"; for example a description "Main Yard" with code
            // "MY1" shows as "Main Yard [MY1]".
            return String.Format("{0} [{1}]",
                ReadProperty(MaintShopDescProperty),
                ReadProperty(MaintShopProperty));
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can get a UserMaintShop
        /// </summary>
        /// <returns><c>true</c> if the user can get an object; otherwise, <c>false</c></returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="UserMaintShop" /> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="UserMaintShop"/> object.</returns>
        public static UserMaintShop NewUserMaintShop()
        {
            return DataPortal.CreateChild<UserMaintShop>();
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="UserMaintShop" /> object, based on given parameters.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        /// <returns>A reference to the created <see cref="UserMaintShop"/> object.</returns>
        internal static UserMaintShop NewUserMaintShop(SafeDataReader rdr)
        {
            return DataPortal.CreateChild<UserMaintShop>(rdr);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="UserMaintShop" /> object, based on given parameters.
        /// </summary>
        /// <param name="userID">The UserID parameter of the UserMaintShop to fetch.</param>
        /// <param name="maintShop">The MaintShop parameter of the UserMaintShop to fetch.</param>
        /// <returns>A reference to the fetched <see cref="UserMaintShop"/> object.</returns>
        internal static UserMaintShop GetUserMaintShop(int userID, string maintShop)
        {
            return DataPortal.FetchChild<UserMaintShop>(new Criteria(userID, maintShop));
        }
        /// <summary>
        /// Factory method. Loads a <see cref="UserMaintShop" /> object, based on given parameters.
        /// </summary>
        /// <param name="userID">The UserID parameter of the UserMaintShop to fetch.</param>
        /// <param name="isDefault">The IsDefault parameter of the UserMaintShop to fetch.</param>
        /// <returns>A reference to the fetched <see cref="UserMaintShop"/> object.</returns>
        public static UserMaintShop GetUserMaintShop(int userID, bool isDefault)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Request"));

            // Uses a root fetch (DataPortal_Fetch), unlike the child fetch by shop code, so the
            // object it returns is a root and not a list child.
            return DataPortal.Fetch<UserMaintShop>(new Criteria(userID, isDefault));
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="UserMaintShop" /> object, based on given parameters.
        /// </summary>
        /// <param name="userID">The UserID of the UserMaintShop to delete.</param>
        /// <param name="maintShop">The MaintShop of the UserMaintShop to delete.</param>
        internal static void DeleteUserMaintShop(int userID, string maintShop)
        {
            DataPortal.Delete<UserMaintShop>(new Criteria(userID, maintShop));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserMaintShop" /> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead. </remarks>
        private UserMaintShop()
        { /* Require use of factory methods */ }

        #endregion

        #region DataPortal Hooks

        /// <summary>
        /// Load <see cref="UserMaintShop" />.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        private void Child_Create(SafeDataReader rdr)
        {
            // Runs the default child create first so that the usual new-object setup happens
            // before the row values are loaded over it.
            Child_Create();
            MarkOld();
            // Loads the row through Fetch after MarkOld, so the LoadProperty calls leave the
            // object old and clean. Saving it unchanged then runs no insert; once edited, it runs
            // Child_Update rather than Child_Insert.
            Fetch(rdr);
        }


        /// <summary>
        /// Load a <see cref="UserMaintShop" /> object, based on given parameters.
        /// </summary>
        /// <param name="criteria">The criteria of the UserMaintShop to fetch.</param>
        private void Child_Fetch(UserMaintShop.Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserMaintShopGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.UserID));
                    // Only user and shop are sent here; IsDefault in the criteria is ignored by
                    // this call.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShop", criteria.MaintShop));
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. If no row comes back the object keeps its
                        // default values and no error is raised, unlike the IsDefault fetch below.
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }
        /// <summary>
        /// Load a <see cref="UserMaintShop" /> object, based on given parameters.
        /// </summary>
        /// <param name="criteria">The criteria of the UserMaintShop to fetch.</param>
        private void DataPortal_Fetch(UserMaintShop.Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserMaintShopGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.UserID));
                    // Sends IsDefault in place of MaintShop, so the same procedure is asked for
                    // the user's default (or non-default) shop rather than a named one.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", criteria.IsDefault));                    
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Throws when no matching row exists, so a user with no shop flagged this
                        // way causes the fetch to fail rather than return an empty object. If
                        // several rows match, only the first is used.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(
                                ExceptionResources.UserMaintShopGet,
                                this);
                    }
                }
            }
           
        }


        /// <summary>
        /// Loads a <see cref="UserMaintShop" /> object from the database, based on given criteria.
        /// </summary>
        /// <param name="rdr">The Data Reader.</param>
        private void Fetch(SafeDataReader rdr)
        {
            // Column names must match those the Security.UserMaintShopGet result set returns.
            // SafeDataReader turns a null column into a default value, such as 0, false or an
            // empty string, instead of throwing.
            LoadProperty(UserIDProperty, rdr.GetInt32("UserID"));
            LoadProperty(MaintShopProperty, rdr.GetString("MaintShop"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(RoleIDProperty, rdr.GetInt32("RoleID"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
            LoadProperty(RoleNameProperty, rdr.GetString("RoleName"));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            // IsObsolete has no setter, so it is only ever set from the database row.
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }

        /// <summary>
        /// Inserts a new <see cref="UserMaintShop" /> object in the database.
        /// </summary>
        private void Child_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserMaintShopInsert"))
                {
                    SetValues(cmd, ctx);
                    // Passes the row count to CheckRowsAffected along with the error resource, so
                    // a save that changes no rows can be reported as a failure.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.UserMaintShopNew, this);
                }
            }
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="UserMaintShop"/> object.
        /// </summary>
        private void Child_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserMaintShopUpdate"))
                {
                    SetValues(cmd, ctx);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.UserMaintShopUpdate, this);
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
            // SetValues is shared by insert and update, so both procedures must accept the same
            // four parameters. MaintShopID, RoleName and the description are not sent.
            cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShop", ReadProperty(MaintShopProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", ReadProperty(RoleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", ReadProperty(IsDefaultProperty)));
        }

        /// <summary>
        /// Self deletes the <see cref="UserMaintShop"/> object from database.
        /// </summary>
        private void Child_DeleteSelf()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserMaintShopDelete"))
                {
                    // Deletes by user and shop code, the same key that Exists and the single fetch
                    // use.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShop", ReadProperty(MaintShopProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.UserMaintShopDelete, this);
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// List of UserMaintShop
    /// </summary>
    [Serializable]
    public class UserMaintShopList : BusinessListBase<UserMaintShopList, UserMaintShop>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserMaintShopList" /> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead. </remarks>
        private UserMaintShopList()
        { /* Require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new Empty <see cref="UserMaintShopList"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="UserMaintShopList"/> object.</returns>
        internal static UserMaintShopList NewUserMaintShopList()
        {
            return DataPortal.CreateChild<UserMaintShopList>();
        }

        /// <summary>
        /// Factory method. Loads a Child <see cref="UserMaintShopList"/> object, based on given UserID.
        /// </summary>
        /// <param name="userID">The UserID parameter.</param>
        /// <returns>A reference to the fetched <see cref="UserMaintShopList"/> object.</returns>
        public static UserMaintShopList GetUserMaintShopList(int userID)
        {
            return DataPortal.FetchChild<UserMaintShopList>(userID);
        }
        #endregion

        #region DataPortal Hooks

        /// <summary>
        /// Load a <see cref="UserMaintShopList"/> collection Child object, based on given userID.
        /// </summary>
        /// <param name="criteria">The userID of the UserMaintShopList to fetch.</param>
        protected void Child_Fetch(int criteria)
        {
            // List change events are switched off while rows are added and switched back on
            // afterwards. If the fetch throws, they stay off.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserMaintShopGet"))
                {
                    // Sends only the user ID, so the procedure returns every shop row for that
                    // user.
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
        /// Loads <see cref="UserMaintShopList"/> collection.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        protected void Fetch(SafeDataReader rdr)
        {
            while (rdr.Read())
            {
                // Each row is created as an existing (old) child, so rows loaded here are updated,
                // not inserted, when the list is saved.
                UserMaintShop item = UserMaintShop.NewUserMaintShop(rdr);
                Add(item);                
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Check if the values exists in collection
        /// </summary>
        /// <param name="item">Items to be checked</param>
        public bool Exists(UserMaintShop item)
        {
            // This is a linear scan, so checking before every add grows with the square of the
            // list size.
            foreach (UserMaintShop i in this)
            {
                // Two entries are duplicates when they share the user ID and the shop code. Role
                // and default flag are not compared. The string comparison is ordinal and
                // case-sensitive.
                if (item.UserID == i.UserID && item.MaintShop == i.MaintShop)
                {
                    return true;
                }
            }

            return false;
        }


        #endregion
    }
}
