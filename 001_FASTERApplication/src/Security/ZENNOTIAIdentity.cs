/*
 * Builds the application's user identity through Csla data-portal fetches, where the criteria type
 * chosen by each factory decides which stored procedure fills the object. The password and
 * user-name lookups copy the first returned row through Initialize, which sets the user ID. The
 * vendor lookup fills its own fields instead. Per-user details (assignment lists, time zone,
 * flags) are then fetched lazily once through the private userInfo property, keyed by that ID.
 * Permission checks scan those lists and ask Role.CheckRolePermission whether a matching entry's
 * role grants a code. The Default* properties cache the first entry flagged as default.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;

namespace FASTER.Application.Security
{
  /// <summary>
  /// Identifies a ZENNOTIA user object.
  /// </summary>
  [Serializable()]
  public class ZENNOTIAIdentity : Csla.ReadOnlyBase<ZENNOTIAIdentity>, System.Security.Principal.IIdentity
  {
    #region Criteria

    /// <summary>
    /// Csla picks the DataPortal_Fetch overload by criteria type, so this class routes a fetch to
    /// the password login procedure.
    /// </summary>
    [Serializable()]
    private class UserPassCriteria
    {
      private readonly string _username;
      private readonly string _password;

      public string UserName
      {
        get
        {
          return _username;
        }
      }

      public string Password
      {
        get
        {
          return _password;
        }
      }

      public UserPassCriteria(string username, string password)
      {
        _username = username;
        _password = password;
      }
    }

    /// <summary>
    /// Has the same shape as UserPassCriteria but is a distinct type, so Csla dispatches it to the
    /// vendor lookup overload instead.
    /// </summary>
    [Serializable()]
    private class WebServiceUserPassCriteria
    {
      private readonly string _username;
      private readonly string _password;

      public string UserName
      {
        get
        {
          return _username;
        }
      }

      public string Password
      {
        get
        {
          return _password;
        }
      }

      public WebServiceUserPassCriteria(string username, string password)
      {
        _username = username;
        _password = password;
      }
    }

    /// <summary>
    /// Name-only criteria with no password, used by GetIdentityByName to reload an identity through
    /// the user detail procedure.
    /// </summary>
    [Serializable()]
    private class UserNameCriteria
    {
      private readonly string _usernames;

      public string UserName
      {
        get
        {
          return _usernames;
        }
      }

      public UserNameCriteria(string username)
      {
        _usernames = username;
      }
    }

    #endregion

    #region Private

    /// <summary>
    /// These defaults (empty name, user ID 0, not authenticated) are what UnauthenticatedIdentity
    /// returns, and what a failed lookup resets to.
    /// </summary>
    private string _userName = string.Empty;
    /// <summary>
    /// Only the vendor lookup overwrites these two dates; other identities keep their construction
    /// time.
    /// </summary>
    private DateTime _fromDate = DateTime.Now.ToLocalTime();
    private DateTime _toDate = DateTime.Now.ToLocalTime();

    private bool _isAuthenticated = false;
    private bool _isSystemUser = false;
    private bool _isLdapUser = false;
    /// <summary>
    /// Zero means no user is loaded, and userInfo will not fetch details while it stays zero.
    /// </summary>
    private int _userID = 0;
    private int _vendorSecurityID = 0;
    private int _timeZoneID = 0;
    private UserInfo _userInfo = null;

    /// <summary>
    /// An empty string means "not resolved yet". A user with no default entry therefore rescans the
    /// list on every read.
    /// </summary>
    private string _DefaultOrganization = string.Empty;
    private string _DefaultStoreroom = string.Empty;
    private string _DefaultMaintShop = string.Empty;
    private string _DefaultFuelSite = string.Empty;
    private string _DefaultDomain = string.Empty;
    private bool _isFuelImportConfigUnlocked = false;
    /// <summary>
    /// Null means no in-session override, so the getter falls back to the stored user value.
    /// </summary>
    private bool? _showReportBuilderInstructions;
    private bool _isStandardReportDeploymentUnlocked = false;
    private int _DefaultMaintShopID = 0;

    /// <summary>
    /// Fetches details on first use and reuses them. It returns null when the user ID is 0, so
    /// members that read through it without a null check (lists, Default*, IsLockedOut, TimeZoneID,
    /// HasLoginAfterUpgrade) need a loaded user.
    /// </summary>
    private UserInfo userInfo
    {
      get
      {
        if (_userInfo == null && _userID != 0)
        {
          Logger.Comment("User Details Fetched");
          _userInfo = UserInfo.GetUserInfo(_userID);
        }
        return _userInfo;
      }
    }

    #endregion

    public string OwinIDToken { get; set; }

    #region Properties

    public string DefaultOrganization
    {
      get
      {
        // Takes the first entry flagged IsDefault. For example, with entries A (not default), B
        // (default) and C (default), B is cached and C is never examined.
        if (String.IsNullOrEmpty(_DefaultOrganization) && userInfo.UserOrganizationList != null)
        {
          foreach (UserOrganization user in userInfo.UserOrganizationList)
          {
            if (user.IsDefault)
            {
              _DefaultOrganization = user.Organization;
              break;
            }
          }
        }
        return _DefaultOrganization;
      }
    }

    public string DefaultStoreroom
    {
      get
      {
        if (String.IsNullOrEmpty(_DefaultStoreroom) && userInfo.UserStoreroomList != null)
        {
          foreach (UserStoreroom user in userInfo.UserStoreroomList)
          {
            if (user.IsDefault)
            {
              _DefaultStoreroom = user.Storeroom;
              break;
            }
          }
        }
        return _DefaultStoreroom;
      }
    }

    public string DefaultMaintShop
    {
      get
      {
        if (String.IsNullOrEmpty(_DefaultMaintShop) && userInfo.UserMaintShopList != null)
        {
          foreach (UserMaintShop user in userInfo.UserMaintShopList)
          {
            if (user.IsDefault)
            {
              _DefaultMaintShop = user.MaintShop;
              // Fills the ID alongside the name, so a later DefaultMaintShopID read finds a
              // non-zero value and skips its own scan.
              _DefaultMaintShopID = user.MaintShopID;
              break;
            }
          }
        }
        return _DefaultMaintShop;
      }
    }

    public int DefaultMaintShopID
    {
      get
      {
        // Zero serves as "not resolved". A default shop whose ID is 0, or no default at all, is
        // rescanned on each read.
        if (_DefaultMaintShopID == 0 && userInfo.UserMaintShopList != null)
        {
          foreach (UserMaintShop user in userInfo.UserMaintShopList)
          {
            if (user.IsDefault)
            {
              _DefaultMaintShopID = user.MaintShopID;
              break;
            }
          }
        }
        return _DefaultMaintShopID;
      }
    }

    public string DefaultFuelSite
    {
      get
      {
        if (String.IsNullOrEmpty(_DefaultFuelSite) && userInfo.UserFuelSiteList != null)
        {
          foreach (UserFuelSite user in userInfo.UserFuelSiteList)
          {
            if (user.IsDefault)
            {
              _DefaultFuelSite = user.FuelSite;
              break;
            }
          }
        }
        return _DefaultFuelSite;
      }
    }

    public string DefaultDomain
    {
      get
      {
        // Caches the default domain's DomainName, which is the same text that CheckDomain and
        // CheckDomainPermission compare against.
        if (String.IsNullOrEmpty(_DefaultDomain) && userInfo.UserDomainList != null)
        {
          foreach (UserDomain user in userInfo.UserDomainList)
          {
            if (user.IsDefault)
            {
              _DefaultDomain = user.DomainName;
              break;
            }
          }
        }
        return _DefaultDomain;
      }
    }

    #region Identity

    /// <summary>
    /// Returns a value indicating whether the user is locked out.
    /// </summary>
    public bool IsLockedOut
    {
      get
      {
        return userInfo.IsLockedOut;
      }
    }

    public UserOrganizationList OrganizationList
    {
      get
      {
        return userInfo.UserOrganizationList;
      }
    }

    public UserStoreroomList StoreroomList
    {
      get
      {
        return userInfo.UserStoreroomList;
      }
    }

    public UserMaintShopList MaintShopList
    {
      get
      {
        return userInfo.UserMaintShopList;
      }
    }

    public UserFuelSiteList FuelSiteList
    {
      get
      {
        return userInfo.UserFuelSiteList;
      }
    }

    public UserDomainList DomainList
    {
      get
      {
        return userInfo.UserDomainList;
      }
    }

    /// <summary>
    /// Returns the authentication type of the identity.
    /// </summary>
    public string AuthenticationType
    {
      get
      {
        // Always reports "Csla", whichever fetch path produced the identity.
        return "Csla";
      }
    }

    /// <summary>
    /// Returns a value indicating whether this identity has been authenticated.
    /// </summary>
    /// <value><c>True</c> if the user (identity) has been authenticated.</value>
    public bool IsAuthenticated
    {
      // Set only after a successful row read in Initialize or the vendor lookup.
      get { return _isAuthenticated; }
    }

    /// <summary>
    /// Returns a value indicating if the user is a member
    /// of the system group which gives administrator
    /// privileges to the application.
    /// </summary>
    public bool IsSystemUser
    {
      get
      {
        // Recomputed on every read and written back to the field. A user ID of 0 gives false
        // instead of throwing.
        if (userInfo == null)
        {
          _isSystemUser = false;
        }
        else
        {
          _isSystemUser = userInfo.IsSystemUser;
        }

        return _isSystemUser;
      }
    }

    /// <summary>
    /// Returns the user name of the identity.
    /// </summary>
    public string Name
    {
      get { return _userName; }
    }

    /// <summary>
    /// Returns the user ID of the identity.
    /// </summary>
    public int UserId
    {
      get { return _userID; }
    }

    /// <summary>
    /// Returns a value indicating if the user is a member
    /// of the ldap group.
    /// </summary>
    public bool IsLdapUser
    {
      get
      {
        // Follows the same pattern as IsSystemUser, copying IsActiveDirectoryPerson from the
        // loaded details.
        if (userInfo == null)
        {
          _isLdapUser = false;
        }
        else
        {
          _isLdapUser = userInfo.IsActiveDirectoryPerson;
        }

        return _isLdapUser;
      }
    }

    public bool IsWebApiUser
    {
      get
      {
        if (userInfo == null)
        {
          return false;
        }

        return userInfo.IsWebApiUser;
      }
    }
    public int TimeZoneID
    {
      get
      {
        // Zero means "not loaded", so a stored zone ID of 0 causes a fresh read each time.
        if ((_timeZoneID == 0)) 
        {
          _timeZoneID = userInfo.TimeZoneID;
        }
        return _timeZoneID;
      }
    }

    public bool IsFuelImportConfigUnlocked
    {
      get
      {
        return _isFuelImportConfigUnlocked;
      }
      // An in-memory flag only; setting it changes nothing outside this object.
      set{
        _isFuelImportConfigUnlocked = value;
      }
    }

    /// <summary>
    /// Returns the FromDate associated with the identity.
    /// </summary>
    public DateTime From
    {
      get
      {
        return _fromDate;
      }
    }

    /// <summary>
    /// Returns the ToDate associated with the identity.
    /// </summary>
    public DateTime To
    {
      get
      {
        return _toDate;
      }
    }

    /// <summary>
    /// Returns a value indicating if the user is a member
    /// of VendorSecurity service.
    /// </summary>
    public int VendorSecurityID
    {
      // Only the vendor lookup sets this, so other identities report 0.
      get { return _vendorSecurityID; }
    }

    private TimeZoneInfo _timeZoneInfo = null;
    public TimeZoneInfo TimeZone
    {
      get
      {
        // Resolves once, following TimeZoneID, then the cached zone record, then its KeyName, then
        // FindSystemTimeZoneById. If no record is found the field stays null and the next read
        // retries. An unknown KeyName makes FindSystemTimeZoneById throw, which is logged and
        // rethrown.
        if (_timeZoneInfo == null)
        {
          IXLATOTimeZoneInfo _sTimeZone = null;
          try
          {
            _sTimeZone = CacheTimeZoneInfo(TimeZoneID);
            if (_sTimeZone != null)
            {
              _timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(_sTimeZone.KeyName);
            }
            return _timeZoneInfo;
          }
          catch (Exception ex)
          {
            Logger.Error(ex);
            throw;
          }
        }
        return _timeZoneInfo;
      }
    }

    public bool HasLoginAfterUpgrade
    {
      get
      {
        return userInfo.HasLoginAfterUpgrade;
      }
    }

    public bool ShowReportBuilderInstructions
    {
      get
      {
        // Once a value is set here, it wins over the stored user preference for the life of this
        // object.
        return _showReportBuilderInstructions == null ? userInfo.ShowReportBuilderInstructions : (bool)_showReportBuilderInstructions;
      }
      set {
        _showReportBuilderInstructions = value;
      }
    }

    public bool IsStandardReportDeploymentUnlocked
    {
      get
      {
        return _isStandardReportDeploymentUnlocked;
      }
      set
      {
        _isStandardReportDeploymentUnlocked = value;
      }
    }

    /// <summary>
    /// Initialize resets this to false when a lookup fails; otherwise it only changes through the
    /// setter.
    /// </summary>
    public bool IsADFSUser { get; set; }

    /// <summary>
    /// Filled from the login row's ConnectionStringName column in Initialize.
    /// </summary>
    public string ConnectionStringName { get; set; }

    #endregion

    #endregion

    #region Methods
    /// <summary>
    /// Swallows lookup failures and returns null, so TimeZone yields null rather than throwing for
    /// a missing or failing zone record. Data-portal errors are logged as errors, and anything else
    /// as a warning.
    /// </summary>
    private IXLATOTimeZoneInfo CacheTimeZoneInfo(int timeZoneID)
    {
      IXLATOTimeZoneInfo _sTimeZone = null;
      try
      {
        _sTimeZone = IXLATOTimeZoneInfo.GetInfoFromCache(timeZoneID);
        return _sTimeZone;
      }
      catch (Csla.DataPortalException ex)
      {
        Logger.Error(ex);
      }
      catch (Exception ex)
      {
        Logger.Warning(String.Format("CacheTimeZone(): {0}", ex.Message));
      }
      return _sTimeZone;
    }

    /// <summary>
    /// Csla uses this as the object's identity value, so identities are keyed by user name.
    /// </summary>
    protected override object GetIdValue()
    {
      return _userName;
    }

    #endregion

    #region Static
    /// <summary>
    /// Runs server-side through DataPortal.Execute. Success carries the outcome back to Logout.
    /// </summary>
    [Serializable()]
    private class LogOutCommand : Csla.CommandBase<LogOutCommand>
    {

      #region Properties

      private readonly string _UserName;

      private bool _Success;

      public bool Success
      {
        get { return _Success; }
      }

      #endregion

      #region Constructor

      public LogOutCommand(string userName)
      {
        _UserName = userName;
      }

      #endregion

      #region DataPortal Hooks

      /// <summary>
      /// Called when the command is being executed.
      /// </summary>
      protected override void DataPortal_Execute()
      {
        // Chooses the connection with null rather than the user name, unlike the password login
        // fetch.
        using (ZennotiaConnectionManager Cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
        {
          using (CommandWrapper cmd = Cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Security.User_Logout"))
          {
            cmd.Parameters.Add(Cm.CreateParameter("@p_UserName", _UserName));
            // Success is true only when the procedure reports affected rows. A user with nothing
            // to remove yields false.
            if (cmd.ExecuteNonQuery(true) > 0)
            {
              _Success = true;
            }
            else
            {
              _Success = false;
            }
          }
        }
      }

      #endregion
    }

    #region Logout

    /// <summary>
    /// Remove user's Login token. 
    /// Used when user logout from the application.
    /// </summary>
    /// <param name="name">user name to log out</param>
    /// <returns>True, if token for user was successfully removed.</returns>
    public static bool Logout(string name)
    {
      // Exceptions are logged and rethrown, so callers can tell a failure (exception) apart from
      // nothing removed (false).
      try
      {
        return Csla.DataPortal.Execute<LogOutCommand>(new LogOutCommand(name)).Success;
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
        throw;
      }
    }

    #endregion
    #endregion

    #region Internal

    #region Permissions

    /// <summary>
    /// Uses an exact, case-sensitive match on the domain name, and true as soon as any entry
    /// matches. A null domainName throws, and a null list gives false.
    /// </summary>
    internal bool CheckDomain(string domainName)
    {
      if (this.DomainList != null)
      {
        foreach (UserDomain userDomain in this.DomainList)
        {
          if (domainName.Equals(userDomain.DomainName))
          {
            return true;
          }
        }
      }
      return false;
    }

    // check module permission which don't require CodeID e.g Organization/Storeroom/FuelSite
    internal bool CheckPermission(PermissionType permissionType, string permissionCode)
    {
      // The four site-type cases grant the permission if any entry's role grants it. Every other
      // type is treated as a domain.
      bool checkPermission = false;
      switch (permissionType)
      {
        case PermissionType.Organization:
          checkPermission = CheckOrganizationPermission(permissionCode);
          break;
        case PermissionType.Storeroom:
          checkPermission = CheckStoreroomPermission(permissionCode);
          break;
        case PermissionType.MaintShop:
          checkPermission = CheckMaintShopPermission(permissionCode);
          break;
        case PermissionType.FuelSite:
          checkPermission = CheckFuelSitePermission(permissionCode);
          break;

        default:
          // The default case builds a resource key from the enum name. For example, a Dashboard
          // type reads key "DomainNameDashboard". A missing key or null ResourceManager leaves
          // domain null, which no entry matches, so the result is false.
          String domain = StringResources.ResourceManager?.GetString("DomainName" + permissionType.ToString());
          checkPermission = CheckDomainPermission(permissionCode, domain);
          break;
      }
      return checkPermission;
    }

    // check module permission which require CodeID e.g MaintShop
    internal bool CheckPermission(PermissionType permissionType, string permissionCode, int codeID)
    {
      bool checkPermission = false;
      if (permissionType == PermissionType.MaintShop)
        checkPermission = CheckMaintShopPermission(codeID, permissionCode);
      else
      {
        checkPermission = false;
        Logger.Warning(string.Format("ZENNOTIAIdentity: CheckPermission(3), case fall-through {0}", permissionType.ToString()));
      }
      return checkPermission;
    }

    //check module permission which require only requiremnts code eg organization code or maintshp code etc.
    internal bool CheckPermission(PermissionType permissionType, string permissionCode, string code)
    {
      bool checkPermission = false;
      switch (permissionType)
      {
        case PermissionType.Organization:
          checkPermission = CheckOrganizationPermission(code, permissionCode);
          break;
        case PermissionType.Storeroom:
          checkPermission = CheckStoreroomPermission(code, permissionCode);
          break;
        case PermissionType.FuelSite:
          checkPermission = CheckFuelSitePermission(code, permissionCode);
          break;

        default:
          checkPermission = false;
          Logger.Warning(string.Format("ZENNOTIAIdentity: CheckPermission(3), case fall-through {0}", permissionType.ToString()));
          break;
      }
      return checkPermission;
    }

    /// <summary>
    /// The first domain whose name matches decides. Its role result is returned even when false,
    /// and later entries with the same name are never consulted.
    /// </summary>
    private bool CheckDomainPermission(string permissionCode, string domain)
    {
      if (this.DomainList != null)
      {
        foreach (UserDomain userDomain in this.DomainList)
        {
          if (userDomain.DomainName.Equals(domain))
          {
            return Role.CheckRolePermission(userDomain.RoleID, permissionCode);
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Uses any-entry semantics. For example, with fuel sites whose roles are R1 (lacks the code)
    /// and R2 (has it), the result is true.
    /// </summary>
    private bool CheckFuelSitePermission(string permissionCode)
    {
      if (FuelSiteList != null)
      {
        foreach (UserFuelSite fuelSite in FuelSiteList)
        {
          if (Role.CheckRolePermission(fuelSite.RoleID, permissionCode))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Grants the code if any assigned maintenance shop's role has it, whichever shop that is.
    /// </summary>
    private bool CheckMaintShopPermission(string permissionCode)
    {
      if (MaintShopList != null)
      {
        foreach (UserMaintShop maintShop in MaintShopList)
        {
          if (Role.CheckRolePermission(maintShop.RoleID, permissionCode))
          {
            return true;
          }
        }
      }
      return false;
    }

    private bool CheckStoreroomPermission(string permissionCode)
    {
      if (StoreroomList != null)
      {
        foreach (UserStoreroom storeroom in StoreroomList)
        {
          if (Role.CheckRolePermission(storeroom.RoleID, permissionCode))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Grants the code if any assigned organization's role has it.
    /// </summary>
    private bool CheckOrganizationPermission(string permissionCode)
    {
      if (OrganizationList != null)
      {
        foreach (UserOrganization organization in OrganizationList)
        {
          if (Role.CheckRolePermission(organization.RoleID, permissionCode))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// The first site whose name matches exactly (case-sensitive) decides the result from its role
    /// alone.
    /// </summary>
    private bool CheckFuelSitePermission(string fuelSite, string permissionCode)
    {
      if (FuelSiteList != null)
      {
        foreach (UserFuelSite userFuelSite in FuelSiteList)
        {
          if (userFuelSite.FuelSite.Equals(fuelSite))
          {
            return Role.CheckRolePermission(userFuelSite.RoleID, permissionCode);
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Matches by shop ID, and the first matching entry's role decides.
    /// </summary>
    private bool CheckMaintShopPermission(int maintShopID, string permissionCode)
    {
      if (MaintShopList != null)
      {
        foreach (UserMaintShop maintShop in MaintShopList)
        {
          if (maintShop.MaintShopID.Equals(maintShopID))
          {
            return Role.CheckRolePermission(maintShop.RoleID, permissionCode);
          }
        }
      }
      return false;
    }

    private bool CheckStoreroomPermission(string storeroom, string permissionCode)
    {
      if (StoreroomList != null)
      {
        foreach (UserStoreroom userStoreroom in StoreroomList)
        {
          // Unlike the organization and fuel site lookups, storeroom names match
          // case-insensitively. For example, "MAIN" finds an entry named "Main".
          if (userStoreroom.Storeroom.Equals(storeroom, StringComparison.OrdinalIgnoreCase))
          {
            return Role.CheckRolePermission(userStoreroom.RoleID, permissionCode);
          }
        }
      }
      return false;
    }

    private bool CheckOrganizationPermission(string organization, string permissionCode)
    {
      if (OrganizationList != null)
      {
        foreach (UserOrganization userOrganization in OrganizationList)
        {
          // This is a case-sensitive ordinal match, so "MAIN" does not find "Main". A null
          // Organization on an entry throws.
          if (userOrganization.Organization.Equals(organization))
          {
            return Role.CheckRolePermission(userOrganization.RoleID, permissionCode);
          }
        }
      }
      return false;
    }

    #endregion

    #region Roles

    /// <summary>
    /// The user's roles are not consulted. The result is true only for the exact string "True", and
    /// a null role throws.
    /// </summary>
    internal bool IsInRole(string role)
    {
      return role.Equals("True");
    }

    #endregion
    #endregion

    #region Overrides

    /// <summary>
    /// Produces, for example, "[42]user1, True" for user ID 42 with an authenticated login.
    /// </summary>
    public override string ToString()
    {
      return String.Format("[{0}]{1}, {2}", _userID, _userName, _isAuthenticated);
    }

    #endregion

    #region Factory

    /// <summary>
    /// The field defaults make the new object unauthenticated with user ID 0.
    /// </summary>
    internal static ZENNOTIAIdentity UnauthenticatedIdentity()
    {
      return new ZENNOTIAIdentity();
    }

    /// <summary>
    /// A name with no matching row does not throw. It returns an unauthenticated identity, and only
    /// data or read errors are logged and rethrown.
    /// </summary>
    internal static ZENNOTIAIdentity GetIdentityByName(string username)
    {
      try
      {
        return Csla.DataPortal.Fetch<ZENNOTIAIdentity>(new UserNameCriteria(username));
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Bad credentials yield an unauthenticated identity rather than an exception. Callers must
    /// check IsAuthenticated.
    /// </summary>
    internal static ZENNOTIAIdentity GetIdentity(string username, string password)
    {
      try
      {
        return Csla.DataPortal.Fetch<ZENNOTIAIdentity>(new UserPassCriteria(username, password));
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
        throw;
      }
    }
    /// <summary>
    /// The resulting identity has no user ID, so the userInfo-based members need care. The system,
    /// directory and web API flags read false.
    /// </summary>
    internal static ZENNOTIAIdentity GetWebServiceUserIdentity(string username, string password)
    {
      try
      {
        return Csla.DataPortal.Fetch<ZENNOTIAIdentity>(new WebServiceUserPassCriteria(username, password));
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
        throw;
      }
    }

    private ZENNOTIAIdentity()
    {
      // Require use of factory method(s)
    }

    /// <summary>
    /// Unlike the other two lookups, this one passes the user name when choosing the connection.
    /// </summary>
    private void DataPortal_Fetch(UserPassCriteria criteria)
    {
      using (ZennotiaConnectionManager Cm = ZennotiaConnectionManager.GetMultiTennantManager(criteria.UserName)) 
      {
        using (CommandWrapper cmd = Cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Security.User_Login"))
      {
          cmd.Parameters.Add(Cm.CreateParameter("@p_UserName", criteria.UserName));
          cmd.Parameters.Add(Cm.CreateParameter("@p_Password", criteria.Password));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
        {
            Initialize(dr);
          }
        }
      }
    }

    /// <summary>
    /// Reads only the first row. No row resets the identity to unauthenticated. A read error on the
    /// row resets the same fields and then rethrows, which covers the case where the authenticated
    /// flag was already set before ConnectionStringName failed.
    /// </summary>
    private void Initialize(NullableDataReader dr)
    {
      if (dr.Read())
      {
        try
        {
          _userName = dr.GetString("Username");
          _userID = dr.GetInt32("UserID");
          _isAuthenticated = true;
          this.ConnectionStringName = dr.GetString("ConnectionStringName");
        }
        catch (Exception ex)
        {
          Logger.Error(ex);

          _userInfo = null;
          _userName = string.Empty;
          _isAuthenticated = false;
          _isSystemUser = false;
          _userID = 0;
          this.IsADFSUser = false;
          throw;
        }
      }
      else
      {
        _userInfo = null;
        _userName = string.Empty;
        _isAuthenticated = false;
        _isSystemUser = false;
        _userID = 0;
        this.IsADFSUser = false;
      }
    }

    /// <summary>
    /// Fills vendor fields only, and never sets the user ID. With no row, the identity stays
    /// unauthenticated, and a read error clears it and rethrows.
    /// </summary>
    private void DataPortal_Fetch(WebServiceUserPassCriteria criteria)
    {
      using (ZennotiaConnectionManager Cm = ZennotiaConnectionManager.GetMultiTennantManager(null)) 
      {
        using (CommandWrapper cmd = Cm.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorUserNameIsExist"))
      {
          cmd.Parameters.Add(Cm.CreateParameter("@p_VendorUserName", criteria.UserName));
          cmd.Parameters.Add(Cm.CreateParameter("@p_VendorPassword", criteria.Password));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
          {
            if (dr.Read())
            {
              try
              {
                _userName = dr.GetString("VendorUserName");
                // Copies the validity window for callers to inspect through From and To.
                _toDate = dr.GetDateTime("VendorValidTill");
                _fromDate = dr.GetDateTime("VendorValidFrom");
                _vendorSecurityID = dr.GetInt32("VendorSecurityID");

                _isAuthenticated = true;
              }
              catch (Exception ex)
              {
                Logger.Error(ex);
                _userName = string.Empty;
                _isAuthenticated = false;
                throw;
              }
            }
            else
            {
              _userName = string.Empty;
              _isAuthenticated = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Reuses Initialize, so it follows the same row and reset rules as the password login, without
    /// any password.
    /// </summary>
    private void DataPortal_Fetch(UserNameCriteria criteria)
    {
      using (ZennotiaConnectionManager Cm = ZennotiaConnectionManager.GetMultiTennantManager(null)) 
      {
        using (CommandWrapper cmd = Cm.CreateCommand(System.Data.CommandType.StoredProcedure, "Security.User_Detail"))
      {
          cmd.Parameters.Add(Cm.CreateParameter("@p_UserName", criteria.UserName));

          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
        {
            Initialize(dr);
          }
        }
      }
    }

    #endregion

    /// <summary>
    /// Overwrites every entry in all five lists with one technician role, so every later permission
    /// check resolves against that role. Unlike the Check methods, it does not test the lists for
    /// null, and the changes are made in memory only.
    /// </summary>
    public void ReplaceRole(TLTechnicianInfo technicianInfo)
    {
      foreach (UserOrganization org in OrganizationList)
      {
        org.RoleID = technicianInfo.RoleID;
        org.RoleName = technicianInfo.RoleName;
      }
      foreach (UserStoreroom store in StoreroomList)
      {
        store.RoleID = technicianInfo.RoleID;
        store.RoleName = technicianInfo.RoleName;
      }
      foreach (UserMaintShop maintshop in MaintShopList)
      {
        maintshop.RoleID = technicianInfo.RoleID;
        maintshop.RoleName = technicianInfo.RoleName;
      }
      foreach (UserFuelSite fuelsite in FuelSiteList)
      {
        fuelsite.RoleID = technicianInfo.RoleID;
        fuelsite.RoleName = technicianInfo.RoleName;
      }
      foreach (UserDomain domain in DomainList)
      {
        domain.RoleID = technicianInfo.RoleID;
        domain.RoleName = technicianInfo.RoleName;
      }
    }
  }
}
