using Csla;
using Csla.Data;
using System.Data;
using System;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    #region Classes

    /// <summary>
    /// The Storeroom is a lookup value that decides the set of Inventory items that can be used within a Work Order
    /// </summary>
    [Serializable]
    public class UserStoreroom : BusinessBase<UserStoreroom>
    {
         #region Properties

        private static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        private static readonly PropertyInfo<int> RoleIDProperty = RegisterProperty<int>(c => c.RoleID);
        private static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(c => c.IsDefault);
        private static readonly PropertyInfo<int> StoreroomIDProperty = RegisterProperty<int>(c => c.StoreroomID);
        private static readonly PropertyInfo<string> RoleNameProperty = RegisterProperty<string>(c => c.RoleName);
        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(c => c.StoreroomDesc);
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);

        /// <summary>
        /// Gets the User ID values.
        /// </summary>
        /// <value>The User ID value</value>
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
            set { SetProperty(UserIDProperty, value); }
        }

        /// <summary>
        /// Gets the Storeroom value.
        /// </summary>
        /// <value>The Storeroom value</value>
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            // Storeroom and UserID together are the key for the get, delete and Exists lookups, so
            // the code goes through Function.Trim before it is stored.
            set { SetProperty(StoreroomProperty, Function.Trim(value)); }
        }

        /// <summary>
        /// Gets the Role Id value.
        /// </summary>
        /// <value>The Role Id value</value>
        public int RoleID
        {
            get { return GetProperty(RoleIDProperty); }
            set { SetProperty(RoleIDProperty, value); }
        }

        /// <summary>
        /// Gets the Is Default value.
        /// </summary>
        /// <value>The Is Default value</value>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

               /// <summary>
        /// Gets the Storeroom ID (primary key) value.
        /// </summary>
        public int StoreroomID
        {
            // There is no setter; only Fetch loads this value, and SetValues never sends it, so a
            // newly created object keeps 0 until it is read back.
            get { return GetProperty(StoreroomIDProperty); }
           
        }


        /// <summary>
        /// Gets the RoleName value.
        /// </summary>
        /// <value>The RoleName</value>
        public string RoleName
        {
            get { return GetProperty(RoleNameProperty); }
            set { SetProperty(RoleNameProperty, value); }
        }

        /// <summary>
        /// Gets the Storeroom description value.
        /// </summary>
        /// <value>The Storeroom description</value>
        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
            set { SetProperty(StoreroomDescProperty, value); }
        }

        /// <summary>
        /// Gets the Is Obsolete value.
        /// </summary>
        /// <value>The Is Obsolete value</value>
        public bool IsObsolete
        {
            // This is read-only and loaded only from the result row; insert and update never send
            // it.
            get { return GetProperty(IsObsoleteProperty); }
        }

        #endregion

         #region Static Methods

        /// <summary>
        /// ReadProperty skips the CSLA read authorization check. For example, description "North
        /// Yard" with code "NY" gives "North Yard [NY]".
        /// </summary>
        public override string ToString()
        {
            return $"{ReadProperty(StoreroomDescProperty)} [{ReadProperty(StoreroomProperty)}]";
        }
        
        /// <summary>
        /// Creates a new UserStoreroom.
        /// </summary>
        /// <returns>A new UserStoreroom object.</returns>
        public static UserStoreroom NewUserStoreroom()
        {
            return DataPortal.CreateChild<UserStoreroom>();
        }

        /// <summary>
        /// Creates a UserStoreroom from the specified data reader.
        /// </summary>
        /// <param name="rdr">staff reader.</param>
        /// <returns>A new UserStoreroom object.</returns>
        internal static UserStoreroom NewUserStoreroom(SafeDataReader rdr)
        {
            // This goes to Child_Create(SafeDataReader), which marks the object old, so saving a
            // loaded row runs Child_Update rather than Child_Insert.
            return DataPortal.CreateChild<UserStoreroom>(rdr);
        }

         /// <summary>
        /// Gets a User Storeroom by the given user and Storeroom.
        /// </summary>
        /// <param name="userID">The user ID</param>
        /// <param name="storeroom">The Storeroom (or code).</param>
        /// <returns>An UserStoreroom object.</returns>
        internal static UserStoreroom GetUserStoreroom(int userID, string storeroom)
        {
            var Criteria = new Criteria(userID, storeroom);

            // If the procedure returns no row, the object still comes back, holding default values
            // (UserID 0, null strings).
            return DataPortal.FetchChild<UserStoreroom>(Criteria);
        }

        /// <summary>
        /// Deletes the User Storeroom.
        /// </summary>
        internal static void DeleteUserStoreroom(int userID, string storeroom)
        {
            var criteria = new Criteria(userID, storeroom);

            DataPortal.Delete<UserStoreroom>(criteria);
        }

        #endregion

        #region Constructors

        private UserStoreroom()
        { }
        #endregion

        #region Criteria

        /// <summary>
        /// This must stay serializable because it crosses the data portal as the fetch and delete
        /// argument.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _UserID;
            private readonly string _Storeroom;

            /// <summary>
            /// Gets the user id value.
            /// </summary>
            public int UserID
            {
                get { return _UserID; }
            }

            /// <summary>
            /// Gets the Storeroom value.
            /// </summary>
            /// <value>The Storeroom value</value>
            public string Storeroom
            {
                get { return _Storeroom; }
            }



            public Criteria(int userID, string storeroom)
            {
                _UserID = userID;
                _Storeroom = storeroom;
            }
        }
        #endregion

        #region Data Access


        /// <summary>
        /// Loads the User Storeroom born on a data portal create method.
        /// </summary>
        /// <param name="rdr">a data reader containing one UserStoreroom row to load.</param>
        private void Child_Create(SafeDataReader rdr)
        {
            // The order matters. Child_Create sets up the new-object state first, MarkOld then
            // clears the new flag, and Fetch loads the values last.
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        private void Child_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserStoreroomGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria.UserID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", criteria.Storeroom));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. An empty result leaves every property at its
                        // default.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The column names must match the UserStoreroomGet result set. LoadProperty does not mark
        /// the object dirty, so a freshly loaded object is not saved again.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(UserIDProperty, rdr.GetInt32("UserID"));
            LoadProperty(StoreroomIDProperty, rdr.GetInt32("StoreroomID"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(RoleIDProperty, rdr.GetInt32("RoleID"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(RoleNameProperty, rdr.GetString("RoleName"));
            LoadProperty(StoreroomDescProperty, rdr.GetString("StoreroomDesc"));


        }




        private void Child_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserStoreroomInsert"))
                {
                    SetValues(cmd, ctx);
                {
					// CheckRowsAffected gets the affected-row count together with this object and
					// the insert message resource.
					cmd.ExecuteNonQuery().CheckRowsAffected(true,ExceptionResources.UserStoreroomNew,this);
				}
                 } 
             }
         }
        
        private void Child_Update()
        {
                        using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserStoreroomUpdate"))
                {
                    SetValues(cmd, ctx);
                    cmd.ExecuteNonQuery().CheckRowsAffected(true, ExceptionResources.UserStoreroomUpdate, this);
                } 
            }
        }

        /// <summary>
        /// Insert and update send only these four values, with no StoreroomID and no obsolete flag.
        /// </summary>
        private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", ReadProperty(StoreroomProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RoleID", ReadProperty(RoleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", ReadProperty(IsDefaultProperty)));
         }



        /// <summary>
        /// Self deletes the Storeroom object from database.
        /// </summary>
        private void Child_DeleteSelf()
        {
           using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
           {
               using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.UserStoreroomDelete"))
               {
                   // The delete is keyed by user and storeroom code as they are now, not by
                   // StoreroomID.
                   cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
                   cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", ReadProperty(StoreroomProperty)));
                   cmd.ExecuteNonQuery().CheckRowsAffected(true, ExceptionResources.UserStoreroomDelete, this);
               }
           }
        }


        #endregion
    }

    #endregion
}
