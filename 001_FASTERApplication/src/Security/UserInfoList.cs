/*
 * Loads read-only lists of user records through the CSLA data portal, using one of four criteria
 * types that each select a different DataPortal_Fetch overload. The static factory methods wrap
 * their arguments in a criteria object, and the data portal picks the fetch method whose parameter
 * type matches it. Three fetch methods call stored procedures, and the search fetch builds
 * parameterized SQL text in BuildSearchQuery. Every fetch opens the list for writing, hands the
 * reader to the shared Fetch helper, which turns each row into a UserInfo built with the caller's
 * encryption guid, and then locks the list again.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Text;

namespace FASTER.Application.Security
{
    /// <summary>
    /// UserInfoList (read only list).
    /// </summary>
    [Serializable]
    public class UserInfoList : ReadOnlyListBase<UserInfoList, UserInfo>
    {
        #region Constructors of this class
        /// <summary>
        /// Initializes a new instance of the <see cref="UserInfoList"/> class.
        /// </summary>
        private UserInfoList()
        {

        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Factory method. Loads a <see cref="UserInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="UserInfoList"/> collection.</returns>
        public static UserInfoList GetUserInfoList(string orderBy, string encryptionGuid)
        {
            // The two-argument Criteria constructor leaves IsDisabled null, and that null is still
            // sent to the stored procedure as @p_IsDisabled.
            Criteria criteria = new Criteria(orderBy, encryptionGuid);

            return DataPortal.Fetch<UserInfoList>(criteria);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="UserInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="UserInfoList"/> collection.</returns>
        public static UserInfoList GetUserInfoList(int domainID, int permissionID, string encryptionGuid)
        {
            // CriteriaPermission is a CriteriaBase type set through object-initializer properties,
            // so the data portal routes it to the overload that calls
            // Security.User_DomainPermissionGet.
            CriteriaPermission criteria = new CriteriaPermission {DomainID = domainID, PermissionID = permissionID, EncryptionGuid = encryptionGuid };

            return DataPortal.Fetch<UserInfoList>(criteria);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="UserInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="UserInfoList"/> collection.</returns>
        public static UserInfoList GetUserInfoList(string orderBy, string encryptionGuid, bool? isDisabled)
        {
            // Same route as the two-argument overload, but IsDisabled carries the caller's value
            // through to @p_IsDisabled.
            Criteria criteria = new Criteria(orderBy, encryptionGuid, isDisabled);

            return DataPortal.Fetch<UserInfoList>(criteria);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="UserInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="UserInfoList"/> collection.</returns>
        public static UserInfoList SearchUserInfoList(string userName, string fullName, string encryptionGuid, bool exactMatchFlag)
        {
            // With exactMatchFlag true, names must match exactly; with false, they are matched as
            // substrings with LIKE. See BuildSearchQuery.
            CriteriaSearch criteria = new CriteriaSearch(userName, fullName, encryptionGuid, exactMatchFlag);

            return DataPortal.Fetch<UserInfoList>(criteria);
        }

        /// <summary>
        /// userIds is sent to Security.ApplyToUsersGet as a single string parameter and is not
        /// parsed here.
        /// </summary>
        public static UserInfoList GetApplyToUserInfoList(string userIds, string encryptionGuid)
        {
            var criteria = new CriteriaApplyTo { UserIDs = userIds, EncryptionGuid = encryptionGuid };

            return DataPortal.Fetch<UserInfoList>(criteria);
        }

        /// <summary>
        /// Gets the Count of Users Online.
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfUsersOnline()
        {
            // Counts only the rows already loaded in this list and queries nothing new. An empty
            // list returns 0.
            int count = 0;

            // Loop
            foreach (var item in this)
            {
                // A list with three users, two of them with IsOnline set, returns 2.
                if (item.IsOnline)
                {
                    ++count;
                }
            }

            return count;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="UserInfoList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        protected void DataPortal_Fetch(CriteriaApplyTo criteria)
        {
            // Used to disable INotifiableProperty events and Editiable
            RaiseListChangedEvents = false;
            // Fetch calls Add, which the base list rejects while IsReadOnly is true, so the list
            // must be unlocked before any rows are loaded.
            IsReadOnly = false;

            // The connection manager, command and reader are all disposed by the nested using
            // blocks, innermost first, before the list is locked again.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.ApplyToUsersGet"))
                {
                    // The whole ID string is passed as one parameter, so the stored procedure
                    // decides how it is split.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserIDs", criteria.UserIDs));

                    // SafeDataReader wraps the raw reader so the UserInfo constructor can read
                    // columns through it.
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(dr, criteria.EncryptionGuid);
                    }
                }
            }

            // Locking again after loading stops callers from adding or removing items in the
            // finished list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="UserInfoList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        protected void DataPortal_Fetch(CriteriaPermission criteria)
        {
            // Used to disable INotifiableProperty events and Editiable
            RaiseListChangedEvents = false;
            // Unlocked for the same reason as the other fetch overloads: Fetch must be able to
            // call Add.
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Only DomainID and PermissionID go to the procedure. EncryptionGuid stays on the
                // client and is handed to each UserInfo.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_DomainPermissionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DomainID", criteria.DomainID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionID", criteria.PermissionID));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(dr, criteria.EncryptionGuid);
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="UserInfoList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        protected void DataPortal_Fetch(Criteria criteria)
        {
            // Used to disable INotifiableProperty events and Editiable
            RaiseListChangedEvents = false;
            // Unlocked so the shared Fetch helper can Add rows.
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Both Criteria constructors route here. OrderBy is sent as a parameter, so any
                // ordering happens inside Security.User_Get.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Get"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderBy", criteria.OrderBy));
                    // A null IsDisabled is passed through unchanged, and its meaning is left to
                    // the stored procedure.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsDisabled", criteria.IsDisabled));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(dr, criteria.EncryptionGuid);
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="UserInfoList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        protected void DataPortal_Fetch(CriteriaSearch criteria)
        {
            // Used to disable INotifiableProperty events and Editiable
            RaiseListChangedEvents = false;
            // Unlocked so the shared Fetch helper can Add rows.
            IsReadOnly = false;


            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Created as a text command, not a stored procedure, because its SQL is built for
                // each call.
                using (var cmd = ctx.CreateCommand(CommandType.Text))
                {
                    // BuildSearchQuery both adds parameters to this cmd and returns its text, so
                    // it must receive the same command that is executed afterwards.
                    cmd.CommandText = BuildSearchQuery(cmd, ctx, criteria);

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(dr, criteria.EncryptionGuid);
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private string BuildSearchQuery(CommandWrapper cmd, ZennotiaConnectionManager ctx, CriteriaSearch criteria)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT  Security.Users.UserID, Security.Users.IsDisabled, ");
            sb.Append("        Security.Users.UserName, Security.Users.UserDesc, Security.Users.Password, Security.Users.PasswordQuestion, ");
            sb.Append("        Security.Users.PasswordAnswer, Security.Users.LastLoginDate, Security.Users.LastPasswordChangeDate, Security.Users.CreateDate, Security.Users.IsOnline, ");
            sb.Append("        faster.Person.Email, ");
            sb.Append("        Security.Users.IsLockedOut, Security.Users.LastLockOutDate, Security.Users.FailedPasswordAttemptCount, Security.Users.FailedPasswordAnswerAttemptCount, ");
            sb.Append("        faster.IXLATOTimeZone.DisplayName, faster.Person.TimeZoneID, faster.Person.IsActiveDirectoryPerson, Security.Users.ModifiedUserID,Security.Users.ModifiedDate,Security.Users.CreatedUserID, faster.IXLATOTimeZone.KeyName, Security.Users.PersonID, Security.Users.IsSystemUser,security.Users.HasLoginAfterUpgrade, security.Users.ShowReportBuilderInstructions,security.Users.IsWebApiUser ");
            sb.Append("FROM    Security.Users ");
            sb.Append("    LEFT OUTER JOIN faster.Person ON Security.Users.PersonID = faster.Person.PersonID ");
            sb.Append("    LEFT OUTER JOIN faster.IXLATOTimeZone ON faster.Person.TimeZoneID = faster.IXLATOTimeZone.TimeZoneID ");

            // Records whether a WHERE clause has already been written, so the full-name filter
            // knows to join with AND instead of starting its own WHERE.
            bool hasWhere = false;

            if (!string.IsNullOrEmpty(criteria.UserName))
            {
                // Exact mode compares with '='. Inexact mode wraps the parameter in '%' wildcards
                // on the SQL side, which gives a contains-match.
                if (criteria.ExactMatchFlag)
                    sb.Append("WHERE UserName=@p_UserName");
                else
                    sb.Append("WHERE UserName LIKE '%'+@p_UserName+'%' ");

                // The parameter is added only when its placeholder was written, so the command
                // never carries an unused parameter.
                cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", criteria.UserName));
                hasWhere = true;
            }

            // If both UserName and FullName are empty, no WHERE clause is written and every user
            // row is returned, sorted by UserName.
            if (!string.IsNullOrEmpty(criteria.FullName))
            {
                // The full name is tested in two shapes, first plus last name, and first name,
                // middle initial and last name, each joined by single spaces. Example: "Ann Lee"
                // in exact mode matches a row whose FirstName is Ann and LastName is Lee.
                if (criteria.ExactMatchFlag)
                    sb.AppendFormat("{0}(FirstName + ' ' + LastName=@p_FullName OR FirstName + ' ' + MiddleInitial + ' ' + LastName=@p_FullName)", hasWhere ? " AND " : " WHERE ");
                else
                    sb.AppendFormat("{0}(FirstName + ' ' + LastName LIKE '%'+@p_FullName+'%' OR FirstName + ' ' + MiddleInitial + ' ' + LastName LIKE '%'+@p_FullName+'%')", hasWhere ? "AND " : "WHERE ");

                // One @p_FullName parameter serves both placeholders in the OR clause.
                cmd.Parameters.Add(ctx.CreateParameter("@p_FullName", criteria.FullName));
            }

            // The sort order is fixed here and does not depend on the criteria.
            sb.Append(" ORDER BY UserName ASC");

            // The logged text holds only the placeholders, not the values bound to them.
            Logger.Bug(sb.ToString());

            return sb.ToString();

        }


        /// <summary>
        /// Obtains a UserInfoList object from a SafeDataReader by querying for records with data pre-loaded
        /// </summary>
        /// <param name="rdr"></param>
        /// <param name="encryptionGuid"></param>
        protected void Fetch(SafeDataReader rdr, string encryptionGuid)
        {
            // Reads until the reader is exhausted. An empty result adds nothing, which leaves the
            // list empty.
            while (rdr.Read())
            {
                // Every row gets the same encryption guid. The UserInfo constructor reads its
                // columns from the reader's current row.
                UserInfo user = new UserInfo(rdr, encryptionGuid);

                Add(user);
            }
        }
        #endregion

        #region Nested Classes
        /// <summary>
        /// Criteria for the list
        /// </summary>
        [Serializable]
        protected class Criteria
        {
            /// <summary>
            /// Plain serializable criteria: the readonly fields are set only by the constructors,
            /// so the values cannot change while the criteria crosses the data portal.
            /// </summary>
            private readonly string _OrderBy;
            private readonly string _EncryptionGuid;
            /// <summary>
            /// This stays null when the two-argument constructor is used.
            /// </summary>
            private readonly bool? _isDisabled;

            /// <summary>
            /// Sorts the ordering
            /// </summary>
            public string OrderBy
            {
                get { return _OrderBy; }
            }

            public string EncryptionGuid
            {
                get { return _EncryptionGuid; }
            }

            public bool? IsDisabled
            {
                get { return _isDisabled; }
            }


            /// <summary>
            /// Used by the two-argument GetUserInfoList and leaves _isDisabled at its default of
            /// null.
            /// </summary>
            public Criteria(string orderBy, string encryptionGuid)
            {
                _OrderBy = orderBy;
                _EncryptionGuid = encryptionGuid;
            }

            /// <summary>
            /// Used by the overload that takes isDisabled.
            /// </summary>
            public Criteria(string orderBy, string encryptionGuid, bool? isDisabled)
            {
                _OrderBy = orderBy;
                _EncryptionGuid = encryptionGuid;
                _isDisabled = isDisabled;
            }
        }

        /// <summary>
        /// Criteria for SearchUserInfoList. It carries the filter strings and match mode that
        /// BuildSearchQuery reads, plus the encryption guid that Fetch uses.
        /// </summary>
        [Serializable]
        protected class CriteriaSearch
        {
            private readonly string _UserName;
            private readonly string _FullName;
            private readonly string _EncryptionGuid;
            /// <summary>
            /// Applies to both name filters at once. No setting matches one name exactly and the
            /// other by substring.
            /// </summary>
            private readonly bool _exactMatchFlag;

            public string UserName
            {
                get { return _UserName; }
            }

            public string FullName
            {
                get { return _FullName; }
            }

            public string EncryptionGuid
            {
                get { return _EncryptionGuid; }
            }

            public bool ExactMatchFlag
            {
                get { return _exactMatchFlag; }
            }

            public CriteriaSearch(string userName, string fullName, string encryptionGuid, bool exactMatchFlag)
            {
                _UserName = userName;
                _FullName = fullName;
                _EncryptionGuid = encryptionGuid;
                _exactMatchFlag = exactMatchFlag;
            }
        }

        /// <summary>
        /// Unlike Criteria, this type and CriteriaApplyTo derive from CSLA's CriteriaBase and keep
        /// their values in registered properties, which is why the factories fill them with object
        /// initializers.
        /// </summary>
        [Serializable]
        protected class CriteriaPermission : CriteriaBase<CriteriaPermission>
        {
            /// <summary>
            /// The static PropertyInfo registrations tie each property to the field manager that
            /// ReadProperty and LoadProperty use.
            /// </summary>
            public static readonly PropertyInfo<int> DomainIDProperty = RegisterProperty<int>(c => c.DomainID);
            public int DomainID
            {
                get { return ReadProperty(DomainIDProperty); }
                set { LoadProperty(DomainIDProperty, value); }
            }

            public static readonly PropertyInfo<int> PermissionIDProperty = RegisterProperty<int>(c => c.PermissionID);
            public int PermissionID
            {
                get { return ReadProperty(PermissionIDProperty); }
                set { LoadProperty(PermissionIDProperty, value); }
            }

            public static readonly PropertyInfo<string> EncryptionGuidProperty = RegisterProperty<string>(c => c.EncryptionGuid);
            public string EncryptionGuid
            {
                get { return ReadProperty(EncryptionGuidProperty); }
                set { LoadProperty(EncryptionGuidProperty, value); }
            }
        }

        /// <summary>
        /// Criteria for GetApplyToUserInfoList. It carries the raw UserIDs string for the stored
        /// procedure and the encryption guid for each loaded row.
        /// </summary>
        [Serializable]
        protected class CriteriaApplyTo : CriteriaBase<CriteriaApplyTo>
        {
            /// <summary>
            /// Registered in the same way as the CriteriaPermission properties, and read back in
            /// DataPortal_Fetch(CriteriaApplyTo).
            /// </summary>
            public static readonly PropertyInfo<string> UserIDsProperty = RegisterProperty<string>(c => c.UserIDs);
            public string UserIDs
            {
                get { return ReadProperty(UserIDsProperty); }
                set { LoadProperty(UserIDsProperty, value); }
            }

            public static readonly PropertyInfo<string> EncryptionGuidProperty = RegisterProperty<string>(c => c.EncryptionGuid);
            public string EncryptionGuid
            {
                get { return ReadProperty(EncryptionGuidProperty); }
                set { LoadProperty(EncryptionGuidProperty, value); }
            }
        }
        #endregion
    }
}
