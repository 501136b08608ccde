/*
 * Authenticates users for an ASP.NET site. Checks run against the application's own user store
 * through ZENNOTIAPrincipal or, in mixed mode, against Active Directory over LDAP, and the
 * resulting CSLA principal is then published to the session or the thread. Initialize reads limits
 * and the password format from configuration, and EncodePassword and UnEncodePassword use that
 * format with the machine key for every login, change, reset and retrieval. A login runs
 * ValidateUser, then ValidateApplicationUser, which picks ValidateFasterUser or
 * ValidateActiveDirectoryUser and hands the outcome to SetCslaApplicationContext; that method
 * stores the principal and counts failures until the account locks. The lock, disabled and
 * first-time flags are thread-static, so IsLockedOut, IsDisabled and IsFirstTimeUser must be read
 * on the same thread right after validation. CreateUser reads instance fields filled by PersonID
 * and SetAdditionalCreateUserProperties, so those must be set first.
 */
using System;
using System.Threading;
using System.Configuration.Provider;
using System.Web;
using System.Web.Configuration;
using System.Collections.Specialized;
using System.Web.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Claims;
using System.Collections.Generic;
using System.DirectoryServices;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using System.Security;
using Microsoft.Owin.Security.Cookies;
using Microsoft.Owin.Security.DataHandler;
using Microsoft.Owin.Security;
using Microsoft.Owin.Infrastructure;
using System.Web.Security.AntiXss;
using System.Security.Principal;
using FASTER.Application.Security;

namespace FASTER.MembershipProvider
{
    /// <summary>
    /// Sealed MembershipProvider that hands storage work to ZENNOTIAPrincipal and keeps password
    /// encoding, lockout thresholds, LDAP lookups and principal handling here; several base members
    /// throw NotSupportedException instead.
    /// </summary>
    public sealed class ZENNOTIAMembershipProvider : System.Web.Security.MembershipProvider
    {

        #region Internal fields
        /// <summary>
        /// Comes from the enablePasswordReset attribute (default true) and is checked first in
        /// ResetPassword.
        /// </summary>
        bool _enablePasswordReset;
        /// <summary>
        /// Comes from enablePasswordRetrieval (default true); GetPassword, CheckCurrentPassword and
        /// ValidatePasswordAnswer all throw when it is false.
        /// </summary>
        bool _enablePasswordRetrieval;
        /// <summary>
        /// When false, GetPassword and ResetPassword skip the answer check, but
        /// ValidatePasswordAnswer throws on every call.
        /// </summary>
        bool _requiresQuestionAndAnswer;
        bool _requiresUniqueEmail;
        /// <summary>
        /// Failure threshold, default 5, compared with &gt;= so the fifth recorded failure locks
        /// the account.
        /// </summary>
        int _maxInvalidPasswordAttempts;
        /// <summary>
        /// Read from passwordAttemptWindow (default 10) and only returned through
        /// PasswordAttemptWindow.
        /// </summary>
        int _passwordAttemptWindow;
        /// <summary>
        /// Set by the format constructor or by Initialize; it decides how EncodePassword,
        /// UnEncodePassword and CheckPassword treat a value.
        /// </summary>
        MembershipPasswordFormat _passwordFormat;
        /// <summary>
        /// Length of the password ResetPassword generates; fixed at 8 and not read from
        /// configuration.
        /// </summary>
        readonly int _newPasswordLength = 8;
        /// <summary>
        /// Also passed to Membership.GeneratePassword in ResetPassword, so generated passwords
        /// contain at least this many non-alphanumeric characters.
        /// </summary>
        int _minRequiredNonAlphanumericCharacters;
        int _minRequiredPasswordLength;
        /// <summary>
        /// Captured by SetAdditionalCreateUserProperties and passed to the store by the next
        /// CreateUser call.
        /// </summary>
        string _title;
        /// <summary>
        /// Per-thread flag shared by every instance on that thread. ValidateApplicationUser and
        /// SetAdditionalCreateUserProperties both write it and CreateUser reads it, so a validation
        /// on the same thread between those two calls replaces the value the create will use.
        /// </summary>
        [ThreadStatic]
        static bool _isDisabled;
        /// <summary>
        /// Together with the next flag, lets CreateUser skip password validation for directory or
        /// external-provider accounts.
        /// </summary>
        bool _isLdapUser;
        bool _isUsingAuthenticationProvider;
        /// <summary>
        /// Per-thread result of the last lock check; ValidateApplicationUser overwrites it for
        /// existing users, and the failure counters set it to true when they lock an account.
        /// </summary>
        [ThreadStatic]
        static bool _isLockedOut;
        /// <summary>
        /// Per-thread; set only after a successful login in web context, from
        /// ZENNOTIAPrincipal.IsFirstTimeLogin.
        /// </summary>
        [ThreadStatic]
        static bool _isFirstTimeUser;
        /// <summary>
        /// Passed to the store when CreateUser creates the account.
        /// </summary>
        bool _isWebApiUser;
        #endregion

        #region Class intialization
        /// <summary>
        /// Sets only the format. The other settings stay at their defaults and _machineKey stays
        /// null until Initialize runs, and Hashed encoding needs that key.
        /// </summary>
        public ZENNOTIAMembershipProvider(MembershipPasswordFormat format)
        {
            _passwordFormat = format;
        }

        /// <summary>
        /// Used when the provider is built from configuration; Initialize then supplies every
        /// setting.
        /// </summary>
        public ZENNOTIAMembershipProvider()
        {
        }

        /// <summary>
        /// Write-only; the value is passed to the store by the next CreateUser, so set it before
        /// creating a user.
        /// </summary>
        public int PersonID { set => _personID = value; }

        /// <summary>
        /// Loaded in Initialize; its hex ValidationKey becomes the HMAC key for Hashed passwords.
        /// </summary>
        MachineKeySection _machineKey;

        /// <summary>
        /// Null or empty config text falls back to the default, so a missing
        /// maxInvalidPasswordAttempts attribute yields "5".
        /// </summary>
        private string GetConfigValue(string configValue, string defaultValue)
        {
            if (string.IsNullOrEmpty(configValue))
            {
                return defaultValue;
            }

            return configValue;
        }

