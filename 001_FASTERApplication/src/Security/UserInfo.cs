/*
 * Loads a read-only user record for the security layer, through the CSLA data portal, from the
 * "Security.User_Get" stored procedure or, for a login check, from "Security.User_Login". The
 * public factory methods build a criteria value and call DataPortal.Fetch; the portal then runs
 * the DataPortal_Fetch overload that matches that criteria's type. Every overload except the login
 * one hands the current reader row to the shared Fetch method. Fetch fills the scalar fields, some
 * derived display strings, an encrypted copy of the id and, unless a partial fill was asked for,
 * the storeroom list. Several child lists and the person record load lazily on first read, keyed
 * by the loaded UserID or PersonID.
 */
using System;
using System.Data;
using System.Data.Common;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Application.Security
{
    /// <summary>
    /// Read-only CSLA business object; state lives in managed properties registered below and is
    /// set only through LoadProperty during a fetch, so the public accessors have getters only.
    /// </summary>
    [Serializable]
    public class UserInfo : Csla.ReadOnlyBase<UserInfo>
    {
        #region  Business Methods

        /// <summary>
        /// Per-instance helper that Fetch configures with a passphrase and uses once to produce
        /// EncryptedUserID.
        /// </summary>
        private readonly Encryption _encryption = new Encryption();

        #region Property Objects
        /// <summary>
        /// Each registration pairs a backing property with a friendly name and returns the
        /// PropertyInfo that GetProperty and LoadProperty use as the key for the value in the field
        /// manager.
        /// </summary>
        private static readonly Csla.PropertyInfo<int> UserIDProperty = RegisterProperty(new Csla.PropertyInfo<int>("UserID", "ID"));
        private static readonly Csla.PropertyInfo<string> UserNameProperty = RegisterProperty(new Csla.PropertyInfo<string>("UserName", "User Name"));
        private static readonly Csla.PropertyInfo<string> PasswordProperty = RegisterProperty(new Csla.PropertyInfo<string>("Password", "Password"));
        private static readonly Csla.PropertyInfo<bool> IsDisabledProperty = RegisterProperty(new Csla.PropertyInfo<bool>("IsDisabled", "Disabled Flag"));
        private static readonly Csla.PropertyInfo<int> TimeZoneIDProperty = RegisterProperty(new Csla.PropertyInfo<int>("TimeZoneID", "Time Zone ID"));
        /// <summary>
        /// The lambda form takes the property name from the Email accessor instead of a string
        /// literal.
        /// </summary>
        private static Csla.PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);
        private static readonly Csla.PropertyInfo<string> UserDescProperty = RegisterProperty(new Csla.PropertyInfo<string>("UserDesc", "User Description"));
        private static readonly Csla.PropertyInfo<string> PasswordQuestionProperty = RegisterProperty(new Csla.PropertyInfo<string>("PasswordQuestion", "Password Question"));
        private static readonly Csla.PropertyInfo<string> PasswordAnswerProperty = RegisterProperty(new Csla.PropertyInfo<string>("PasswordAnswer", "Password Answer"));
        private static readonly Csla.PropertyInfo<DateTime> LastLoginDateProperty = RegisterProperty(new Csla.PropertyInfo<DateTime>("LastLoginDate", "Last Login Date"));
        private static readonly Csla.PropertyInfo<DateTime> LastPasswordChangeDateProperty = RegisterProperty(new Csla.PropertyInfo<DateTime>("LastPasswordChangeDate", "Last Password Change Date"));
        private static readonly Csla.PropertyInfo<DateTime> CreateDateProperty = RegisterProperty(new Csla.PropertyInfo<DateTime>("CreateDate", "Create Date"));
        private static readonly Csla.PropertyInfo<bool> IsOnlineProperty = RegisterProperty(new Csla.PropertyInfo<bool>("IsOnline", "Online Flag"));
        private static readonly Csla.PropertyInfo<bool> IsLockedOutProperty = RegisterProperty(new Csla.PropertyInfo<bool>("IsLockedOut", "Locked Out Flag"));
        private static readonly Csla.PropertyInfo<bool> IsActiveDirectoryPersonProperty = RegisterProperty(new Csla.PropertyInfo<bool>("IsActiveDirectoryPerson", "Active Directory Person"));
        private static readonly Csla.PropertyInfo<DateTime> LastLockOutDateProperty = RegisterProperty(new Csla.PropertyInfo<DateTime>("LastLockOutDate", "Last Lock Out Date"));
        private static readonly Csla.PropertyInfo<int> FailedPasswordAttemptCountProperty = RegisterProperty(new Csla.PropertyInfo<int>("FailedPasswordAttemptCount", "Failed Password Attempt Count"));
        private static readonly Csla.PropertyInfo<int> FailedPasswordAnswerAttemptCountProperty = RegisterProperty(new Csla.PropertyInfo<int>("FailedPasswordAnswerAttemptCount", "Failed Password Answer  Attempt Count"));
        /// <summary>
        /// Holds the user's TimeZoneInfo, which Fetch resolves from the "KeyName" column; the date
        /// accessors below convert their stored values with it.
        /// </summary>
        private static readonly Csla.PropertyInfo<TimeZoneInfo> TimeZoneProperty = RegisterProperty(new Csla.PropertyInfo<TimeZoneInfo>("TimeZone", "Time Zone Info"));
        private static readonly Csla.PropertyInfo<bool> HasLoginAfterUpgradeProperty = RegisterProperty<bool>(c => c.HasLoginAfterUpgrade);
        private static readonly Csla.PropertyInfo<bool> ShowReportBuilderInstructionsProperty = RegisterProperty<bool>(c => c.ShowReportBuilderInstructions);
        private static readonly Csla.PropertyInfo<bool> IsWebApiUserProperty = RegisterProperty<bool>(c => c.IsWebApiUser);
        /// <summary>
        /// Marked LazyLoad: Fetch never fills it, and the accessor loads it on first read.
        /// </summary>
        private static readonly Csla.PropertyInfo<UserOrganizationList> UserOrganizationListProperty = RegisterProperty<UserOrganizationList>(c => c.UserOrganizationList, Csla.RelationshipTypes.LazyLoad);
        /// <summary>
        /// Not lazy: Fetch fills this directly unless a partial fill was requested, so its accessor
        /// has no load branch.
        /// </summary>
        private static readonly Csla.PropertyInfo<UserStoreroomList> UserStoreroomListProperty = RegisterProperty(new Csla.PropertyInfo<UserStoreroomList>("UserStoreroomList", "Storeroom List"));
        private static readonly Csla.PropertyInfo<UserMaintShopList> UserMaintShopListProperty = RegisterProperty<UserMaintShopList>(c => c.UserMaintShopList, Csla.RelationshipTypes.LazyLoad);
        private static readonly Csla.PropertyInfo<UserFuelSiteList> UserFuelSiteListProperty = RegisterProperty<UserFuelSiteList>(c => c.UserFuelSiteList, Csla.RelationshipTypes.LazyLoad);
        private static readonly Csla.PropertyInfo<UserDomainList> UserDomainListProperty = RegisterProperty<UserDomainList>(c => c.UserDomainList, Csla.RelationshipTypes.LazyLoad);
        /// <summary>
        /// The name and status fields that follow are derived or copied in Fetch rather than
        /// supplied by callers.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> FullNameProperty = RegisterProperty(new Csla.PropertyInfo<string>("FullName", "Full Name"));
        private static readonly Csla.PropertyInfo<string> TimeZoneDisplayNameProperty = RegisterProperty(new Csla.PropertyInfo<string>("TimeZoneDisplayName", "Display Name"));
        private static readonly Csla.PropertyInfo<string> AccountStatusProperty = RegisterProperty(new Csla.PropertyInfo<string>("AccountStatus", "Account Status"));
        private static readonly Csla.PropertyInfo<string> OnlineStatusProperty = RegisterProperty(new Csla.PropertyInfo<string>("OnlineStatus", "Online Status"));
        private static readonly Csla.PropertyInfo<string> LockedOutStatusProperty = RegisterProperty(new Csla.PropertyInfo<string>("LockedOutStatus", "Locked Status"));
        /// <summary>
        /// UserID encrypted with the passphrase Fetch was given; see Fetch for how that passphrase
        /// is chosen.
        /// </summary>
        private static readonly Csla.PropertyInfo<string> EncryptedUserIDProperty = RegisterProperty(new Csla.PropertyInfo<string>("EncryptedUserID", "Encrypted User ID"));
        private static readonly Csla.PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(new Csla.PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly Csla.PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(new Csla.PropertyInfo<int>("ModifiedUserID", "ModifiedBy UserID"));
        private static readonly Csla.PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(new Csla.PropertyInfo<int>("CreatedUserID", "Created UserID"));

        private static readonly Csla.PropertyInfo<int> PersonIDProperty = RegisterProperty(new Csla.PropertyInfo<int>("PersonID", "Person ID"));

        private static readonly Csla.PropertyInfo<bool> IsSystemUserProperty = RegisterProperty(new Csla.PropertyInfo<bool>("IsSystemUser", "IsSystemUser"));

        /// <summary>
        /// Lazy; resolved from a cache by PersonID, so it can only be correct after PersonID has
        /// been loaded.
        /// </summary>
        private static readonly Csla.PropertyInfo<PersonInfo> PersonInfoProperty = RegisterProperty<PersonInfo>(c => c.PersonInfo, Csla.RelationshipTypes.LazyLoad);
        #endregion

        #region Property Accessors
        /// <summary>
        /// DataObjectField(true, true) marks UserID as the primary key and an identity column for
        /// data-binding designers.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, true)]
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
        }

        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
        }

        public string Password
        {
            get { return GetProperty(PasswordProperty); }
        }

        public bool IsDisabled
        {
            get { return GetProperty(IsDisabledProperty); }
        }

        public int TimeZoneID
        {
            get { return GetProperty(TimeZoneIDProperty); }
        }

        public string Email
        {
            get { return GetProperty(EmailProperty); }
        }

        public string UserDesc
        {
            get { return GetProperty(UserDescProperty); }
        }

        public string PasswordQuestion
        {
            get { return GetProperty(PasswordQuestionProperty); }
        }

        public string PasswordAnswer
        {
            get { return GetProperty(PasswordAnswerProperty); }
        }

        public DateTime LastLoginDate
        {
            // The stored value is passed, together with the user's TimeZone, through
            // Function.ToLocalTime, so callers see it in the user's zone; the other date accessors
            // below work the same way.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LastLoginDateProperty), GetProperty(TimeZoneProperty)); }

        }

        public DateTime LastPasswordChangeDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LastPasswordChangeDateProperty), GetProperty(TimeZoneProperty)); }
        }

        public DateTime CreateDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreateDateProperty), GetProperty(TimeZoneProperty)); }
        }

        public bool IsOnline
        {
            get { return GetProperty(IsOnlineProperty); }
        }

        public bool IsLockedOut
        {
            get { return GetProperty(IsLockedOutProperty); }
        }

        public bool IsActiveDirectoryPerson
        {
            get { return GetProperty(IsActiveDirectoryPersonProperty); }
        }

        public DateTime LastLockOutDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(LastLockOutDateProperty), GetProperty(TimeZoneProperty)); }
        }

        public int FailedPasswordAttemptCount
        {
            get { return GetProperty(FailedPasswordAttemptCountProperty); }
        }

        public int FailedPasswordAnswerAttemptCount
        {
            get { return GetProperty(FailedPasswordAnswerAttemptCountProperty); }
        }

        public TimeZoneInfo TimeZone
        {
            get { return GetProperty(TimeZoneProperty); }
        }

        public bool HasLoginAfterUpgrade
        {
            get { return GetProperty(HasLoginAfterUpgradeProperty); }
        }

        public bool ShowReportBuilderInstructions
        {
            get { return GetProperty(ShowReportBuilderInstructionsProperty); }
        }

        public bool IsWebApiUser
        {
            get { return GetProperty(IsWebApiUserProperty); }
        }

        public UserOrganizationList UserOrganizationList
        {
            get
            {
                // FieldExists is false until the first read, so the first call fetches the list
                // for this UserID and stores it; later calls return the stored list without going
                // back to the database.
                if (!FieldManager.FieldExists(UserOrganizationListProperty))
                    LoadProperty(UserOrganizationListProperty, FASTER.Application.Security.UserOrganizationList.GetUserOrganizationList(UserID));
                return GetProperty(UserOrganizationListProperty);
            }
        }

        public UserStoreroomList UserStoreroomList
        {
            // Returns whatever Fetch loaded; after a partial fill Fetch skips this list and
            // nothing loads it later.
            get { return GetProperty(UserStoreroomListProperty); }

        }

        public UserMaintShopList UserMaintShopList
        {
            get
            {
                // Same first-read pattern as UserOrganizationList, keyed by UserID.
                if (!FieldManager.FieldExists(UserMaintShopListProperty))
                    LoadProperty(UserMaintShopListProperty,
                        FASTER.Application.Security.UserMaintShopList.GetUserMaintShopList(UserID));
                return GetProperty(UserMaintShopListProperty);
            }

        }

        public UserFuelSiteList UserFuelSiteList
        {
            get
            {
                // Same first-read pattern, keyed by UserID.
                if (!FieldManager.FieldExists(UserFuelSiteListProperty))
                    LoadProperty(UserFuelSiteListProperty, FASTER.Application.Security.UserFuelSiteList.GetUserFuelSiteList(UserID));
                return GetProperty(UserFuelSiteListProperty);
            }
        }

        public UserDomainList UserDomainList
        {
            get
            {
                // Same first-read pattern, keyed by UserID.
                if (!FieldManager.FieldExists(UserDomainListProperty))
                    LoadProperty(UserDomainListProperty, FASTER.Application.Security.UserDomainList.GetUserDomainList(UserID));
                return GetProperty(UserDomainListProperty);
            }
        }

        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
        }

        public string TimeZoneDisplayName
        {
            get { return GetProperty(TimeZoneDisplayNameProperty); }
        }

        public string AccountStatus
        {
            get { return GetProperty(AccountStatusProperty); }
        }

        public string OnlineStatus
        {
            get { return GetProperty(OnlineStatusProperty); }
        }

        public string LockedOutStatus
        {
            get { return GetProperty(LockedOutStatusProperty); }
        }

        public string EncryptedUserID
        {
            get { return GetProperty(EncryptedUserIDProperty); }
        }

        public DateTime ModifiedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(ModifiedDateProperty), GetProperty(TimeZoneProperty)); }

        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
        }

        public bool IsSystemUser
        {
            get { return GetProperty(IsSystemUserProperty); }
        }

        public PersonInfo PersonInfo
        {
            get
            {
                // ReadProperty reads PersonID without the authorization checks GetProperty
                // applies. On an object filled only by the login fetch, PersonID keeps its default
                // of 0, and that is the key used here.
                if (!FieldManager.FieldExists(PersonInfoProperty))
                    LoadProperty(PersonInfoProperty,
                       FASTER.Application.TableLookup.PersonInfo.GetInfoFromCache(ReadProperty(PersonIDProperty)));
                return GetProperty(PersonInfoProperty);
            }
        }

        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Login lookup. It runs the credential fetch, which loads only UserID and UserName; the
        /// other properties keep their defaults.
        /// </summary>
        public static UserInfo Get(string userName, string password)
        {
            try
            {
                // Wrapping the values in a CriteriaBase type makes the data portal route the call
                // to the ValidateUserMappingCriteria overload of DataPortal_Fetch.
                var criteria = new ValidateUserMappingCriteria { UserNameCriteria = userName, PasswordCriteria = password };
                return Csla.DataPortal.Fetch<UserInfo>(criteria);
            }
            catch (Exception exception)
            {
                // The failure is logged, and `throw;` rethrows the same exception with its stack
                // trace intact.
                Logger.Error(exception);
                throw;
            }
        }

        public static UserInfo GetUserInfo(int userID)
        {
            // Logs a tracing entry, then fetches by bare id, which ends in Fetch with isOutsourced
            // false, no obsolete filter and a full fill.
            Logger.RegressionTest("UserInfo Info Called._" + userID.ToString());
            return Csla.DataPortal.Fetch<UserInfo>(userID);
        }

        public static UserInfo GetUserInfo(int userID, bool isOutsourced)
        {
            // Uses the two-argument Criteria, so PartialFill is false and IsObsolete is null; with
            // isOutsourced false this gives the same result as the int overload.
            return Csla.DataPortal.Fetch<UserInfo>(new Criteria(userID, isOutsourced));
        }
        public static UserInfo GetUserInfoPartial(int userID)
        {
            Logger.Bug("GetUserInfoPartial Info Called." + userID.ToString());
            // PartialFill true makes Fetch skip loading UserStoreroomList; every other field is
            // still filled.
            return Csla.DataPortal.Fetch<UserInfo>(new Criteria(userID, false, true, null));
        }
        public static UserInfo GetUserInfo(int userID, bool isOutsourced, bool isObsoleteStoreroom)
        {
            // Full fill with an explicit obsolete-storeroom flag, which Fetch passes on to the
            // storeroom list.
            return Csla.DataPortal.Fetch<UserInfo>(new Criteria(userID, isOutsourced, false, isObsoleteStoreroom));
        }

        public static UserInfo GetUserInfo(string username)
        {
            // A string criteria routes to the overload that looks the user up by name.
            return Csla.DataPortal.Fetch<UserInfo>(username);
        }

        /// <summary>
        /// The user linked to the criteria's person (faster.PersonUserGet); the first link is
        /// taken. A person with no user goes on as user id 0, which the fetch reports as not found.
        /// </summary>
        public static UserInfo GetUserInfo(PersonInfoList.PersonCriteria criteria)
        {
            // FirstOrDefault returns null for an empty list, and the ternary turns that into user
            // id 0.
            var link = System.Linq.Enumerable.FirstOrDefault(PersonUserInfoList.GetInfoList(personID: criteria.PersonID));
            return GetUserInfo(link != null ? link.UserID : 0);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Kept private so instances come only from the data portal or the reader-based
        /// constructor.
        /// </summary>
        private UserInfo()
        {
        }

        #endregion

        #region Data Access
        /// <summary>
        /// Builds an instance from a reader row the caller has already advanced. It uses the
        /// supplied passphrase and a full fill with isOutsourced false and no obsolete filter, so
        /// it loads the storeroom list for each row it is given.
        /// </summary>
        internal UserInfo(Csla.Data.SafeDataReader rdr, string encryptionGuid)
        {
            Fetch(rdr, encryptionGuid, false, null, false);
        }

        public override string ToString()
        {
            // ReadProperty does not trigger the lazy load, so this relies on Fetch having already
            // loaded PersonInfo when it built FullName.
            return string.Format("{0} {1}", ReadProperty(PersonInfoProperty).FirstName, ReadProperty(PersonInfoProperty).LastName);
        }

        #region Criteria

        /// <summary>
        /// Credential criteria; CSLA managed properties let the values travel through the data
        /// portal and select the login overload of DataPortal_Fetch.
        /// </summary>
        [Serializable()]
        private class ValidateUserMappingCriteria : Csla.CriteriaBase<ValidateUserMappingCriteria>
        {
            public static readonly Csla.PropertyInfo<string> UserNameCriteriaProperty = RegisterProperty<string>(c => c.UserNameCriteria);
            public string UserNameCriteria
            {
                get { return ReadProperty(UserNameCriteriaProperty); }
                set { LoadProperty(UserNameCriteriaProperty, value); }
            }
            public static readonly Csla.PropertyInfo<string> PasswordCriteriaProperty = RegisterProperty<string>(c => c.PasswordCriteria);
            public string PasswordCriteria
            {
                get { return ReadProperty(PasswordCriteriaProperty); }
                set { LoadProperty(PasswordCriteriaProperty, value); }
            }

            public ValidateUserMappingCriteria()
            {
            }
        }

        /// <summary>
        /// Plain serializable criteria for fetch by id with options; it must be serializable
        /// because the data portal may move it across a process boundary.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _userID;
            private readonly bool _isOutsourced;
            /// <summary>
            /// Nullable so that "no filter" (null) can be told apart from an explicit true or false
            /// when it is passed to the storeroom list.
            /// </summary>
            private readonly bool? _isObsolete;
            private readonly bool _isPartialFill;

            public int UserID
            {
                get { return _userID; }
            }

            public bool IsOutsourced
            {
                get { return _isOutsourced; }
            }

            public bool? IsObsolete
            {
                get { return _isObsolete; }
            }
            public bool PartialFill
            {
                get { return _isPartialFill; }
            }

            public Criteria(int userID, bool isOutsourced, bool isPartialFill, bool? isObsolete)
            {
                _userID = userID;
                _isOutsourced = isOutsourced;
                _isPartialFill = isPartialFill;
                _isObsolete = isObsolete;
            }
            /// <summary>
            /// Leaves _isPartialFill false and _isObsolete null, their default values.
            /// </summary>
            public Criteria(int userID, bool isOutsourced)
            {
                _userID = userID;
                _isOutsourced = isOutsourced;
            }
        }
        #endregion

        /// <summary>
        /// Login fetch. It loads only UserID and UserName from the first returned row. If no row
        /// comes back, nothing is loaded and no exception is thrown, so the caller receives an
        /// object whose UserID is 0.
        /// </summary>
        private void DataPortal_Fetch(ValidateUserMappingCriteria validateUserMappingCriteria)
        {
            // Local copy of the id; only the LoadProperty call uses it.
            var userId = 0;
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "Security.User_Login"))
                {
                    command.Parameters.Add(cm.CreateParameter("@p_UserName", validateUserMappingCriteria.UserNameCriteria));
                    command.Parameters.Add(cm.CreateParameter("@p_Password", validateUserMappingCriteria.PasswordCriteria));

                    using (var rdr = new Csla.Data.SafeDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (rdr.Read())
                        {
                            userId = rdr.GetInt32("UserID");
                            LoadProperty(UserIDProperty, userId);
                            LoadProperty(UserNameProperty, rdr.GetString("UserName"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetch by id through Security.User_Get. A missing row is logged and turned into a
        /// DataPortalException, so the factory call throws instead of returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "Security.User_Get"))
                {
                    command.Parameters.Add(cm.CreateParameter("@p_UserID", criteria));

                    using (var rdr = new Csla.Data.SafeDataReader(command.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // A fresh GUID per fetch becomes the encryption passphrase, so
                            // EncryptedUserID for the same user differs from one fetch to the
                            // next.
                            Fetch(rdr, Guid.NewGuid().ToString(), false, null, false);
                        }
                        else
                        {
                            Logger.Error(string.Format("DataPortal error: DataPortal_Fetch - UserID[{0}]", criteria));
                            throw new Csla.DataPortalException(ExceptionResources.UserInfoGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "Security.User_Get"))
                {
                    command.Parameters.Add(cm.CreateParameter("@p_Username", criteria));

                    using (var rdr = new Csla.Data.SafeDataReader(command.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr, Guid.NewGuid().ToString(), false, null, false);
                        }
                        else
                        {
                            throw new Csla.DataPortalException(string.Format(ExceptionResources.UserInfoGet, criteria), this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Criteria fetch. Like the int overload, but isOutsourced, IsObsolete and PartialFill come
        /// from the criteria and are passed on to Fetch.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "Security.User_Get"))
                {
                    command.Parameters.Add(cm.CreateParameter("@p_UserID", criteria.UserID));

                    using (var rdr = new Csla.Data.SafeDataReader(command.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr, Guid.NewGuid().ToString(), criteria.IsOutsourced, criteria.IsObsolete, criteria.PartialFill);
                        }
                        else
                        {
                            Logger.Error(string.Format("DataPortal error: DataPortal_Fetch - UserID[{0}]", criteria.UserID));
                            throw new Csla.DataPortalException(ExceptionResources.UserInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the current reader row into the object without calling Read itself. The order
        /// matters: UserID is loaded first because the storeroom list uses it, and PersonID must be
        /// loaded before the PersonInfo accessor is first read. Failed lookups, such as an unknown
        /// time zone id, propagate to the caller.
        /// </summary>
        private void Fetch(SafeDataReader rdr, string encryptionGuid, bool isOutsourced, bool? isObsoleteStoreroom, bool isPartialFill)
        {
            var userId = rdr.GetInt32("UserID");
            LoadProperty(UserIDProperty, userId);
            LoadProperty(UserNameProperty, rdr.GetString("Username"));
            LoadProperty(PasswordProperty, rdr.GetString("Password"));
            LoadProperty(IsSystemUserProperty, rdr.GetBoolean("IsSystemUser"));
            LoadProperty(IsDisabledProperty, rdr.GetBoolean("IsDisabled"));
            LoadProperty(TimeZoneIDProperty, rdr.GetInt32("TimeZoneID"));
            LoadProperty(EmailProperty, rdr.GetString("Email"));
            LoadProperty(UserDescProperty, rdr.GetString("UserDesc"));
            LoadProperty(PasswordProperty, rdr.GetString("Password"));
            LoadProperty(PasswordQuestionProperty, rdr.GetString("PasswordQuestion"));
            LoadProperty(PasswordAnswerProperty, rdr.GetString("PasswordAnswer"));
            LoadProperty(LastLoginDateProperty, rdr.GetDateTime("LastLoginDate"));
            LoadProperty(LastPasswordChangeDateProperty, rdr.GetDateTime("LastPasswordChangeDate"));
            LoadProperty(CreateDateProperty, rdr.GetDateTime("CreateDate"));
            LoadProperty(IsOnlineProperty, rdr.GetBoolean("IsOnline"));
            LoadProperty(IsLockedOutProperty, rdr.GetBoolean("IsLockedOut"));
            LoadProperty(LastLockOutDateProperty, rdr.GetDateTime("LastLockOutDate"));
            LoadProperty(FailedPasswordAttemptCountProperty, rdr.GetInt32("FailedPasswordAttemptCount"));
            LoadProperty(FailedPasswordAnswerAttemptCountProperty, rdr.GetInt32("FailedPasswordAnswerAttemptCount"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            // FindSystemTimeZoneById throws TimeZoneNotFoundException when the "KeyName" value is
            // not an id known to the host, and that aborts the whole fetch.
            LoadProperty(TimeZoneProperty, TimeZoneInfo.FindSystemTimeZoneById(rdr.GetString("KeyName")));
            LoadProperty(IsActiveDirectoryPersonProperty, rdr.GetBoolean("IsActiveDirectoryPerson"));
            // For a partial fill the storeroom list is left unloaded. For a full fill,
            // isOutsourced and isObsoleteStoreroom pass straight through to the list's factory.
            if (!isPartialFill)
            {
                LoadProperty(UserStoreroomListProperty, FASTER.Application.Security.UserStoreroomList.GetUserStoreroomList(userId, isOutsourced, isObsoleteStoreroom));
            }
            LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));
            // Reading PersonInfo here triggers its lazy load with the PersonID just stored.
            // FullName gets the middle initial only when it is non-empty: "Ann", "", "Lee" gives
            // "Ann Lee", and "Ann", "B", "Lee" gives "Ann B Lee".
            if (String.IsNullOrEmpty(PersonInfo.MiddleInitial))
            {
                LoadProperty(FullNameProperty, String.Format("{0} {1}", PersonInfo.FirstName, PersonInfo.LastName));
            }
            else
            {
                LoadProperty(FullNameProperty, String.Format("{0} {1} {2}", PersonInfo.FirstName, PersonInfo.MiddleInitial, PersonInfo.LastName));
            }
            LoadProperty(TimeZoneDisplayNameProperty, rdr.GetString("DisplayName"));

            // These three display strings are fixed at fetch time from the flags: a disabled,
            // online, unlocked user shows "*Disabled*", "*Online*" and "Not Locked".
            LoadProperty(AccountStatusProperty, ReadProperty(IsDisabledProperty) ? "*Disabled*" : "Active");
            LoadProperty(OnlineStatusProperty, ReadProperty(IsOnlineProperty) ? "*Online*" : "Offline");
            LoadProperty(LockedOutStatusProperty, ReadProperty(IsLockedOutProperty) ? "Locked" : "Not Locked");

            // The passphrase is set immediately before the Encrypt call, so the value encrypted is
            // the decimal text of UserID under that passphrase; for example, id 42 encrypts the
            // string "42".
            _encryption.PassPhrase = encryptionGuid;
            LoadProperty(EncryptedUserIDProperty, _encryption.Encrypt(ReadProperty(UserIDProperty).ToString(), true));

            // These three flags are read last, after the derived fields; each needs a matching
            // column in the row, or the fetch fails.
            LoadProperty(HasLoginAfterUpgradeProperty, rdr.GetBoolean("HasLoginAfterUpgrade"));
            LoadProperty(ShowReportBuilderInstructionsProperty, rdr.GetBoolean("ShowReportBuilderInstructions"));
            LoadProperty(IsWebApiUserProperty, rdr.GetBoolean("IsWebApiUser"));

        }
        #endregion

    }

}
