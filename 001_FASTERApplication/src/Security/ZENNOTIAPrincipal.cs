namespace FASTER.Application.Security
{
  using System;

  using FASTER.Application.Common;
  using Csla;
  using Csla.Security;

  using System.Security.Principal;

  /// <summary>
  /// Principal whose permission checks go through ZENNOTIAIdentity, with a bypass flag and an
  /// exemption for web API users. The static methods switch Csla.ApplicationContext.User and wrap
  /// user maintenance on User.
  /// </summary>
  [Serializable()]
  public class ZENNOTIAPrincipal : CslaPrincipal
  {

    /// <summary>
    /// When true, CheckDomain and every CheckPermission overload return true before the identity is
    /// consulted. The flag stays set until it is cleared.
    /// </summary>
    private bool bypassPermissionCheck;

    #region BypassPermission - Temporarily force all calls to CheckPermission to return true; i.e. <BypassPermission>CheckPermission()</BypassPermission> 
    //Used by our Reporter tool
    public bool BypassPermissionCheck
    {
      get { return bypassPermissionCheck; }
      set { bypassPermissionCheck = value; }
    }
    #endregion

    #region CONSTRUCTORS
    /// <summary>
    /// This constructor is private.  The constructors of all user side security objects are
    /// internal, and can only be constructed using static factory methods.
    /// </summary>
    /// <param name="identity">The identity of the user.</param>
    private ZENNOTIAPrincipal(IIdentity identity)
      : base(identity)
    {
    }
    #endregion

    #region METHODS

    public ZENNOTIAIdentity GetIdentity()
    {
      // A direct cast, so it throws if Identity is not a ZENNOTIAIdentity.
      return ((ZENNOTIAIdentity)Identity);
    }

    #region Validate security

    #region Validate Domain Permission

    /// <summary>
    /// Check domain permission.
    /// </summary>
    /// <param name="domainName">The domain to check permission.</param>
    /// <returns>True if permission is granted, false otherwise.</returns>
    internal bool CheckDomain(DomainName domainName)
    {
      // The bypass flag is tested before the identity cast, so it holds for any identity type.
      if (this.bypassPermissionCheck)
      {
        return true; //Used by our Reporter tool
      }
      ZENNOTIAIdentity identity = ((ZENNOTIAIdentity)this.Identity);
      // Web API users pass every domain check. Other users are checked against the string form of
      // the domain name.
      if (identity.IsWebApiUser)
      {
        return true;
      }
      else if (identity.CheckDomain(domainName.ToString()))
      {
        return true;
      }
      else
      {
        return false;
      }
    }
    #endregion

    #region Validate Permission by Name

    /// <summary>
    /// With isCUPermissionCheck true, the identity check runs even for web API users. Without it,
    /// web API users pass every permission type except ApiAddOn, which is always checked.
    /// permission must not be null, because its ToString is called.
    /// </summary>
    internal bool CheckPermission(PermissionType permissionType, object permission, bool isCUPermissionCheck = false)
    {
      if (this.bypassPermissionCheck)
      {
        return true; //Used by our Reporter tool
      }
      ZENNOTIAIdentity identity = ((ZENNOTIAIdentity)this.Identity);
      if (!isCUPermissionCheck && (identity.IsWebApiUser && permissionType != PermissionType.ApiAddOn))
      {
        // if its a Web API user, bypass permission check because their permission depends on how the CU API code was written
        return true;
      }
      else if (identity.CheckPermission(permissionType, permission.ToString()))
      {
        return true;
      }
      else
      {
        return false;
      }
    }
    #endregion

    #region Validate Permission by ID

    /// <summary>
    /// Check permission.
    /// </summary>
    /// <param name="permissionType">Permission type - e.g. Add, Delete, Faster...etc.</param>
    /// <param name="permission">Permission - e.g. Person, Contract, Invoice...etc.</param>
    /// <returns>True if permission is granted, false otherwise.</returns>
    internal bool CheckPermission(int codeID, PermissionType permissionType, object permission)
    {
      if (this.bypassPermissionCheck)
      {
        return true; //Used by our Reporter tool
      }
      ZENNOTIAIdentity identity = ((ZENNOTIAIdentity)this.Identity);
      // Unlike the by-name overload, web API users pass here for every permission type, ApiAddOn
      // included.
      if (identity.IsWebApiUser)
      {
        return true;
      }
      else if (identity.CheckPermission(permissionType, permission.ToString(), codeID))
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    #endregion

    #region Validate Permission by Code

    /// <summary>
    /// Check permission.
    /// </summary>
    /// <param name="permissionType">Permission type - e.g. Add, Delete, Faster...etc.</param>
    /// <param name="permission">Permission - e.g. Person, Contract, Invoice...etc.</param>
    /// <returns>True if permission is granted, false otherwise.</returns>
    internal bool CheckPermission(string code, PermissionType permissionType, object permission)
    {
      if (this.bypassPermissionCheck)
      {
        return true; //Used by our Reporter tool
      }
      ZENNOTIAIdentity identity = ((ZENNOTIAIdentity)this.Identity);
      // Applies the same web API rule as the by-ID overload; the code narrows the identity check.
      if (identity.IsWebApiUser)
      {
        return true;
      }
      else if (identity.CheckPermission(permissionType, permission.ToString(), code))
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    #endregion

    #endregion

    #region Login/Logout/Change Password

    /// <summary>
    /// This method logs a user on to the web application with a username and a password.
    /// </summary>
    /// <remarks>
    /// The actual authentication will be done through the SQL database. If the user is authenticated, the
    /// ApplicationContext.User will be set to this new identity; otherwise, the ApplicationContext.User will be
    /// reset to an unauthenticated identity if it is currently set to an identity.
    /// </remarks>
    /// <param name="username">The username of the user to log on with.</param>
    /// <param name="password">The password of the user to log on with.</param>
    /// <returns>True if and only if a user is authenticated with the username and password provided.</returns>
    public static bool Login(
        string username,
        string password
        )
    {
      // Logging out first means a failed login leaves an unauthenticated principal in place, never
      // the previous user.
      Logout();

      ZENNOTIAIdentity identity = ZENNOTIAIdentity.GetIdentity(username, password);
      if (identity.IsAuthenticated)
      {
        // only change the thread's identity if the user is authenticated
        Csla.ApplicationContext.User = new ZENNOTIAPrincipal(identity);
      }
      return identity.IsAuthenticated;
    }

    /// <summary>
    /// This method logs the user on to the web application with a username only.
    /// </summary>
    /// <remarks>
    /// If the user is authenticate, the user identity will the set to the ApplicationContext.User;
    /// otherwise,  the ApplicationContext.User will be reset to an unauthenticated identity if it is currently
    /// set to an identity.
    /// </remarks>
    /// <param name="username">The username of the user to log on with.</param>
    /// <returns>True if and only the user is authenticated by the username.</returns>
    public static bool GetUserByName(string username)
    {
      // Same sequence as Login, but with no password; the identity is looked up by name alone.
      Logout();
      // attempt a login, and set the principal of the thread
      // based on the identity generated
      ZENNOTIAIdentity identity = ZENNOTIAIdentity.GetIdentityByName(username);
      if (identity.IsAuthenticated)
      {
        Csla.ApplicationContext.User = new ZENNOTIAPrincipal(identity); ;
      }
      return (identity.IsAuthenticated);
    }

    /// <summary>
    /// This method returns the full name of the user.  This method is used by 
    /// ZENNOTIA WebParts.
    /// </summary>
    public static string GetIdentityName(
        string username,
        string password
        )
    {

      // Returns the identity name whether or not authentication succeeded. The principal changes
      // only on success.
      Logout();

      ZENNOTIAIdentity identity = ZENNOTIAIdentity.GetIdentity(username, password);
      if (identity.IsAuthenticated)
        Csla.ApplicationContext.User = new ZENNOTIAPrincipal(identity);

      return identity.Name;
    }

    /// <summary>
    /// This method returns the full name of a user already authenticated elsewhere
    /// (directory login), found by username alone.
    /// </summary>
    public static string GetIdentityName(string username)
    {
      // Username-only form of the overload above; the same logout and conditional principal switch
      // apply.
      Logout();

      ZENNOTIAIdentity identity = ZENNOTIAIdentity.GetIdentityByName(username);
      if (identity.IsAuthenticated)
        Csla.ApplicationContext.User = new ZENNOTIAPrincipal(identity);

      return identity.Name;
    }

    /// <summary>
    /// This method authenticates the request to the webservice.  If the username and password
    /// match, the given identity will be appended to the current authenticated use of the
    /// application.
    /// </summary>
    /// <param name="username">Username.</param>
    /// <param name="password">Password.</param>
    /// <returns>True or False.</returns>
    public static bool WebServiceLogin(string username, string password)
    {
      bool authenticated = false;
      //logs the user out first in case of a multi-user setup
      Logout();

      ZENNOTIAIdentity identity = ZENNOTIAIdentity.GetWebServiceUserIdentity(username, password);
      // authenticated starts from the credential result. It is cleared when the current time falls
      // before From or after To; times exactly at either bound count as inside the window.
      authenticated = identity.IsAuthenticated;
      if (identity.IsAuthenticated)
      {
        //if the request is outside the access time frame
        if (System.DateTime.Now.ToLocalTime() < identity.From.ToLocalTime() ||
            System.DateTime.Now.ToLocalTime() > identity.To.ToLocalTime())
        {
          authenticated = false;
          Logger.Error(ExceptionResources.VendorTimeExpired);
          // An access outside the window is logged and recorded against the vendor's security ID.
          User.AuthenticationLogInsert(identity.VendorSecurityID, null, true);
        }

        Csla.ApplicationContext.User = new ZENNOTIAPrincipal(identity);
      }

      return authenticated;
    }

    /// <summary>
    /// This method logs the current user of the application.
    /// </summary>
    public static void Logout()
    {
      try
      {
        // Any failure while logging out the current name is swallowed, so UnAuthenticate always
        // runs and the principal is always reset.
        ZENNOTIAIdentity.Logout(Csla.ApplicationContext.User.Identity.Name);
      }
      catch
      {
      }

      UnAuthenticate();
    }

    /// <summary>
    /// This method resets the ApplicationContext.User to an unauthenticated identity if it is currently
    /// set to an identity.
    /// </summary>
    public static void UnAuthenticate()
    {
      // The unauthenticated principal is set first, so the session token below lands on its
      // identity.
      Csla.ApplicationContext.User = new ZENNOTIAPrincipal(ZENNOTIAIdentity.UnauthenticatedIdentity());

      if (System.Web.HttpContext.Current != null)
      {
        ZENNOTIAIdentity userIdentity = ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity);
        // The session's id_token is copied onto the new identity and then cleared from the
        // session, so a later UnAuthenticate does not carry it again.
        userIdentity.OwinIDToken = Convert.ToString(System.Web.HttpContext.Current.Session["id_token"]);
        System.Web.HttpContext.Current.Session["id_token"] = null;

      }
    }

    /// <summary>
    /// This method has no effect; security is built into the User.
    /// </summary>
    public static void ClearRoleCache()
    {
    }

    /// <summary>
    /// This method changes the password for a user.
    /// </summary>
    /// <param name="username">The username of the user that needs to have the password changed.</param>
    /// <param name="oldPassword">The old password of the user.</param>
    /// <param name="newPassword">The new password of the user.</param>
    /// <returns><b>True</b> if password has been changed; <b>False</b> otherwise.</returns>
    public static bool ChangePassword(string username, string oldPassword, string newPassword)
    {
      // The new password is written only when the old one validates; otherwise the method returns
      // false without calling UpdatePassword.
      return User.IsValidated(username, oldPassword) ? UpdatePassword(username, newPassword) : false;
    }

    /// <summary>
    /// This method changes the password for a user.  Used from MotorPool Admin System.
    /// </summary>
    /// <param name="username">The username of the user that needs to have the password changed.</param>
    /// <param name="newPassword">The new password of the user.</param>
    /// <returns><b>True</b> if password has been changed; <b>False</b> otherwise.</returns>
    public static bool ChangePassword(string username, string newPassword)
    {
      // The old password is not checked in this overload.
      return UpdatePassword(username, newPassword);
    }

    /// <summary>
    /// This method updates the password for a user.
    /// </summary>
    /// <param name="username">The username of the user that needs to have the password changed.</param>
    /// <param name="password">The new password of the user.</param>
    /// <returns><b>True</b> if password has been changed; <b>False</b> otherwise.</returns>
    public static bool UpdatePassword(string username, string password)
    {
      bool updated = false;
      try
      {
        // Any exception is logged and reported as false, the same result as a refused update.
        updated = User.PasswordUpdate(username, password);
      }
      catch (Exception ex)
      {
        Logger.Error("Error Changing Password" + ex.Message);
        Logger.Error(ex);
        return false;
      }
      return updated;
    }

    /// <summary>
    /// This method change the question and answer for a user.
    /// </summary>
    /// <param name="username">The user to change the password question and answer.</param>
    /// <param name="password">The password for the specified user.</param>
    /// <param name="newPasswordQuestion">The new password question for the specified user.</param>
    /// <param name="newPasswordAnswer">The new password answer for the specified user.</param>
    /// <returns><b>True</b> if question and answer has been changed; <b>False</b> otherwise.</returns>
    public static bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
    {
      // Both a failed validation and an exception from the update return false.
      if (User.IsValidated(username, password))
        try
        {
          return User.QuestionAnswerUpdate(username, newPasswordQuestion, newPasswordAnswer);
        }
        catch
        {
          return false;
        }
      return false;
    }

    /// <summary>
    /// This method updates a password and change the question and answer for a user.
    /// </summary>
    /// <param name="username">The user to change the password and question and answer.</param>
    /// <param name="newPassword">The new password for the specified user.</param>
    /// <param name="newPasswordQuestion">The new password question for the specified user.</param>
    /// <param name="newPasswordAnswer">The new password answer for the specified user.</param>
    /// <returns><b>True</b> if password, question and answer has been changed; <b>False</b> otherwise.</returns>
    public static bool ChangePasswordWithQuestionAndAnswer(
        string username,
        string newPassword,
        string newPasswordQuestion,
        string newPasswordAnswer
        )
    {
      try
      {
        // The question update runs even when the password update returns false. The result is true
        // only when both return true.
        bool updated = User.PasswordUpdate(username, newPassword);
        bool question = User.QuestionAnswerUpdate(username, newPasswordQuestion, newPasswordAnswer);

        return (updated & question);
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
        return false;
      }
    }

    #endregion

    #region User

    /// <summary>
    /// Insert a new user in the database.
    /// </summary>
    /// <remarks>
    /// Returns <code>ZENNOTIAMembershipUser</code>
    /// </remarks>
    /// <param name="username">The username for the new user.</param>
    /// <param name="password">The value for the password.</param>
    /// <param name="title">The value for the description.</param>
    /// <param name="email">The e-mail address for the new user.</param>
    /// <returns>The new user.</returns>
    public static ZENNOTIAMembershipUser CreateUser(
        string username,
        string password,
        string title,
        bool isDisabled,
        int personID,
        bool isWebApiUser,
        string email,
        bool isUsingAuthenticationProvider
        )
    {
      // A new user starts unlocked and offline, with report builder instructions shown.
      var aUser = User.NewUser();
      aUser.UserName = username;
      aUser.Password = password;
      aUser.IsLockedOut = false;
      aUser.IsDisabled = isDisabled;
      aUser.IsOnline = false;
      aUser.UserDesc = title;
      aUser.PersonID = personID;
      aUser.ShowReportBuilderInstructions = true;
      aUser.IsWebApiUser = isWebApiUser;
      aUser.Email = email;
      aUser.IsAuthProviderUserJustCreated = isUsingAuthenticationProvider;

      // Save returns the saved object, and that object is the one wrapped here; aUser is not used
      // after the save.
      return new ZENNOTIAMembershipUser(aUser.Save());
    }

    /// <summary>
    /// This method determines if the specified user exists in the repository.
    /// </summary>
    /// <param name="username">The specified user to check if exist</param>
    /// <returns><b>True</b> if user exists; <b>False</b> otherwise.</returns>
    public static bool IsUserExists(string username)
    {
      return User.IsExist(username);
    }

    /// <summary>
    /// Gets the number of users currently accessing the application.
    /// </summary>
    /// <remarks>
    /// Returns <code>Int32</code>
    /// </remarks>
    /// <returns>Returns a count of users.</returns>
    public static int GetNumberOfUsersOnline()
    {
      return UserInfoList.GetUserInfoList("UserName", Guid.NewGuid().ToString()).GetNumberOfUsersOnline();
    }

    /// <summary>
    /// Gets the stored password value for the specified user.
    /// </summary>
    /// <remarks>
    /// Returns <code>String</code>
    /// </remarks>
    /// <param name="username">The user to retrieve the password for.</param>
    /// <returns>The stored password value for the user.</returns>
    public static string GetPassword(string username)
    {
      return User.PasswordGet(username);
    }

    /// <summary>
    /// Gets the password answer for the specified user.
    /// </summary>
    /// <remarks>
    /// Returns <code>String</code>
    /// </remarks>
    /// <param name="username">The user to retrieve the password answer for.</param>
    /// <returns>The password answer for the user.</returns>
    public static string GetPasswordAnswer(string username)
    {
      return User.PasswordAnswerGet(username);
    }

    /// <summary>
    /// Determines if specified user is locked out.
    /// </summary>
    /// <remarks>
    /// Returns <code>Boolean</code>
    /// </remarks>
    /// <param name="username">The user to check.</param>
    /// <returns><b>True</b> if user is locked out; <b>False</b> otherwise.</returns>
    public static bool IsLocked(string username)
    {
      return User.IsLocked(username);
    }

    public static bool IsSystemUser(string username)
    {
      return User.IsSystemUser(username);
    }

    /// <summary>
    /// Determines if specified user is web api user
    /// </summary>
    /// <remarks>
    /// Returns <code>Boolean</code>
    /// </remarks>
    /// <param name="username">Name of the user.</param>
    /// <returns><b>True</b> if user is web api user; <b>False</b> otherwise.</returns>
    public static bool IsWebApiUser(string username)
    {
      return User.IsWebApiUserGet(username);
    }

    /// <summary>
    /// Locks the specified user.
    /// </summary>
    /// <remarks>
    /// Returns <code>Boolean</code>
    /// </remarks>
    /// <param name="username">The user to lock.</param>
    /// <returns><b>True</b> if user is locked; <b>False</b> otherwise.</returns>
    public static bool LockUser(string username)
    {
      return User.Lock(username);
    }

    /// <summary>
    /// Update's the failure count for an incorrect user's password.
    /// </summary>
    /// <remarks>
    /// Returns <code>Int32</code>
    /// </remarks>
    /// <returns>The number of failed attempt made by an user.</returns>
    public static int UpdateFailureCount(string username)
    {
      return User.LoginFailCountUpdate(username);
    }

    /// <summary>
    /// Update's the failure count for an incorrect user's answer.
    /// </summary>
    /// <returns>The number of failed attempt made by an user.</returns>
    public static int UpdatePasswordAnswerFailureCount(string username)
    {
      return User.PasswordAnswerFailCountUpdate(username);
    }

    /// <summary>
    /// Unlocks the specified user.
    /// </summary>
    /// <remarks>
    /// Returns <code>Boolean</code>
    /// </remarks>
    /// <param name="username">The user to unlock.</param>
    /// <returns><b>True</b> if user is unlocked; <b>False</b> otherwise.</returns>
    public static bool UnlockUser(string username)
    {
      return User.Unlock(username);
    }

    /// <summary>
    /// Determines if specified user is disabled.
    /// </summary>
    /// <remarks>
    /// Returns <code>Boolean</code>
    /// </remarks>
    /// <param name="username">The user to check.</param>
    /// <returns><b>True</b> if user is disabled; <b>False</b> otherwise.</returns>
    public static bool IsDisabled(string username)
    {
      return User.IsDisable(username);
    }

    public static bool IsFirstTimeLogin(string username)
    {
      return User.IsFirstTimeLogin(username);
    }

    /// <summary>
    /// Gets the information from the data source for the specified user.
    /// </summary>
    /// <param name="username">The user to retrieve.</param>
    /// <param name="userIsOnline">Specifies whether or not to update the LastActivityDate value.</param>
    /// <returns>The membership user for the specified username.</returns>
    public static ZENNOTIAMembershipUser GetUser(string username, bool userIsOnline)
    {
      return new ZENNOTIAMembershipUser(UserInfo.GetUserInfo(username));
    }
    #endregion

    #region CslaPrincipal Member
    /// <summary>
    /// Determines whether or not the ZENNOTIAPrincipal.Identity belongs to a particular application role.
    /// </summary>
    /// <param name="role">The application role to check permission.</param>
    public override bool IsInRole(string role)
    {
      // Role checks are delegated to the identity; an identity of any other type makes the cast
      // throw.
      return ((ZENNOTIAIdentity)Identity).IsInRole(role);
    }
    #endregion
    #endregion
  }

  /// <summary>
  /// Represents the user in the application.  This class is used by the ZENNOTIAPrincipal.
  /// </summary>
  [Serializable()]
  public class ZENNOTIAMembershipUser
  {
    /// <summary>User ID.</summary>
    private int _userID;
    /// <summary>Username.</summary>
    private string _userName;
    /// <summary>Encrypted password stored in the database.  This no longer contains the users actual password.</summary>
    private string _password;
    /// <summary>Password Question for retrieval when they forget their password</summary>
    private string _passwordQuestion;
    /// <summary>Password answer</summary>
    private string _passwordAnswer;
    /// <summary>E-mail address of the user.</summary>
    private string _email;
    /// <summary>First name of the user.</summary>
    private string _firstName;
    /// <summary>Last name of the user.</summary>
    private string _lastName;
    /// <summary>Title of the user.</summary>
    private string _description;
    /// <summary>Primary phone # of the user.</summary>
    private string _phone1;
    /// <summary>Alternate phone # of the user.</summary>
    private string _phone2;
    /// <summary>Is locked care?</summary>
    private bool _isLockedOut;
    /// <summary>Is Active care?</summary>
    private bool _isActive;

    /// <summary>Date the user was created.</summary>
    private DateTime _creationDate;
    /// <summary>Date that the user last logged in.</summary>
    private DateTime _lastLoginDate;
    /// <summary>The last time and date that the user's password was changed.</summary>
    private DateTime _lastPasswordChangeDate;
    /// <summary>Date the user was last locked out.</summary>
    private DateTime _lastLockedOutDate;

    /// <summary>Organizations that the user has security in.</summary>
    private readonly UserOrganizationList _OrganizationList;
    /// <summary>Storerooms that the user has security in.</summary>
    private readonly UserStoreroomList _StoreroomList;
    /// <summary>MaintShops that the user has security in.</summary>
    private readonly UserMaintShopList _MaintShopList;
    /// <summary>FuelSites that the user has security in.</summary>
    private readonly UserFuelSiteList _FuelSiteList;
    /// <summary>Domains that the user has security in.</summary>
    private readonly UserDomainList _DomainList;

    #region PROPERIES

    /// <summary>
    /// Gets/sets the user ID for the user.
    /// </summary>
    public int UserID
    {
      get { return this._userID; }
      set { this._userID = value; }
    }

    /// <summary>
    /// Gets/sets the username used to log in.
    /// </summary>
    public string UserName
    {
      get { return this._userName; }
      set { this._userName = value; }
    }

    /// <summary>
    /// Gets/sets the encrypted password of the user.
    /// </summary>
    public string Password
    {
      get { return this._password; }
      set { this._password = value; }
    }

    /// <summary>
    /// Gets/sets the password question for the user.
    /// </summary>
    public string PasswordQuestion
    {
      get { return this._passwordQuestion; }
      set { this._passwordQuestion = value; }
    }

    /// <summary>
    /// Gets/sets the encrypted password answer for the user.
    /// </summary>
    public string PasswordAnswer
    {
      get { return this._passwordAnswer; }
      set { this._passwordAnswer = value; }
    }

    /// <summary>
    /// Gets/sets the e-mail address of the user.
    /// </summary>
    public string Email
    {
      get { return this._email; }
      set { this._email = value; }
    }

    /// <summary>
    /// Gets/sets a value indicating whether the user is active or not.
    /// </summary>
    public bool IsActive
    {
      get { return this._isActive; }
      set { this._isActive = value; }
    }

    /// <summary>
    /// Gets/sets a value indicating whether the user is locked out or not.
    /// </summary>
    public bool IsLockedOut
    {
      get { return this._isLockedOut; }
      set { this._isLockedOut = value; }
    }

    /// <summary>
    /// Gets/sets the first name of the person.
    /// </summary>
    public string FirstName
    {
      get { return this._firstName; }
      set { this._firstName = value; }
    }

    /// <summary>
    /// Gets/sets the last name of the person.
    /// </summary>
    public string LastName
    {
      get { return this._lastName; }
      set { this._lastName = value; }
    }

    /// <summary>
    /// Gets/sets a description of the user.
    /// </summary>
    public string Description
    {
      get { return this._description; }
      set { this._description = value; }
    }

    /// <summary>
    /// Gets/sets the primary phone number of the user.
    /// </summary>
    public string Phone1
    {
      get { return this._phone1; }
      set { this._phone1 = value; }
    }

    /// <summary>
    /// Gets/sets the alternate phone number of the user.
    /// </summary>
    public string Phone2
    {
      get { return this._phone2; }
      set { this._phone2 = value; }
    }

    /// <summary>
    /// Gets/sets the creation date/time of the user.
    /// </summary>
    public DateTime CreationDate
    {
      get { return this._creationDate; }
      set { this._creationDate = value; }
    }

    /// <summary>
    /// Gets/sets the last login date/time of the user.
    /// </summary>
    public DateTime LastLoginDate
    {
      get { return this._lastLoginDate; }
      set { this._lastLoginDate = value; }
    }

    /// <summary>
    /// Gets/sets the last password change date/time of the user.
    /// </summary>
    public DateTime LastPasswordChangeDate
    {
      get { return this._lastPasswordChangeDate; }
      set { this._lastPasswordChangeDate = value; }
    }

    /// <summary>
    /// Gets/sets the last locked out date/time of the user.
    /// </summary>
    public DateTime LastLockedOutDate
    {
      get { return this._lastLockedOutDate; }
      set { this._lastLockedOutDate = value; }
    }

    /// <summary>
    /// Gets the organizations which the user should have access to.
    /// </summary>
    public UserOrganizationList OrganizationList
    {
      get { return this._OrganizationList; }
    }

    /// <summary>
    /// Gets the storerooms which the user should have access to.
    /// </summary>
    public UserStoreroomList StoreroomList
    {
      get { return this._StoreroomList; }
    }

    /// <summary>
    /// Gets the maintshops which the user should have access to.
    /// </summary>
    public UserMaintShopList MaintShopList
    {
      get { return this._MaintShopList; }
    }

    /// <summary>
    /// Gets the fuelsites which the user should have access to.
    /// </summary>
    public UserFuelSiteList FuelSiteList
    {
      get { return this._FuelSiteList; }
    }

    /// <summary>
    /// Gets the domains which the user should have access to.
    /// </summary>
    public UserDomainList DomainList
    {
      get { return this._DomainList; }
    }
    #endregion

    #region METHODS

    /// <summary>
    /// Leaves every field at its default, so the five security lists stay null; each call is
    /// logged.
    /// </summary>
    public ZENNOTIAMembershipUser()
    {
      Logger.Bug("ZENNOTIAMembershipUser() - Empty contructor called");
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public ZENNOTIAMembershipUser(
        User user
        )
    {
      _userID = user.UserID;
      _userName = user.UserName;
      _password = user.Password;
      _passwordQuestion = user.PasswordQuestion;
      _passwordAnswer = user.PasswordAnswer;
      _email = user.Email;
      _firstName = user.FirstName;
      _lastName = user.LastName;
      _description = user.UserDesc;
      _phone1 = user.PrimaryPhone;
      _phone2 = user.AlternatePhone;
      _isLockedOut = user.IsLockedOut;
      // IsActive is the inverse of the user's IsDisabled flag.
      _isActive = !user.IsDisabled;
      _creationDate = user.CreateDate;
      // A null LastLoginDate leaves the field at DateTime.MinValue.
      if (user.LastLoginDate.HasValue)
        _lastLoginDate = user.LastLoginDate.Value;
      _lastPasswordChangeDate = user.LastPasswordChangeDate;
      _lastLockedOutDate = user.LastLockOutDate;
      // The security lists are taken from the user as they are. They are readonly here and are set
      // only in the constructors.
      _OrganizationList = user.UserOrganizationList;
      _StoreroomList = user.UserStoreroomList;
      _MaintShopList = user.UserMaintShopList;
      _FuelSiteList = user.UserFuelSiteList;
      _DomainList = user.UserDomainList;
    }

    #endregion

    #region CONSTRUCTORS

    public ZENNOTIAMembershipUser(UserInfo userInfo)
    {
      _userID = userInfo.UserID;
      _userName = userInfo.UserName;
      _password = userInfo.Password;
      _passwordQuestion = userInfo.PasswordQuestion;
      _passwordAnswer = userInfo.PasswordAnswer;
      // In this constructor, email, names and phones come from PersonInfo, while the User
      // constructor reads them from the user itself. PersonInfo must therefore be loaded.
      _email = userInfo.PersonInfo.Email;
      _firstName = userInfo.PersonInfo.FirstName;
      _lastName = userInfo.PersonInfo.LastName;
      _description = userInfo.UserDesc;
      _phone1 = userInfo.PersonInfo.PrimaryPhone;
      _phone2 = userInfo.PersonInfo.AlternatePhone;
      _isLockedOut = userInfo.IsLockedOut;
      _isActive = !userInfo.IsDisabled;
      _creationDate = userInfo.CreateDate;
      // Assigned directly, without the HasValue test that the User constructor applies.
      _lastLoginDate = userInfo.LastLoginDate;
      _lastPasswordChangeDate = userInfo.LastPasswordChangeDate;
      _lastLockedOutDate = userInfo.LastLockOutDate;
      _OrganizationList = userInfo.UserOrganizationList;
      _StoreroomList = userInfo.UserStoreroomList;
      _MaintShopList = userInfo.UserMaintShopList;
      _FuelSiteList = userInfo.UserFuelSiteList;
      _DomainList = userInfo.UserDomainList;
    }
    #endregion
  }
}