        #region Basic initialization
        /// <summary>
        /// Fills in the name and description, calls base.Initialize, then parses the attributes. A
        /// non-numeric or non-boolean attribute makes Convert throw FormatException, and the whole
        /// call fails.
        /// </summary>
        public override void Initialize(string name,
                                        NameValueCollection config)
        {
            //*
            //* Null Config not allowed.  Throw exception
            //*
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            //* Name not supplied or empty, use with a default name.
            if (name == null || name.Length == 0)
            {
                // Used when the configuration gives no provider name.
                name = "ZENNOTIAMembershipProvider";
            }

            //* Description not supplied or empty, use with a default text.
            if (string.IsNullOrEmpty(config["description"]))
            {
                // NameValueCollection.Add appends to an existing key, so the blank value is
                // removed first to leave only the default text.
                config.Remove("description");
                config.Add("description", "ZENNOTIA Membership provider");
            }

            //* Initialize the provider abstract base class.
            base.Initialize(name, config);

            //*
            //* Config attributes not exposed by the public
            //* members of the provider class are here.
            //*
            _maxInvalidPasswordAttempts = Convert.ToInt32(
                GetConfigValue(config["maxInvalidPasswordAttempts"], "5"));

            _passwordAttemptWindow = Convert.ToInt32(
                GetConfigValue(config["passwordAttemptWindow"], "10"));

            _minRequiredNonAlphanumericCharacters = Convert.ToInt32(
                GetConfigValue(config["minRequiredNonAlphanumericCharacters"], "1"));

            _minRequiredPasswordLength = Convert.ToInt32(
                GetConfigValue(config["minRequiredPasswordLength"], "8"));

            // Convert.ToBoolean accepts "true" or "false" in any letter case; any other text
            // throws FormatException.
            _enablePasswordReset = Convert.ToBoolean(
                GetConfigValue(config["enablePasswordReset"], "true"));

            _enablePasswordRetrieval = Convert.ToBoolean(
                GetConfigValue(config["enablePasswordRetrieval"], "true"));

            _requiresQuestionAndAnswer = Convert.ToBoolean(
                GetConfigValue(config["requiresQuestionAndAnswer"], "false"));
            _requiresUniqueEmail = Convert.ToBoolean(
                GetConfigValue(config["requiresUniqueEmail"], "true"));

            // A missing attribute means Hashed. The switch is case-sensitive, so "hashed" reaches
            // the default branch and throws ProviderException.
            string str_passwordFormat = config["passwordFormat"] ?? "Hashed";

            switch (str_passwordFormat)
            {
                case "Hashed":
                    _passwordFormat = MembershipPasswordFormat.Hashed;
                    break;
                case "Encrypted":
                    _passwordFormat = MembershipPasswordFormat.Encrypted;
                    break;
                case "Clear":
                    _passwordFormat = MembershipPasswordFormat.Clear;
                    break;
                default:
                    throw new ProviderException("Password format not supported.");
            }

            //*
            //* Get encryption and decryption key information from the configuration.
            //*
            _machineKey = (MachineKeySection)System.Configuration.ConfigurationManager.GetSection("system.web/machineKey");

            // Hashing uses ValidationKey as a hex HMAC key and encryption uses the machine key, so
            // a key set to auto-generate is only accepted with Clear passwords.
            if (_machineKey.ValidationKey.Contains("AutoGenerate"))
                if (PasswordFormat != MembershipPasswordFormat.Clear)
                    throw new ProviderException("Hashed or Encrypted passwords " +
                                                "are not supported with auto-generated keys.");

            // These flags are thread-static, so this reset affects only the thread running
            // Initialize.
            _isLockedOut = false;
            _isFirstTimeUser = false;
        }
        #endregion
        #endregion

        #region Login/LogOut
        /// <summary>
        /// Passes true, so the principal is published and failed attempts count toward lockout.
        /// </summary>
        public override bool ValidateUser(string username, string password)
        {
            return ValidateApplicationUser(username, password, true);
        }

        /// <summary>
        /// This Function will validate the credentials of a user for SpendingApprovalWeb.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool ValidateSpendingApprovalUser(string username, string password)
        {
            // Passes false, so SetCslaApplicationContext does nothing: no session principal, no
            // failure count and no first-time flag.
            return ValidateApplicationUser(username, password, false);
        }

        /// <summary>
        /// An unknown user yields false without any check. A known user is checked against AD or
        /// the local store depending on the mode setting, and then rejected anyway if locked or
        /// disabled.
        /// </summary>
        public bool ValidateApplicationUser(string username, string password, bool isSetCslaApplicationContext)
        {
            bool result = false;
            if (IsUserExists(username))
            {
                // The stored setting is compared as an integer with MixAuthentication; any other
                // value means local-store authentication for everyone.
                if (Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.AuthenticationMode).Value) == Convert.ToInt32(AuthenticationType.MixAuthentication))  //Mix authentication Mode
                {
                    Logger.Verbose(StringResources.AuthenticationTypeMixModeMessage);
                    UserInfo user = UserInfo.GetUserInfo(username);
                    // If the store returns no user record, result stays false.
                    if (user != null)  //user exist
                    {
                        // In mixed mode only users flagged as directory persons go to LDAP; the
                        // rest use local credentials.
                        if (user.IsActiveDirectoryPerson)  //user is Active directory person
                        {
                            result = ValidateActiveDirectoryUser(username, password, isSetCslaApplicationContext);
                            Logger.Verbose(StringResources.ValidateActiveDirectoryUserisMessage + result.ToString());

                        }
                        else  // User is Faster Credential USer
                        {
                            Logger.Verbose(StringResources.UserloggingwithFasterWebCredentialMessage);
                            result = ValidateFasterUser(username, password, isSetCslaApplicationContext);
                        }
                    }
                }
                else   //Faster Authentication mode
                {
                    result = ValidateFasterUser(username, password, isSetCslaApplicationContext);
                }
                // The lock and disabled checks run after the credential check, so an account
                // locked by this attempt's own failure count is reported here. Both values are
                // also kept in the thread flags behind IsLockedOut and IsDisabled.
                bool isUserLocked = _isLockedOut = ZENNOTIAPrincipal.IsLocked(username);
                bool isUserDisabled = _isDisabled = ZENNOTIAPrincipal.IsDisabled(username);
                if (isUserLocked || isUserDisabled)
                {
                    if (isUserDisabled)
                    {
                        Logger.Verbose(StringResources.IsDisableMessage);
                    }
                    if (isUserLocked)
                    {
                        Logger.Verbose(StringResources.AccountLocked);
                    }
                    // Even correct credentials give false here, and the invalid-password message
                    // is not logged for this case.
                    return false;
                }
            }

            if (!result)
            {
                Logger.Verbose(StringResources.InvalidUsernamePassword);
            }

            return result;
        }

        /// <summary>
        /// This function would bypass the classic login to set the API User principal in the HTTP context
        /// It will assume that the incoming OWIN response has been validated previously by the Identity Server
        /// Note that it will only support fast user at this point.
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool SetApiPrincipal(string username)
        {
            // Logs in with a null password and publishes the principal with default context
            // settings, so a failure is counted in web context.
            bool result = false;
            try
            {
                result = ZENNOTIAPrincipal.Login(username, null);
                SetCslaApplicationContext(result, username);
            }
            catch (Exception)
            {
                // Returns whatever result held when the exception happened, which is true if Login
                // succeeded and only SetCslaApplicationContext threw.
                return result;
            }
            return result;
        }

        /// <summary>
        /// This function will validate a Faster User
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="isSetCslaApplicationContext"></param>
        /// <returns></returns>
        public bool ValidateFasterUser(string username, string password, bool isSetCslaApplicationContext)
        {
            // Encodes the password, asks the store to log in with the encoded form, then publishes
            // the principal or counts the failure. An exception returns the result reached so far.
            bool result = false;
            try
            {
                // The store compares encoded text, so under Hashed the plain password never
                // reaches ZENNOTIAPrincipal.
                password = EncodePassword(password);
                result = ZENNOTIAPrincipal.Login(username, password);
                SetCslaApplicationContext(result, username, isSetCslaApplicationContext);
            }
            catch (Exception)
            {
                return result;
            }
            return result;
        }

        /// <summary>
        /// This function will validate Active Directory User
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="isSetCslaApplicationContext"></param>
        /// <returns></returns>
        public bool ValidateActiveDirectoryUser(string username, string password, bool isSetCslaApplicationContext)
        {
            bool result = false;
            string fasterUsername = username;
            string fasterIdentityName = string.Empty;
            Logger.Verbose(StringResources.StartValidateActiveDirectoryUserMessage);
            try
            {
                string[] parts = username.Split('\\');
                if (parts.Length >= 2)
                {
                    string domain = parts[0];
                    username = parts[1];
                    Logger.Verbose(StringResources.UserDomainNameMessage + domain);
                    Logger.Verbose(StringResources.UserNameMessage + username);
                    var directoryEntry = new DirectoryEntry("LDAP://" + domain, username, password);
                    // Reading NativeObject forces the LDAP bind, so wrong credentials throw here
                    // and land in the catch.
                    var nativeObject = directoryEntry.NativeObject;
                    Logger.Verbose(StringResources.InitializedDirectoryEntryforMessage + "LDAP://" + domain + "/" + username);
                    // The required group comes from the LdapUserGroup setting and is checked with
                    // the user's own credentials.
                    string user = Convert.ToString(ApplicationSettingsInfo.GetInfo(ApplicationSetting.LdapUserGroup).Value);
                    Logger.Verbose(StringResources.UserGroupMessage + user);
                    result = CheckIfMemberOfADGroup(user, domain, username, password, username);
                    Logger.Verbose(StringResources.CheckIfMemberOfADGroupisMessage + result.ToString());

                    if (result)
                    {
                        // Maps the directory login to the application's identity name; an empty
                        // mapping turns a valid group member into a failed login.
                        fasterIdentityName = ZENNOTIAPrincipal.GetIdentityName(fasterUsername);
                        Logger.Verbose(StringResources.mappedFasterUserisMessage + fasterIdentityName);
                        result = string.IsNullOrEmpty(fasterIdentityName).Equals(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Records the outcome as it stood when the exception happened, then returns false
                // whatever that outcome was.
                Logger.Verbose(StringResources.ValidateActiveDirectoryUserExceptionMessage);
                SetCslaApplicationContext(result, string.IsNullOrEmpty(fasterIdentityName) ? fasterUsername : fasterIdentityName, isSetCslaApplicationContext);
                result = false;
                return result;
            }
            Logger.Verbose(StringResources.SetCslaApplicationContextMessage);
            // Uses the mapped identity name when one was found and the original full login
            // otherwise.
            SetCslaApplicationContext(result, string.IsNullOrEmpty(fasterIdentityName) ? fasterUsername : fasterIdentityName, isSetCslaApplicationContext);
            if (result)
            {
                // A successful directory login clears any lock the store holds for the full login
                // name.
                User.Unlock(fasterUsername);
            }
            return result;
        }

        /// <summary>
        /// This function will Check if the member exists in AD User
        /// </summary>
        /// <param name="grouptoCheck"></param>
        /// <param name="domain"></param>
        /// <param name="aDlogin"></param>
        /// <param name="aDpassword"></param>
        /// <param name="usernameToCheck"></param>
        /// <param name="isADUserBeingCreated"></param>
        /// <returns></returns>
        public bool CheckIfMemberOfADGroup(string grouptoCheck, string domain, string aDlogin, string aDpassword, string usernameToCheck, bool isADUserBeingCreated = false)
        {
            // Returns true if the group is the user's primary group or appears in memberOf. Any
            // exception, including a search that finds no account, is logged and gives false.
            try
            {
                Logger.Verbose(StringResources.CheckIfMemberOfADGroupMessage);
                string ldapConnString = null;
                ldapConnString = "LDAP://" + domain;
                DirectoryEntry entry = null;
                // Lowercased because CleanUpString lowercases the group names it is compared with.
                grouptoCheck = grouptoCheck.ToLower();

                // Binds with the given credentials when both are present, otherwise with the
                // process identity.
                if (!string.IsNullOrEmpty(aDlogin) && !string.IsNullOrEmpty(aDpassword))
                    entry = new DirectoryEntry(ldapConnString, aDlogin, aDpassword);
                else
                    entry = new DirectoryEntry(ldapConnString);

                Logger.Verbose(StringResources.DirectoryEntryinitializedMessage);
                DirectorySearcher search = new DirectorySearcher(entry);
                // memberOf does not list the primary group, so primaryGroupID and objectSid are
                // loaded to resolve it separately.
                search.Filter = "sAMAccountName=" + EscapeLdapFilterValue(usernameToCheck);
                search.PropertiesToLoad.Add("memberOf");
                search.PropertiesToLoad.Add("primaryGroupID");
                search.PropertiesToLoad.Add("objectSid");
                if (isADUserBeingCreated)
                {
                    search.PropertiesToLoad.Add("givenName");
                    search.PropertiesToLoad.Add("sn");
                }
                Logger.Verbose(StringResources.DirectorySearcherinitializedMessage);
                SearchResult result = search.FindOne();

                // When a user is being created, both given name and surname must be present or the
                // check fails before any group comparison.
                if (isADUserBeingCreated)
                {
                    string firstName = result != null && result.Properties.Contains("givenName") ? Convert.ToString(result.Properties["givenName"][0]) : null;
                    string lastName = result != null && result.Properties.Contains("sn") ? Convert.ToString(result.Properties["sn"][0]) : null;
                    if (string.IsNullOrEmpty(firstName) || string.IsNullOrEmpty(lastName))
                    {
                        Logger.Verbose("First name: {0} | Last name: {1}", firstName, lastName);
                        Logger.Verbose(StringResources.InvalidActiveDirectoryUser);
                        return false;
                    }
                    Logger.Verbose(string.Format(StringResources.FirstNameandLastNamefromSearchResultMessage, firstName, lastName));
                }

                // The primary group is compared first, with the same lowercase CN form as the
                // memberOf entries.
                if (grouptoCheck.Equals(GetPrimaryGroupName(result)))
                {
                    return true;
                }
                int groupCounter = 0;
                // Index of the last memberOf entry; with zero entries it is -1 and the loop below
                // does not run.
                groupCounter = result.Properties["memberOf"].Count - 1;
                Logger.Verbose(StringResources.groupCountMessage + groupCounter.ToString());
                string usergroup = null;
                Logger.Verbose(StringResources.CheckWhetherUserIsMemberOfGroupOrNotMessage);
                for (int i = groupCounter; i >= 0; i--)
                {
                    usergroup = result.Properties["memberOf"][i].ToString();
                    // Turns each distinguished name into a lowercase CN so it can be compared with
                    // grouptoCheck.
                    usergroup = CleanUpString(usergroup);

                    if (grouptoCheck == usergroup)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// This function will clean up the text string
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private string CleanUpString(string text)
        {
            // Keeps the text before the first comma, drops "CN=", then lowercases and trims:
            // "CN=Sales Team,OU=Groups" becomes "sales team". Text without a comma makes Substring
            // throw.
            text = text.Substring(0, text.IndexOf(",", 0));
            text = text.Replace("CN=", "");
            text = text.ToLower().Trim();
            return text;
        }

        /// <summary>
        /// Escapes a value for use inside an LDAP search filter
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty input comes back unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder escaped = new StringBuilder();
            // Replaces the filter's special characters with backslash and two hex digits per RFC
            // 4515, so "a*b" becomes "a\2ab"; all other characters pass through.
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append("\\5c");
                        break;
                    case '*':
                        escaped.Append("\\2a");
                        break;
                    case '(':
                        escaped.Append("\\28");
                        break;
                    case ')':
                        escaped.Append("\\29");
                        break;
                    case '\0':
                        escaped.Append("\\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// This function will Get Primary Group Name of AD User
        /// </summary>
        /// <param name="searchResult"></param>
        /// <returns></returns>
        private string GetPrimaryGroupName(SearchResult searchResult)
        {
            // Gives an empty string when there is no search result or no matching group.
            string groupName = string.Empty;

            if (searchResult != null)
            {
                Logger.Verbose(StringResources.GetPrimaryGroupNameofADuserMessage);

                // A missing primaryGroupID becomes -1, which the loop below writes as four ff
                // bytes.
                int primaryGroupToken = searchResult.Properties.Contains("primaryGroupID") ? (int)searchResult.Properties["primaryGroupID"][0] : -1;
                byte[] objectSidByteStream = searchResult.Properties.Contains("objectSid") ? (byte[])searchResult.Properties["objectSid"][0] : null;

                StringBuilder objectSidByteStreamStringBuilder = new StringBuilder();
                // Copies every SID byte except the last four, the relative ID, each as \xx so the
                // value can sit in a binary filter.
                for (uint i = 0; i < objectSidByteStream.Length - 4; i++)
                {
                    objectSidByteStreamStringBuilder.AppendFormat("\\{0:x2}", objectSidByteStream[i]);
                }
                // Appends the primary group ID as four little-endian bytes: 0x1234 gives
                // \34\12\00\00. The result is the user's domain SID with the group's relative ID,
                // which is the group's own SID.
                for (uint i = 0; i < 4; i++)
                {
                    objectSidByteStreamStringBuilder.AppendFormat("\\{0:x2}", primaryGroupToken & 0xFF);
                    primaryGroupToken >>= 8;
                }

                // This searcher has no root entry, so it searches the process's current domain
                // with the process identity, not the domain and credentials used for the user.
                DirectorySearcher searcher = new DirectorySearcher
                {
                    Filter = "(&(objectCategory=Group)(objectSID=" + objectSidByteStreamStringBuilder.ToString() + "))",
                    PropertiesToLoad = { "distinguishedName" }
                };
                SearchResult groupResult = searcher.FindOne();
                if (groupResult != null)
                {
                    // The group's distinguished name is reduced to its lowercase CN for
                    // comparison.
                    groupName = groupResult.Properties["distinguishedName"][0].ToString();
                    groupName = CleanUpString(groupName);
                }
            }
            Logger.Verbose(StringResources.PrimaryGroupMessage + groupName);
            return groupName;
        }

        /// <summary>
        /// This function will check if the group exists in the AD
        /// </summary>
        /// <param name="grouptoCheck"></param>
        /// <param name="domain"></param>
        /// <param name="ADlogin"></param>
        /// <param name="ADpassword"></param>
        /// <returns></returns>
        public bool CheckIfADGroupExist(string grouptoCheck, string domain, string ADlogin, string ADpassword)
        {
            // Searches the domain for a group with this CN using secure binding; any exception is
            // logged and gives false.
            string ldapConnString = null;
            try
            {
                ldapConnString = "LDAP://" + domain;
                return GetRootDirectoryEntry(grouptoCheck, ADlogin, ADpassword, ldapConnString);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }


        public bool CheckIFADGroupExistWithoutSuffix(string grouptoCheck, string domain, string ADlogin, string ADpassword)
        {
            string ldapConnString = null;
            foreach (string domainToCheck in Convert.ToString(ApplicationSettingsInfo.GetInfo(ApplicationSetting.RemoveDomainSuffix).Value).Split(','))
            {
                try
                {
                    ldapConnString = "LDAP://" + domain + "." + domainToCheck;
                    // The first suffix that answers without an exception decides the result, even
                    // if it finds no group; only exceptions move on to the next suffix.
                    return GetRootDirectoryEntry(grouptoCheck, ADlogin, ADpassword, ldapConnString);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Subtree search for an object with the escaped CN and category group, returning true when
        /// at least one is found.
        /// </summary>
        private static bool GetRootDirectoryEntry(string grouptoCheck, string ADlogin, string ADpassword, string entryString)
        {
            return new DirectorySearcher(new DirectoryEntry(entryString, ADlogin, ADpassword, System.DirectoryServices.AuthenticationTypes.Secure))
            {
                SearchScope = SearchScope.Subtree,
                Filter = "(&(cn=" + EscapeLdapFilterValue(grouptoCheck) + ")" + "(objectCategory=group))"
            }.FindAll().Count > 0;
        }

        /// <summary>
        /// True when any user search succeeds with these credentials; the found object is ignored,
        /// so this mainly tests that the bind and search work.
        /// </summary>
        public bool CheckIfUserExist(string domain, string ADlogin, string ADpassword)
        {
            using (DirectoryEntry ent = new DirectoryEntry("LDAP://" + domain, ADlogin, ADpassword))
            {
                DirectorySearcher srch = new DirectorySearcher(ent);
                srch.Filter = "(objectclass=user)";
                try
                {
                    srch.FindOne();
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return false;
                }
            }
        }


        /// <summary>
        /// Same test per domain suffix, returning true on the first suffix whose search does not
        /// throw and false after all of them fail.
        /// </summary>
        public bool CheckIfUserExistWithoutSuffix(string domain, string ADlogin, string ADpassword)
        {
            string ldapConnString = null;
            foreach (string domainSuffix in Convert.ToString(ApplicationSettingsInfo.GetInfo(ApplicationSetting.RemoveDomainSuffix).Value).Split(','))
            {
                ldapConnString = "LDAP://" + domain + "." + domainSuffix;
                try
                {
                    using (DirectoryEntry ent = new DirectoryEntry(ldapConnString, ADlogin, ADpassword))
                    {
                        DirectorySearcher srch = new DirectorySearcher(ent);
                        srch.Filter = "(objectclass=user)";
                        SearchResult result = srch.FindOne();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Splits the LdapUsername setting "DOMAIN\account" into its parts; without a backslash all
        /// three outputs stay empty.
        /// </summary>
        public static void GetLdapDomainUsernamePassword(out string domain, out string username, out string password)
        {
            domain = username = password = string.Empty;
            string[] ldapCredentials = Convert.ToString(ApplicationSettingsInfo.GetInfo(ApplicationSetting.LdapUsername).Value).Split('\\');
            if (ldapCredentials.Length > 1)
            {
                domain = ldapCredentials[0];
                username = ldapCredentials[1];
                // Decodes the stored password with the configured default provider, which must be
                // this type for the cast to work; under Hashed format UnEncodePassword throws.
                var _provider = (ZENNOTIAMembershipProvider)Membership.Provider;
                password = Convert.ToString(_provider.UnEncodePassword(ApplicationSettingsInfo.GetInfo(ApplicationSetting.LdapPassword).Value));
            }
        }

        /// <summary>
        /// Looks up a directory account with the service credentials and returns its given name,
        /// surname, mail and title.
        /// </summary>
        public static void GetADProfileDetails(string userName, out string firstName, out string lastName, out string email, out string title)
        {
            string domain, username, password;
            GetLdapDomainUsernamePassword(out domain, out username, out password);
            string ldapConnString = null;
            ldapConnString = "LDAP://" + domain;
            DirectoryEntry entry = null;
            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                entry = new DirectoryEntry(ldapConnString, username, password);
            else
                entry = new DirectoryEntry(ldapConnString);

            DirectorySearcher search = new DirectorySearcher(entry) { Filter = "(sAMAccountName=" + EscapeLdapFilterValue(userName) + ")" };

            SearchResult searchResult = search.FindOne();
            // Given name and surname are read without checks, so a missing account or attribute
            // throws to the caller.
            firstName = searchResult.Properties["givenName"][0].ToString();
            lastName = searchResult.Properties["sn"][0].ToString();
            if (searchResult.Properties.Contains("mail"))
            {
                email = Convert.ToString(searchResult.Properties["mail"][0]);
            }
            else
            {
                email = string.Empty;
            }
            // A missing or empty title is replaced by a resource message instead of being left
            // empty.
            if (searchResult.Properties.Contains("title") && !string.IsNullOrEmpty(Convert.ToString(searchResult.Properties["title"][0])))
            {
                title = Convert.ToString(searchResult.Properties["title"][0]);
            }
            else
            {
                title = StringResources.ADTitleNotProvidedMessage;
            }

        }

        /// <summary>
        /// This Method Will set Csla Application Context in either web http context or ATG
        /// based on isSetCslaApplicationContext
        /// </summary>
        /// <param name="result"></param>
        /// <param name="username"></param>
        /// <param name="isSetCslaApplicationContext"></param>
        /// <param name="idToken"></param>
        /// <param name="setIdTokenOnly"></param>
        public void SetCslaApplicationContext(bool result, string username, bool isSetCslaApplicationContext = true, string idToken = "", bool setIdTokenOnly = false)
        {
            // Does nothing when isSetCslaApplicationContext is false. In web context it stores the
            // ID token, the principal and the lockout or first-time state; outside web context it
            // only sets the thread principal.
            if (isSetCslaApplicationContext)
            {
                // Kept in its own try with an empty catch, so a failing token write, such as an
                // identity of another type or no session, does not stop the principal from being
                // stored.
                try
                {
                    if (HttpContext.Current != null)
                    {
                        // We are in Web context = Get/Set current session's ID token from/to the session
                        ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).OwinIDToken = idToken;
                        System.Web.HttpContext.Current.Session["id_token"] = idToken;
                    }
                }
                catch { };

                // With setIdTokenOnly true the method stops after the token.
                if (!setIdTokenOnly)
                {
                    if (HttpContext.Current != null)
                    {
                        // The principal is put in the session whether or not the login succeeded.
                        System.Web.HttpContext.Current.Session["CslaPrincipal"] = Csla.ApplicationContext.User;
                        if (!result)
                        {
                            // Failures are counted only in web context and may lock the account.
                            UpdateFailureCount(username);
                        }
                        else
                        {
                            _isFirstTimeUser = ZENNOTIAPrincipal.IsFirstTimeLogin(username);
                        }
                    }
                    else
                    {
                        // Outside a web request the principal goes to the thread instead, and no
                        // failure is counted.
                        Thread.CurrentPrincipal = Csla.ApplicationContext.User;
                    }
                }
            }
        }
        /// <summary>
        /// This function will create a dummy owin identity and attach to the Owin context
        /// This therefore forces the BaseOwinStartup to CreatePoermissionsPrincipal on other pages
        /// </summary>
        public static void DoOwinSignInForFormsAuthentication()
        {
            //Dummy owin identity needs to be created in order for BaseOwinStartup to create the correct Csla.ApplicationContext principal
            var claims = new List<Claim>();
            // The claim gives the identity content without a name claim, so the OWIN middleware
            // builds a new CSLA permissions principal.
            var claim = new Claim("dummy", "dummy value to create ClaimsIdentity for forms authentication");
            claims.Add(claim);
            // trick CslaPermissionsMiddleware by creating a new principal
            //   with a claim but without a name - this ensures it builds
            //   a new CSLA permissions principal
            var owinId = new ClaimsIdentity(claims, "Cookies");
            // Needs a current HttpContext; the identity's authentication type "Cookies" decides
            // which cookie middleware issues it.
            HttpContext.Current.GetOwinContext().Authentication.SignIn(owinId);
        }

        /// <summary>
        /// Counts a failure and locks at the threshold. Unlike UpdateFailureCount it leaves the
        /// thread's lock flag alone and reports the lock through its return value.
        /// </summary>
        public bool UpdateSpendingAuthorizationUserFailureCount(string username)
        {
            int failures = ZENNOTIAPrincipal.UpdateFailureCount(username);

            if (failures >= MaxInvalidPasswordAttempts)
            {
                //lock user out
                if (!ZENNOTIAPrincipal.LockUser(username))
                    throw new ProviderException("Unable to lock out user.");

                return true;
            }
            return false;
        }

        /// <summary>
        /// Logs out of the store, then in web context abandons the session and signs out of both
        /// forms and OWIN cookie authentication; any exception gives false.
        /// </summary>
        public bool Logout()
        {
            try
            {
                ZENNOTIAPrincipal.Logout();
                if (HttpContext.Current != null)
                {
                    // Only do the following in Web Context
                    // Abandon session
                    HttpContext.Current.Session.Abandon();

                    // Sign Out of forms authentication
                    FormsAuthentication.SignOut();

                    // Sign out of OWIN cookies
                    HttpContext.Current.GetOwinContext().Authentication.SignOut("Cookies");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        #endregion

        #region Change Password/Change Password QuestionAnswer/Reset Password
        /// <summary>
        /// Reads the thread-static flag, so the value belongs to the latest validation or failure
        /// count on the calling thread.
        /// </summary>
        public bool IsLockedOut
        {
            get
            {
                return _isLockedOut;
            }
        }

        public bool IsDisabled
        {
            get
            {
                return _isDisabled;
            }
        }

        public bool IsFirstTimeUser
        {
            get
            {
                return _isFirstTimeUser;
            }
        }

        /// <summary>
        /// Validates the new password against the policy, then asks the store to swap the encoded
        /// old password for the encoded new one.
        /// </summary>
        public override bool ChangePassword(string username,
                                            string oldPassword,
                                            string newPassword)
        {
            bool result = false;
            //*
            //* Register a handler for new password check
            //* other than that specified in config.
            //*
            Membership.ValidatingPassword -= new MembershipValidatePasswordEventHandler(OnValidatePassword);
            // Removing before adding keeps exactly one subscription, because delegates for the
            // same instance and method are equal, so repeated calls do not stack handlers.
            Membership.ValidatingPassword += new
            MembershipValidatePasswordEventHandler(OnValidatePassword);

            //*
            //* Login a user provided credentials are correct.
            //*
            ValidatePasswordEventArgs e =
             new ValidatePasswordEventArgs(username, newPassword, true);

            // Raises the validating event; OnValidatePassword sets Cancel when the password fails
            // the policy.
            OnValidatingPassword(e);

            if (e.Cancel)
            {
                result = false;
            }
            else
            {
                // The store compares the encoded old password, and its answer becomes the return
                // value.
                result = ZENNOTIAPrincipal.ChangePassword(username, EncodePassword(oldPassword), EncodePassword(newPassword));
            }

            return result;
        }

        /// <summary>
        /// Same policy check, but sets the new password without checking the old one.
        /// </summary>
        public bool ChangePassword(string username,
                                        string newPassword)
        {
            bool result = false;
            //*
            //* Register a handler for new password check
            //* other than that specified in config.
            //*
            Membership.ValidatingPassword -= new MembershipValidatePasswordEventHandler(OnValidatePassword);
            Membership.ValidatingPassword += new
            MembershipValidatePasswordEventHandler(OnValidatePassword);

            //*
            //* Login a user provided credentials are correct.
            //*
            ValidatePasswordEventArgs e =
             new ValidatePasswordEventArgs(username, newPassword, true);

            OnValidatingPassword(e);

            if (e.Cancel)
            {
                result = false;
            }
            else
            {
                result = ZENNOTIAPrincipal.ChangePassword(username, EncodePassword(newPassword));
            }

            return result;
        }

        /// <summary>
        /// The answer is encoded the same way as the password, so stored answers follow the
        /// configured format.
        /// </summary>
        public override bool ChangePasswordQuestionAndAnswer(string username,
                      string password,
                      string newPasswordQuestion,
                      string newPasswordAnswer)
        {
            return ZENNOTIAPrincipal.ChangePasswordQuestionAndAnswer(username, EncodePassword(password), newPasswordQuestion, EncodePassword(newPasswordAnswer));
        }

        /// <summary>
        /// Sets a new password, question and answer together after the policy check, without
        /// checking the current password.
        /// </summary>
        public bool ChangePasswordWithQuestionAndAnswer(string username, string newPassword, string newPasswordQuestion, string newPasswordAnswer)
        {
            bool result = false;

            //*
            //* Register a handler for new password check
            //* other than that specified in config.
            //*
            Membership.ValidatingPassword -= new MembershipValidatePasswordEventHandler(OnValidatePassword);
            Membership.ValidatingPassword += new
            MembershipValidatePasswordEventHandler(OnValidatePassword);

            //*
            //* Login a user provided credentials are correct.
            //*
            ValidatePasswordEventArgs e =
             new ValidatePasswordEventArgs(username, newPassword, true);

            OnValidatingPassword(e);

            if (e.Cancel)
            {
                result = false;
            }
            else
            {
                result = ZENNOTIAPrincipal.ChangePasswordWithQuestionAndAnswer(username, EncodePassword(newPassword), newPasswordQuestion, EncodePassword(newPasswordAnswer));
            }

            return result;
        }

        public override bool EnablePasswordReset
        {
            get { return _enablePasswordReset; }
        }

        public override bool EnablePasswordRetrieval
        {
            get { return _enablePasswordRetrieval; }
        }

        /// <summary>
        /// Throws when retrieval is off or passwords are hashed, checks the answer only when one is
        /// required, and decrypts the stored value under Encrypted.
        /// </summary>
        public override string GetPassword(string username, string answer)
        {
            if (!EnablePasswordRetrieval)
            {
                throw new ProviderException("Password Retrieval Not Enabled.");
            }

            if (PasswordFormat == MembershipPasswordFormat.Hashed)
            {
                throw new ProviderException("Cannot retrieve Hashed passwords.");
            }

            string passwordAnswer = ZENNOTIAPrincipal.GetPasswordAnswer(username);

            if (RequiresQuestionAndAnswer && !CheckPassword(answer, passwordAnswer))
            {
                throw new MembershipPasswordException("Incorrect password answer.");
            }

            string password = ZENNOTIAPrincipal.GetPassword(username);

            // Under Clear the stored value is already the plain password.
            if (PasswordFormat == MembershipPasswordFormat.Encrypted)
            {
                password = UnEncodePassword(password);
            }

            return password;
        }

        /// <summary>
        /// Encodes the given password and compares it exactly with the stored value; a mismatch
        /// counts as a failed attempt.
        /// </summary>
        public bool CheckCurrentPassword(string username, string password)
        {
            bool result = false;

            if (!EnablePasswordRetrieval)
            {
                throw new ProviderException("Password Retrieval Not Enabled.");
            }

            if (PasswordFormat == MembershipPasswordFormat.Hashed)
            {
                throw new ProviderException("Cannot retrieve Hashed passwords.");
            }
            string currentPassword = ZENNOTIAPrincipal.GetPassword(username);

            result = EncodePassword(password).Equals(currentPassword);

            if (result.Equals(false))
            {
                // This count can lock the account and set the thread's lock flag.
                UpdateFailureCount(username);
            }

            return result;
        }

        /// <summary>
        /// Compares the answer with the stored one and counts a failed answer toward lockout.
        /// </summary>
        public bool ValidatePasswordAnswer(string username, string answer)
        {
            if (!EnablePasswordRetrieval)
            {
                throw new ProviderException("Password Retrieval Not Enabled.");
            }

            if (PasswordFormat == MembershipPasswordFormat.Hashed)
            {
                throw new ProviderException("Cannot retrieve Hashed passwords.");
            }

            string passwordAnswer = ZENNOTIAPrincipal.GetPasswordAnswer(username);

            // Throws when question and answer are not required, so this method only works when
            // they are.
            if (!RequiresQuestionAndAnswer)
            {
                throw new MembershipPasswordException("Incorrect password answer.");
            }
            else if (CheckPassword(answer, passwordAnswer))
            {
                return true;
            }
            else
            {
                UpdatePasswordAnswerFailureCount(username);
                return false;
            }
        }
        #endregion

        #region Create/Delete/Get User
        /// <summary>
        /// Stores the extra flags on the instance, then calls the base-signature CreateUser, which
        /// reads them; that order is what carries the flags into the store.
        /// </summary>
        public MembershipUser CreateUser(string username, string password, string email, string passwordQuestion,
        string passwordAnswer, bool isApproved, string firstname, string lastname, string title, string phone1,
        string phone2, bool isDisabled, bool isLdapUser, int userTimeZoneID, object providerUserKey, bool isWebApiUser, bool isUsingAuthenticationProvider, out MembershipCreateStatus status)
        {
            //*
            //* Set all the additional fields that aren't covered by provider base class 
            //* but are required for data entry on the Maintain User page
            //*
            SetAdditionalCreateUserProperties(firstname, lastname, title, phone1, phone2, isDisabled,
                    isLdapUser, userTimeZoneID, isWebApiUser, isUsingAuthenticationProvider);

            return CreateUser(username, password, email, passwordQuestion, passwordAnswer, isApproved, providerUserKey, out status);
        }

        public override MembershipUser CreateUser(string username,
                                                   string password,
                                                   string email,
                                                   string passwordQuestion,
                                                   string passwordAnswer,
                                                   bool isApproved,
                                                   object providerUserKey,
                                                   out MembershipCreateStatus status)
        {

            // Stays ProviderError only if a later step throws; every return path sets a specific
            // status.
            status = MembershipCreateStatus.ProviderError;
            //*
            //* Register a handler for new password check
            //* other than that specified in config.
            //*
            if (!_isLdapUser && !_isUsingAuthenticationProvider)
            {
                Membership.ValidatingPassword -= new MembershipValidatePasswordEventHandler(OnValidatePassword);
                Membership.ValidatingPassword += new MembershipValidatePasswordEventHandler(OnValidatePassword);

                ValidatePasswordEventArgs e = new ValidatePasswordEventArgs(username, password, true);
                OnValidatingPassword(e);
                if (e.Cancel)
                {
                    status = MembershipCreateStatus.InvalidPassword;
                    return null;
                }
            }

            // An existing name gives DuplicateUserName and a null user.
            bool userExists = ZENNOTIAPrincipal.IsUserExists(username);
            ZENNOTIAMembershipUser user = null;
            if (!userExists)
            {
                // An empty password is stored as null instead of being encoded; title, disabled,
                // person ID and the flags come from the earlier setters.
                user = ZENNOTIAPrincipal.CreateUser(username, (string.IsNullOrEmpty(password) ? null : EncodePassword(password)), _title,
                    _isDisabled, _personID, _isWebApiUser, email, _isUsingAuthenticationProvider);

                //*
                //* Get the MembershipUser and return it to the caller.
                //*
                MembershipUser muser = GetMembershipUser(user);

                //*
                //* If we got this far, everything went fine.
                //*
                status = MembershipCreateStatus.Success;
                return muser;
            }
            else
            {
                status = MembershipCreateStatus.DuplicateUserName;
            }

            return null;
        }

        /// <summary>
        /// Set all the additional fields that aren't covered by CreateUser required for data entry on the Maintain User page
        /// </summary>
        /// <param name="title"></param>
        /// <param name="isDisabled"></param>
        public void SetAdditionalCreateUserProperties(string firstname, string lastname, string title, string phone1,
                    string phone2, bool isDisabled, bool isLdapUser, int userTimeZoneID, bool isWebApiUser, bool isUsingAuthenticationProvider)
        {
            // These values stay on the instance, and _isDisabled on the thread, until overwritten,
            // so a later CreateUser without a new call reuses them.
            _title = title;
            _isDisabled = isDisabled;
            _isLdapUser = isLdapUser;
            _isUsingAuthenticationProvider = isUsingAuthenticationProvider;
            _isWebApiUser = isWebApiUser;
        }

        /// <summary>
        /// Throws NotSupportedException on every call, as do the search, key lookup, email lookup
        /// and UpdateUser members below.
        /// </summary>
        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex,
                                                                  int pageSize, out int totalRecords)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex,
                                                                 int pageSize, out int totalRecords)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex,
                                                             int pageSize, out int totalRecords)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        public override int GetNumberOfUsersOnline()
        {
            return ZENNOTIAPrincipal.GetNumberOfUsersOnline();
        }

        /// <summary>
        /// Fetches the store's user and maps it to a MembershipUser.
        /// </summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            ZENNOTIAMembershipUser user = ZENNOTIAPrincipal.GetUser(username, userIsOnline);
            return GetMembershipUser(user);
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            throw new NotSupportedException("The method or operation is not implemented.");

        }

        public override bool UnlockUser(string username)
        {
            return ZENNOTIAPrincipal.UnlockUser(username);
        }

        public override string GetUserNameByEmail(string email)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }
        #endregion

        #region Properties
        /// <summary>
        /// The numeric and flag properties below return the values Initialize parsed.
        /// </summary>
        public override int MaxInvalidPasswordAttempts
        {
            get { return _maxInvalidPasswordAttempts; }
        }

        public override int MinRequiredNonAlphanumericCharacters
        {
            get { return _minRequiredNonAlphanumericCharacters; }
        }

        public override int MinRequiredPasswordLength
        {
            get { return _minRequiredPasswordLength; }
        }

        public override int PasswordAttemptWindow
        {
            get { return _passwordAttemptWindow; }
        }

        public override MembershipPasswordFormat PasswordFormat
        {
            get { return _passwordFormat; }
        }

        /// <summary>
        /// Throws when read; the password rule is applied in OnValidatePassword instead.
        /// </summary>
        public override string PasswordStrengthRegularExpression
        {
            get { throw new NotSupportedException("The method or operation is not implemented."); }
        }

        public override bool RequiresQuestionAndAnswer
        {
            get { return _requiresQuestionAndAnswer; }
        }

        public override bool RequiresUniqueEmail
        {
            get { return _requiresUniqueEmail; }
        }

        /// <summary>
        /// Checks in order: reset enabled, answer supplied if required, account not locked, answer
        /// correct. Only then does it store a new generated password.
        /// </summary>
        public override string ResetPassword(string username, string answer)
        {
            if (!EnablePasswordReset)
            {
                throw new NotSupportedException("Password reset is not enabled.");
            }

            if (answer == null && RequiresQuestionAndAnswer)
            {
                throw new ProviderException("Password answer required for password reset.");
            }

            if (ZENNOTIAPrincipal.IsLocked(username))
            {
                throw new MembershipPasswordException("The supplied user is locked out.");
            }

            string passwordAnswer = ZENNOTIAPrincipal.GetPasswordAnswer(username);

            if (RequiresQuestionAndAnswer && !CheckPassword(answer, passwordAnswer))
            {
                throw new MembershipPasswordException("Incorrect password answer.");
            }

            // With the defaults this is an 8-character password with at least one non-alphanumeric
            // character.
            string newPassword = System.Web.Security.Membership.GeneratePassword(_newPasswordLength, MinRequiredNonAlphanumericCharacters);

            ValidatePasswordEventArgs e = new ValidatePasswordEventArgs(username, newPassword, true);
            OnValidatingPassword(e);
            // The encoded form is stored and the plain password is returned, the only point where
            // the caller can learn it under Hashed.
            if (ZENNOTIAPrincipal.UpdatePassword(username, EncodePassword(newPassword)))
            {
                return newPassword;
            }
            else
            {
                throw new MembershipPasswordException("User not found, or user is locked out. Password not Reset.");
            }
        }

        public override void UpdateUser(MembershipUser user)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Both accessors throw, so the provider has no application name.
        /// </summary>
        public override string ApplicationName
        {
            get
            {
                throw new NotSupportedException("The method or operation is not implemented.");
            }
            set
            {
                throw new NotSupportedException("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// This function is used for getting member user
        /// </summary>
        /// <param name="cuser"></param>
        /// <returns></returns>
        private MembershipUser GetMembershipUser(ZENNOTIAMembershipUser cuser)
        {
            // Builds the framework user with an empty provider key, approved set to true, and the
            // last login date used for both last login and last activity.
            return new MembershipUser(Name, cuser.UserName, string.Empty, cuser.Email, cuser.PasswordQuestion,
                             cuser.Description, true, cuser.IsLockedOut, cuser.CreationDate, cuser.LastLoginDate,
                             cuser.LastLoginDate, cuser.LastPasswordChangeDate, cuser.LastLockedOutDate);
        }

        /// <summary>
        /// This function is used for checking password
        /// </summary>
        /// <param name="password"></param>
        /// <param name="dbpassword"></param>
        /// <returns></returns>
        private bool CheckPassword(string password, string dbpassword)
        {
            // Brings both sides into one form: under Encrypted it decrypts the stored value, under
            // Hashed it hashes the supplied one, and under Clear it compares them as they are.
            string pass1 = password;
            string pass2 = dbpassword;

            switch (PasswordFormat)
            {
                case MembershipPasswordFormat.Encrypted:
                    pass2 = UnEncodePassword(dbpassword);
                    break;
                case MembershipPasswordFormat.Hashed:
                    pass1 = EncodePassword(password);
                    break;
                default:
                    break;
            }

            // The comparison ignores case using the current culture.
            if (pass1.Equals(pass2, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }



        /// <summary>
        /// This function is for encrypting password
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public string EncodePassword(string password)
        {
            // Clear returns the input, Encrypted encrypts its UTF-16 bytes, Hashed computes a
            // keyed hash, and every non-Clear result is Base64 text.
            string encodedPassword = password;

            switch (PasswordFormat)
            {
                case MembershipPasswordFormat.Clear:
                    break;
                case MembershipPasswordFormat.Encrypted:
                    // UTF-16 gives two bytes per character, so "ab" becomes four bytes before the
                    // base class encrypts it with the machine key.
                    encodedPassword =
                      Convert.ToBase64String(EncryptPassword(Encoding.Unicode.GetBytes(password)));
                    break;
                case MembershipPasswordFormat.Hashed:
                    // HMAC-SHA1 keyed with the validation key gives a 20-byte digest, 28 Base64
                    // characters. The same password always yields the same text, which is what
                    // makes the equality checks work.
                    HMACSHA1 hash = new HMACSHA1();
                    hash.Key = HexToByte(_machineKey.ValidationKey);
                    encodedPassword =
                      Convert.ToBase64String(hash.ComputeHash(Encoding.Unicode.GetBytes(password)));
                    break;
                default:
                    throw new ProviderException("Unsupported password format.");
            }

            return encodedPassword;
        }

        /// <summary>
        /// This function is for Decrypting of password
        /// </summary>
        /// <param name="encodedPassword"></param>
        /// <returns></returns>
        public string UnEncodePassword(string encodedPassword)
        {
            // Reverses EncodePassword for Clear and Encrypted only.
            string password = encodedPassword;

            switch (PasswordFormat)
            {
                case MembershipPasswordFormat.Clear:
                    break;
                case MembershipPasswordFormat.Encrypted:
                    password =
                      Encoding.Unicode.GetString(DecryptPassword(Convert.FromBase64String(password)));
                    break;
                case MembershipPasswordFormat.Hashed:
                    // A hash cannot be reversed, so Hashed values always throw here.
                    throw new ProviderException("Cannot unencode a hashed password.");
                default:
                    throw new ProviderException("Unsupported password format.");
            }

            return password;
        }

        /// <summary>
        /// Converts hex string to encrypted value
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        private byte[] HexToByte(string hexString)
        {
            // Each pair of hex digits becomes one byte: "0A1B" gives {0x0A, 0x1B}. An odd trailing
            // character is dropped, and a non-hex pair makes Convert throw.
            byte[] returnBytes = new byte[hexString.Length / 2];

            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);

            return returnBytes;
        }

        /// <summary>
        /// Increments the store's count and locks the account at the threshold, setting the
        /// thread's lock flag; a refused lock throws ProviderException.
        /// </summary>
        private void UpdateFailureCount(string username)
        {
            int failures = ZENNOTIAPrincipal.UpdateFailureCount(username);

            if (failures >= MaxInvalidPasswordAttempts)
            {
                //lock user out
                if (!ZENNOTIAPrincipal.LockUser(username))
                    throw new ProviderException("Unable to lock out user.");
                _isLockedOut = true;
            }
        }

        /// <summary>
        /// Same lockout rule, applied to the store's separate count of wrong password answers.
        /// </summary>
        private void UpdatePasswordAnswerFailureCount(string username)
        {
            int failures = ZENNOTIAPrincipal.UpdatePasswordAnswerFailureCount(username);

            if (failures >= MaxInvalidPasswordAttempts)
            {
                //lock user out
                if (!ZENNOTIAPrincipal.LockUser(username))
                    throw new ProviderException("Unable to lock out user.");
                _isLockedOut = true;
            }
        }

        /// <summary>
        /// Validates the newly set password checking the _minRequiredPasswordLength and the
        /// _minRequiredNonalphanumericCharacters requirements.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void OnValidatePassword(object sender, ValidatePasswordEventArgs args)
        {
            // Uses the strong-password pattern when Function.IsStrongPasswordRequired is true and
            // the length-only pattern otherwise.
            Regex r = new Regex(StringResources.StrongPasswordRegex);
            Regex rl = new Regex(StringResources.PasswordLengthRegex);
            if (!(Function.IsStrongPasswordRequired() ? r.IsMatch(args.Password) : rl.IsMatch(args.Password)))
            {
                string strMessage = StringResources.InvalidPasswordMessage;
                // Cancel makes the change methods return false and CreateUser return
                // InvalidPassword.
                args.FailureInformation = new HttpException(strMessage);
                args.Cancel = true;
            }
        }

        /// <summary>
        /// This function is for Checking if user exists
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool IsUserExists(string username)
        {
            return ZENNOTIAPrincipal.IsUserExists(username);

        }

        /// <summary>
        /// This function is for Checking if user locked or not(disabled)
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool IsLocked(string username)
        {
            // Asks the store directly, unlike IsLockedOut, which reports the calling thread's last
            // recorded state.
            return ZENNOTIAPrincipal.IsLocked(username);


        }

        /// <summary>
        /// This function is for check if user is system user or not
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool IsSystemUser(string username)
        {
            return ZENNOTIAPrincipal.IsSystemUser(username);
        }

        /// <summary>
        /// This function is for check if user is WEB API user or not
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool IsWebApiUser(string username)
        {
            return ZENNOTIAPrincipal.IsWebApiUser(username);
        }
        #endregion

        /// <summary>
        /// Captures whether the claims identity is authenticated and the referrer host, which
        /// ValidateFasterUserByName needs; no other setting is loaded by this constructor.
        /// </summary>
        public ZENNOTIAMembershipProvider(ClaimsPrincipal currentClaimPrincipal, string referrerUrlHost)
        {
            bool isAuth0MFA = Function.IsAuth0Enabled;
            Function.Debug(StringResources.ZENNOTIAMembershipProvidercurrentClaimPrincipalMessage + currentClaimPrincipal.Identity.Name, isAuth0MFA);
            _isAuthenticated = currentClaimPrincipal.Identity.IsAuthenticated;
            _referrerUrlHost = referrerUrlHost;
        }

        readonly string _referrerUrlHost;
        readonly bool _isAuthenticated;

        /// <summary>
        /// Person ID for the next created user, set through the PersonID property.
        /// </summary>
        int _personID;

        /// <summary>
        /// This function is for validating FasterUser by Name
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool ValidateFasterUserByName(string username)
        {
            // Accepts a user by name alone when the claims identity is authenticated and the
            // request came from the configured issuer's host.
            bool isAuth0MFA = Function.IsAuth0Enabled;
            Function.Debug(StringResources.ZENNOTIAMembershipProviderValidateFasterUserByNameMessage, isAuth0MFA);
            Function.Debug(StringResources.ZENNOTIAMembershipProviderusernameMessage + username, isAuth0MFA);
            bool result = false;
            string applicationIssuer = string.Empty;
            // The expected issuer is the ADFS issuer setting, or the authentication provider's API
            // identifier when the Auth0 flag is on.
            if (!isAuth0MFA)
            {
                applicationIssuer = ApplicationSettings.GetBySetting(ApplicationSetting.ADFSIssuerURL).Value;
                Function.Debug(StringResources.ZENNOTIAMembershipProviderADFSIssuerURLMessage + applicationIssuer.Trim().ToLower(), isAuth0MFA);
            }
            else //Check for AuthenticationProviderApiIdentifier inside the ApplicationSettings
            {
                applicationIssuer = ApplicationSettings.GetBySetting(ApplicationSetting.AuthenticationProviderApiIdentifier).Value;
                Function.Debug(StringResources.ZENNOTIAMembershipProviderAuthenticationProviderApiIdentifier + applicationIssuer.Trim().ToLower(), isAuth0MFA);
            }
            // Both sides are lowercased and the host only needs to appear somewhere in the issuer
            // text; an empty username or host, or an unauthenticated identity, gives false.
            if (!string.IsNullOrEmpty(username) && _isAuthenticated && !string.IsNullOrEmpty(_referrerUrlHost)
               && (applicationIssuer.Trim().ToLower().Contains(_referrerUrlHost.ToLower())))
            {
                result = ZENNOTIAPrincipal.GetUserByName(username);
            }
            return result;
        }
    }
}
