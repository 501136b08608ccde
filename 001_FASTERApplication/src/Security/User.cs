using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading.Tasks;
using System.Transactions;
using System.Web.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;

namespace FASTER.Application.Security
{
    /// <summary>
    /// Represents the <see cref="User">User</see> class.
    /// </summary>
    [Serializable]
    public class User : BusinessBase<User>
    {
        #region Properties

        /// <summary>
        /// Gets the UserID value.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, true, false)]
        public int UserID
        {
            get { return GetProperty(UserIDProperty); }
        }

        /// <summary>
        /// Gets and sets the UserName value.
        /// </summary>
        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
            // Values pass through Function.Trim before they are stored, so the duplicate-name
            // checks compare the trimmed name.
            set { SetProperty(UserNameProperty, Function.Trim(value)); }
        }

        /// <summary>
        /// Gets the OriginalUserName value.
        /// </summary>
        public string OriginalUserName
        {
            get { return GetProperty(OriginalUserNameProperty); }
        }


        /// <summary>
        /// Gets the Password value.
        /// </summary>
        public string Password
        {
            get { return GetProperty(PasswordProperty); }
            // Trimmed like the other text fields. An all-blank result is sent to the database as
            // null by SetValues.
            set { SetProperty(PasswordProperty, Function.Trim(value)); }
        }

        /// <summary>
        /// Gets and sets the IsDisabled value.
        /// </summary>
        public bool IsDisabled
        {
            get { return GetProperty(IsDisabledProperty); }
            set { SetProperty(IsDisabledProperty, value); }
        }

        /// <summary>
        /// Gets and sets the UserDesc value.
        /// </summary>
        public string UserDesc
        {
            get { return GetProperty(UserDescProperty); }
            set { SetProperty(UserDescProperty, Function.Trim(value)); }
        }

        /// <summary>
        /// Gets and sets the PasswordQuestion value.
        /// </summary>
        public string PasswordQuestion
        {
            get { return GetProperty(PasswordQuestionProperty); }
            set { SetProperty(PasswordQuestionProperty, Function.Trim(value)); }
        }

        /// <summary>
        /// Gets and sets the PasswordAnswer value.
        /// </summary>
        public string PasswordAnswer
        {
            get { return GetProperty(PasswordAnswerProperty); }
            set { SetProperty(PasswordAnswerProperty, Function.Trim(value)); }
        }

        /// <summary>
        /// Gets and sets the LastLoginDate value.
        /// </summary>
        public DateTime? LastLoginDate
        {
            // The setter stores the value through Function.ToUtc and the getter returns it through
            // Function.ToLocalTime. Fetch loads the column as it is, so the stored field holds the
            // database value unconverted.
            get { return Function.ToLocalTime(GetProperty(LastLoginDateProperty)); }
            set { SetProperty(LastLoginDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Gets and sets the LastPasswordChangeDate value.
        /// </summary>
        public DateTime LastPasswordChangeDate
        {
            // Same conversion as LastLoginDate, applied to a non-nullable date.
            get { return Function.ToLocalTime(GetProperty(LastPasswordChangeDateProperty)); }
            set { SetProperty(LastPasswordChangeDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Gets and sets the CreateDate value.
        /// </summary>
        public DateTime CreateDate
        {
            // Read-only here; the value comes from Fetch or from the insert's @p_CreateDate
            // output.
            get { return Function.ToLocalTime(GetProperty(CreateDateProperty)); }
        }

        /// <summary>
        /// Gets and sets the IsOnline value.
        /// </summary>
        public bool IsOnline
        {
            get { return GetProperty(IsOnlineProperty); }
            set { SetProperty(IsOnlineProperty, value); }
        }

        /// <summary>
        /// Gets and sets the IsLockedOut value.
        /// </summary>
        public bool IsLockedOut
        {
            get { return GetProperty(IsLockedOutProperty); }
            set { SetProperty(IsLockedOutProperty, value); }
        }

        /// <summary>
        /// Gets and sets the IsActiveDirectoryPerson value.
        /// </summary>
        public bool IsActiveDirectoryPerson
        {
            get { return GetProperty(IsActiveDirectoryPersonProperty); }
        }

        /// <summary>
        /// Gets and sets the LastLockOutDate value.
        /// </summary>
        public DateTime LastLockOutDate
        {
            // Same conversion as LastLoginDate, applied to a non-nullable date.
            get { return Function.ToLocalTime(GetProperty(LastLockOutDateProperty)); }
            set { SetProperty(LastLockOutDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Gets and sets the FailedPasswordAttemptCount value.
        /// </summary>
        public int FailedPasswordAttemptCount
        {
            get { return GetProperty(FailedPasswordAttemptCountProperty); }
            set { SetProperty(FailedPasswordAttemptCountProperty, value); }
        }

        /// <summary>
        /// Gets and sets the FailedPasswordAnwserAttemptCount value.
        /// </summary>
        public int FailedPasswordAnswerAttemptCount
        {
            get { return GetProperty(FailedPasswordAnswerAttemptCountProperty); }
            set { SetProperty(FailedPasswordAnswerAttemptCountProperty, value); }
        }

        /// <summary>
        /// Gets the TimeZone value.
        /// </summary>
        public TimeZoneInfo TimeZone
        {
            get { return GetProperty(TimeZoneProperty); }
        }

        /// <summary>
        /// Gets and sets the HasLoginAfterUpgrade value.
        /// </summary>
        public bool HasLoginAfterUpgrade
        {
            get { return GetProperty(HasLoginAfterUpgradeProperty); }
            set { SetProperty(HasLoginAfterUpgradeProperty, value); }
        }

        /// <summary>
        /// Gets and sets the ShowReportBuilderInstructions value.
        /// </summary>
        public bool ShowReportBuilderInstructions
        {
            get { return GetProperty(ShowReportBuilderInstructionsProperty); }
            set { SetProperty(ShowReportBuilderInstructionsProperty, value); }
        }

        /// <summary>
        /// Gets and sets the IsWebApiUser value.
        /// </summary>
        public bool IsWebApiUser
        {
            get { return GetProperty(IsWebApiUserProperty); }
            set { SetProperty(IsWebApiUserProperty, value); }
        }

        /// <summary>
        /// Gets the UserOrganizationList value.
        /// </summary>
        public UserOrganizationList UserOrganizationList
        {
            get
            {
                // The list is fetched by UserID only on first access. New users skip this because
                // DataPortal_Create already loaded empty lists.
                if (!FieldManager.FieldExists(UserOrganizationListProperty))
                {
                    Logger.Info("UserOrganizationListProperty Child Loaded");
                    LoadProperty(UserOrganizationListProperty, UserOrganizationList.GetUserOrganizationList(this.UserID));
                }
                return GetProperty(UserOrganizationListProperty);
            }
            private set
            {
                // LoadProperty does not mark the user dirty, so the explicit OnPropertyChanged is
                // what tells bound views the list was replaced.
                LoadProperty(UserOrganizationListProperty, value);
                OnPropertyChanged(UserOrganizationListProperty);
            }
        }

        /// <summary>
        /// Gets the UserStoreroomList value.
        /// </summary>
        public UserStoreroomList UserStoreroomList
        {
            get
            {
                if (!FieldManager.FieldExists(UserStoreroomListProperty))
                {
                    Logger.Info("UserStoreroomListProperty Child Loaded");
                    LoadProperty(UserStoreroomListProperty, UserStoreroomList.GetUserStoreroomList(this.UserID));
                }
                return GetProperty(UserStoreroomListProperty);
            }
            private set
            {
                LoadProperty(UserStoreroomListProperty, value);
                OnPropertyChanged(UserStoreroomListProperty);
            }
        }

        /// <summary>
        /// Gets the UserMaintShopList value.
        /// </summary>
        public UserMaintShopList UserMaintShopList
        {
            get
            {
                if (!FieldManager.FieldExists(UserMaintShopListProperty))
                {
                    LoadProperty(UserMaintShopListProperty, UserMaintShopList.GetUserMaintShopList(this.UserID));
                }
                return GetProperty(UserMaintShopListProperty);
            }
            private set
            {
                LoadProperty(UserMaintShopListProperty, value);
                OnPropertyChanged(UserMaintShopListProperty);
            }
        }

        /// <summary>
        /// Gets the UserFuelSiteList value.
        /// </summary>
        public UserFuelSiteList UserFuelSiteList
        {
            get
            {
                if (!FieldManager.FieldExists(UserFuelSiteListProperty))
                {
                    LoadProperty(UserFuelSiteListProperty, UserFuelSiteList.GetUserFuelSiteList(this.UserID));
                }
                return GetProperty(UserFuelSiteListProperty);
            }
            private set
            {
                LoadProperty(UserFuelSiteListProperty, value);
                OnPropertyChanged(UserFuelSiteListProperty);
            }
        }

        /// <summary>
        /// Gets the UserDomainList value.
        /// </summary>
        public UserDomainList UserDomainList
        {
            get
            {
                if (!FieldManager.FieldExists(UserDomainListProperty))
                {
                    LoadProperty(UserDomainListProperty, UserDomainList.GetUserDomainList(this.UserID));
                }
                return GetProperty(UserDomainListProperty);
            }
            private set
            {
                LoadProperty(UserDomainListProperty, value);
                OnPropertyChanged(UserDomainListProperty);
            }
        }

        /// <summary>
        /// Gets and sets the FullName value.
        /// </summary>
        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
        }

        /// <summary>
        /// Gets the TimeZoneDisplayName value.
        /// </summary>
        public string TimeZoneDisplayName
        {
            get { return GetProperty(TimeZoneDisplayNameProperty); }
        }

        /// <summary>
        /// Gets the AccountStatus value.
        /// </summary>
        public string AccountStatus
        {
            get { return GetProperty(AccountStatusProperty); }
        }

        /// <summary>
        /// Gets the OnlineStatus value.
        /// </summary>
        public string OnlineStatus
        {
            get { return GetProperty(OnlineStatusProperty); }
        }

        /// <summary>
        /// Gets Crc32 value.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Gets the ModifiedDate value.
        /// </summary>
        public DateTime ModifiedDate
        {
            // Read-only here; the value comes from Fetch or from the update's @p_ModifiedDate
            // output.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Gets the ModifiedUserID value.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Gets the CreatedUserID value.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Gets the PersonID value.
        /// </summary>
        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        /// <summary>
        /// Gets the TimeZoneID value.
        /// </summary>
        public int TimeZoneID
        {
            get { return GetProperty(TimeZoneIDProperty); }
        }

        /// <summary>
        /// Gets the FirstName value.
        /// </summary>
        public string FirstName
        {
            get { return GetProperty(FirstNameProperty); }
        }

        /// <summary>
        /// Gets the MiddleInitial value.
        /// </summary>
        public string MiddleInitial
        {
            get { return GetProperty(MiddleInitialProperty); }
        }

        /// <summary>
        /// Gets the LastName value.
        /// </summary>
        public string LastName
        {
            get { return GetProperty(LastNameProperty); }
        }

        /// <summary>
        /// Gets the PrimaryPhone value.
        /// </summary>
        public string PrimaryPhone
        {
            get { return GetProperty(PrimaryPhoneProperty); }
        }

        /// <summary>
        /// Gets the AlternatePhone value.
        /// </summary>
        public string AlternatePhone
        {
            get { return GetProperty(AlternatePhoneProperty); }
        }

        /// <summary>
        /// Gets the Email value.
        /// </summary>
        public string Email
        {
            get { return GetProperty(EmailProperty); }
            set { SetProperty(EmailProperty, Function.Trim(value)); }
        }

        /// <summary>
        /// Gets the IsAuthProviderUserJustCreated value.
        /// </summary>
        public bool IsAuthProviderUserJustCreated
        {
            get { return GetProperty(IsAuthProviderUserJustCreatedProperty); }
            set { SetProperty(IsAuthProviderUserJustCreatedProperty, value); }
        }

        /// <summary>
        /// Gets the PersonAddress value.
        /// </summary>
        public string PersonAddress
        {
            get { return GetProperty(PersonAddressProperty); }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Insert a new user to user organization list.
        /// </summary>
        /// <param name="organization">The name of organization to have new user insert into organization list.</param>
        /// <param name="roleID">The role in organization to have new user insert into organization list.</param>
        public void InsertOrganization(string organization, int roleID)
        {
            UserOrganization userOrganization = UserOrganization.NewUserOrganization();
            Role role = null;

            userOrganization.Organization = organization;
            userOrganization.RoleID = roleID;
            userOrganization.UserID = this.UserID;

            // Existence is decided by the list's Exists method before the role is looked up, so a
            // duplicate throws without touching the role cache.
            if (!this.UserOrganizationList.Exists(userOrganization))
            {
                // roleID must resolve in the role cache, since its RoleName is copied onto the new
                // association.
                role = Role.GetRoleFromCache(roleID);
                userOrganization.RoleName = role.RoleName;

                // The first association a user gets becomes the default. Later ones start as
                // non-default.
                if (this.UserOrganizationList.Count == 0)
                {
                    userOrganization.IsDefault = true;
                }

                this.UserOrganizationList.Add(userOrganization);
            }
            else
            {
                // The message ends with this user's ToString, which is FullName.
                throw new Exception(string.Format("{0} already associated with {1}", organization, this));
            }

        }

        /// <summary>
        /// Update a new user to user organization list.
        /// </summary>
        /// <param name="organization">The name of organization to have new user insert into organization list.</param>
        /// <param name="roleID">The role in organization to have new user insert into organization list.</param>
        /// <param name="makeDefault">Set the default value for the organization</param>
        public void UpdateOrganization(string organization, int roleID, bool makeDefault)
        {
            Role role = null;

            // When makeDefault is true, every non-matching entry loses its default flag, so the
            // matched entry ends up the only default. When it is false, default flags are left as
            // they are.
            foreach (UserOrganization userOrganization in this.UserOrganizationList)
            {
                // The match is an ordinal, case-sensitive comparison of the organization name.
                if (userOrganization.Organization.Equals(organization))
                {
                    role = Role.GetRoleFromCache(roleID);
                    userOrganization.RoleName = role.RoleName;
                    userOrganization.RoleID = roleID;
                    if (makeDefault)
                    {
                        userOrganization.IsDefault = true;
                    }
                }
                else if (makeDefault)
                {
                    userOrganization.IsDefault = false;
                }
            }
        }

        /// <summary>
        /// Delete a new user from user organization list.
        /// </summary>
        /// <param name="organization">The name of organization to have new user insert into organization list.</param>
        public void DeleteOrganization(string organization)
        {
            foreach (UserOrganization userOrganization in this.UserOrganizationList)
            {
                if (userOrganization.Organization.Equals(organization))
                {
                    // A default entry may be removed only when it is the last one, so a user with
                    // several organizations always keeps a default.
                    if (userOrganization.IsDefault && this.UserOrganizationList.Count > 1)
                    {
                        throw new DataPortalException("Cannot delete organization marked as default when other organizations are associated with the user", this);
                    }

                    // Removing from the list being enumerated would make the next loop step throw,
                    // so the loop breaks right after. A name with no match leaves the list
                    // unchanged.
                    this.UserOrganizationList.Remove(userOrganization);
                    break;
                }
            }
        }

        /// <summary>
        /// Fetch a user organization.
        /// </summary>
        /// <param name="organization">The name of organization to have new user insert into organization list.</param>
        /// <returns>A user organization object.</returns>
        public UserOrganization FetchOrganization(string organization)
        {
            // Reads straight from the database by UserID, bypassing UserOrganizationList, so
            // unsaved edits to the list are not reflected.
            return UserOrganization.GetUserOrganization(this.UserID, organization);
        }

        /// <summary>
        /// Insert a new user to user storeroom list.
        /// </summary>
        /// <param name="storeroom">The name of storeroom to have new user insert into storeroom list.</param>
        /// <param name="roleID">The role in storeroom to have new user insert into storeroom list.</param>
        public void InsertStoreroom(string storeroom, int roleID)
        {
            UserStoreroom userStoreroom = UserStoreroom.NewUserStoreroom();
            Role role = null;

            userStoreroom.Storeroom = storeroom;
            userStoreroom.RoleID = roleID;
            userStoreroom.UserID = this.UserID;

            // Same duplicate check as InsertOrganization, applied to storerooms.
            if (!this.UserStoreroomList.Exists(userStoreroom))
            {
                role = Role.GetRoleFromCache(roleID);
                userStoreroom.RoleName = role.RoleName;

                // The first storeroom becomes the default.
                if (this.UserStoreroomList.Count == 0)
                {
                    userStoreroom.IsDefault = true;
                }

                this.UserStoreroomList.Add(userStoreroom);
            }
            else
            {
                throw new Exception(string.Format("{0} already associated with {1}", storeroom, this));
            }
        }

        /// <summary>
        /// Update a new user to user storeroom list.
        /// </summary>
        /// <param name="storeroom">The name of storeroom to have new user insert into storeroom list.</param>
        /// <param name="roleID">The role in storeroom to have new user insert into storeroom list.</param>
        /// <param name="makeDefault">Set the default value for the storeroom</param>
        public void UpdateStoreroom(string storeroom, int roleID, bool makeDefault)
        {
            Role role = null;

            // With makeDefault, every other storeroom loses its default flag.
            foreach (UserStoreroom userStoreroom in this.UserStoreroomList)
            {
                if (userStoreroom.Storeroom.Equals(storeroom))
                {
                    role = Role.GetRoleFromCache(roleID);
                    userStoreroom.RoleName = role.RoleName;
                    userStoreroom.RoleID = roleID;
                    if (makeDefault)
                    {
                        userStoreroom.IsDefault = true;
                    }
                }
                else if (makeDefault)
                {
                    userStoreroom.IsDefault = false;
                }
            }
        }

        /// <summary>
        /// Delete a new user from user storeroom list.
        /// </summary>
        /// <param name="storeroom">The name of storeroom to have new user insert into storeroom list.</param>
        public void DeleteStoreroom(string storeroom)
        {
            foreach (UserStoreroom userStoreroom in this.UserStoreroomList)
            {
                if (userStoreroom.Storeroom.Equals(storeroom))
                {
                    // A default storeroom can be removed only when it is the last one.
                    if (userStoreroom.IsDefault && this.UserStoreroomList.Count > 1)
                    {
                        throw new DataPortalException("Cannot delete storeroom marked as default when other storerooms are associated with the user.", this);
                    }

                    // The break after Remove keeps the enumeration from continuing over the
                    // changed list.
                    this.UserStoreroomList.Remove(userStoreroom);
                    break;
                }
            }
        }

        /// <summary>
        /// Fetch a user storeroom.
        /// </summary>
        /// <param name="storeroom">The name of storeroom to have new user insert into storeroom list.</param>
        /// <returns>A user storeroom object.</returns>
        public UserStoreroom FetchStoreroom(string storeroom)
        {
            // Reads straight from the database, so unsaved list edits are not reflected.
            return UserStoreroom.GetUserStoreroom(this.UserID, storeroom);
        }

        /// <summary>
        /// Insert a new user to user maintShop list.
        /// </summary>
        /// <param name="maintShop">The name of maintShop to have new user insert into MaintShop list.</param>
        /// <param name="roleID">The role in maintShop to have new user insert into maintShop list.</param>
        public void InsertMaintShop(string maintShop, int roleID)
        {
            UserMaintShop userMaintShop = UserMaintShop.NewUserMaintShop();
            Role role = null;

            userMaintShop.MaintShop = maintShop;
            userMaintShop.RoleID = roleID;
            userMaintShop.UserID = this.UserID;

            // Same duplicate check as InsertOrganization, applied to maintenance shops.
            if (!this.UserMaintShopList.Exists(userMaintShop))
            {
                role = Role.GetRoleFromCache(roleID);
                userMaintShop.RoleName = role.RoleName;

                // The first maintenance shop becomes the default.
                if (this.UserMaintShopList.Count == 0)
                {
                    userMaintShop.IsDefault = true;
                }

                this.UserMaintShopList.Add(userMaintShop);
            }
            else
            {
                throw new Exception(string.Format("{0} already associated with {1}", maintShop, this));
            }
        }

        /// <summary>
        /// Update a new user to user MaintShop list.
        /// </summary>
        /// <param name="maintShop">The name of maintShop to have new user insert into maintShop list.</param>
        /// <param name="roleID">The role in maintShop to have new user insert into maintShop list.</param>
        /// <param name="makeDefault">Set the default value for the maintShop</param>
        public void UpdateMaintShop(string maintShop, int roleID, bool makeDefault)
        {
            Role role = null;

            // With makeDefault, every other maintenance shop loses its default flag.
            foreach (UserMaintShop userMaintShop in this.UserMaintShopList)
            {
                if (userMaintShop.MaintShop.Equals(maintShop))
                {
                    role = Role.GetRoleFromCache(roleID);
                    userMaintShop.RoleName = role.RoleName;
                    userMaintShop.RoleID = roleID;
                    if (makeDefault)
                    {
                        userMaintShop.IsDefault = true;
                    }
                }
                else if (makeDefault)
                {
                    userMaintShop.IsDefault = false;
                }
            }
        }

        /// <summary>
        /// Delete a new user from user mianshop list.
        /// </summary>
        /// <param name="maintShop">The name of maintShop to have new user insert into MaintShop list.</param>
        public void DeleteMaintShop(string maintShop)
        {
            foreach (UserMaintShop userMaintShop in this.UserMaintShopList)
            {
                if (userMaintShop.MaintShop.Equals(maintShop))
                {
                    // A default maintenance shop can be removed only when it is the last one.
                    if (userMaintShop.IsDefault && this.UserMaintShopList.Count > 1)
                    {
                        throw new DataPortalException("Cannot delete maintenance shop marked as default when other maintenance shops are associated with the user.", this);
                    }

                    // The break after Remove keeps the enumeration from continuing over the
                    // changed list.
                    this.UserMaintShopList.Remove(userMaintShop);
                    break;
                }
            }
        }

        /// <summary>
        /// Fetch a user maintShop.
        /// </summary>
        /// <param name="maintShop">The name of maintShop to have new user insert into maintShop list.</param>
        /// <returns>A user maintShop object.</returns>
        public UserMaintShop FetchMaintShop(string maintShop)
        {
            // Reads straight from the database, so unsaved list edits are not reflected.
            return UserMaintShop.GetUserMaintShop(this.UserID, maintShop);
        }

        /// <summary>
        /// Insert a new user to user fuelSite list.
        /// </summary>
        /// <param name="vendorFuelSiteID">The name of fuelSite to have new user insert into FuelSite list.</param>
        /// <param name="roleID">The role in fuelSite to have new user insert into fuelSite list.</param>
        public void InsertFuelSite(int vendorFuelSiteID, int roleID)
        {
            UserFuelSite userFuelSite = UserFuelSite.NewUserFuelSite();
            Role role = null;

            userFuelSite.VendorFuelSiteID = vendorFuelSiteID;
            userFuelSite.RoleID = roleID;
            userFuelSite.UserID = this.UserID;

            // Fuel sites are keyed by VendorFuelSiteID rather than by name. Otherwise this follows
            // InsertOrganization.
            if (!this.UserFuelSiteList.Exists(userFuelSite))
            {
                role = Role.GetRoleFromCache(roleID);
                userFuelSite.RoleName = role.RoleName;

                // The first fuel site becomes the default.
                if (this.UserFuelSiteList.Count == 0)
                {
                    userFuelSite.IsDefault = true;
                }

                this.UserFuelSiteList.Add(userFuelSite);
            }
            else
            {
                throw new Exception(string.Format("{0} already associated with {1}", vendorFuelSiteID, this));
            }
        }

        /// <summary>
        /// Update a new user to user FuelSite list.
        /// </summary>
        /// <param name="vendorFuelSiteID">The name of fuelSite to have new user insert into fuelSite list.</param>
        /// <param name="roleID">The role in fuelSite to have new user insert into fuelSite list.</param>
        /// <param name="makeDefault">Set the default value for the fuelSite</param>
        public void UpdateFuelSite(int vendorFuelSiteID, int roleID, bool makeDefault)
        {
            Role role = null;

            foreach (UserFuelSite userFuelSite in this.UserFuelSiteList)
            {
                // Int32.Equals compares the numeric IDs by value.
                if (userFuelSite.VendorFuelSiteID.Equals(vendorFuelSiteID))
                {
                    role = Role.GetRoleFromCache(roleID);
                    userFuelSite.RoleName = role.RoleName;
                    userFuelSite.RoleID = roleID;
                    if (makeDefault)
                    {
                        userFuelSite.IsDefault = true;
                    }
                }
                else if (makeDefault)
                {
                    userFuelSite.IsDefault = false;
                }
            }
        }

        /// <summary>
        /// Delete a new user from user fuelSite list.
        /// </summary>
        /// <param name="vendorFuelSiteID">The name of fuelSite to have new user insert into FuelSite list.</param>
        public void DeleteFuelSite(int vendorFuelSiteID)
        {
            foreach (UserFuelSite userFuelSite in this.UserFuelSiteList)
            {
                if (userFuelSite.VendorFuelSiteID.Equals(vendorFuelSiteID))
                {
                    // A default fuel site can be removed only when it is the last one.
                    if (userFuelSite.IsDefault && this.UserFuelSiteList.Count > 1)
                    {
                        throw new DataPortalException("Cannot delete fuel site marked as default when other fuel sites are associated with the user.", this);
                    }

                    // The break after Remove keeps the enumeration from continuing over the
                    // changed list.
                    this.UserFuelSiteList.Remove(userFuelSite);
                    break;
                }
            }
        }

        /// <summary>
        /// Fetch a user fuelSite.
        /// </summary>
        /// <param name="vendorFuelSiteID">The name of fuelSite to have new user insert into fuelSite list.</param>
        /// <returns>A user fuelSite object.</returns>
        public UserFuelSite FetchFuelSite(int vendorFuelSiteID)
        {
            return UserFuelSite.GetUserFuelSite(this.UserID, vendorFuelSiteID);
        }

        /// <summary>
        /// Adds a domain association with the given role. Besides the role name, it copies the
        /// domain's name from Domain.GetDomain, so domainID must resolve there as well. The first
        /// domain becomes the default, and a duplicate throws.
        /// </summary>
        public void InsertDomain(int domainID, int roleID)
        {
            UserDomain userDomain = UserDomain.NewUserDomain();
            Role role = null;
            Domain domain = null;

            userDomain.DomainID = domainID;
            userDomain.RoleID = roleID;
            userDomain.UserID = this.UserID;

            if (!this.UserDomainList.Exists(userDomain))
            {
                role = Role.GetRoleFromCache(roleID);
                userDomain.RoleName = role.RoleName;

                domain = Domain.GetDomain(domainID);
                userDomain.DomainName = domain.DomainName;

                if (this.UserDomainList.Count == 0)
                {
                    userDomain.IsDefault = true;
                }

                this.UserDomainList.Add(userDomain);
            }
            else
            {
                throw new Exception(string.Format("{0} already associated with {1}", domainID, this));
            }
        }

        /// <summary>
        /// Changes the role of the domain matching domainID. With makeDefault, it becomes the only
        /// default entry. Domains are matched by ID, not by name.
        /// </summary>
        public void UpdateDomain(int domainID, int roleID, bool makeDefault)
        {
            Role role = null;

            foreach (UserDomain userDomain in this.UserDomainList)
            {
                if (userDomain.DomainID == domainID)
                {
                    role = Role.GetRoleFromCache(roleID);
                    userDomain.RoleName = role.RoleName;
                    userDomain.RoleID = roleID;
                    if (makeDefault)
                    {
                        userDomain.IsDefault = true;
                    }
                }
                else if (makeDefault)
                {
                    userDomain.IsDefault = false;
                }
            }
        }

        /// <summary>
        /// Removes the association for domainID. A default domain can be removed only when it is
        /// the last one, and an unknown ID leaves the list unchanged.
        /// </summary>
        public void DeleteDomain(int domainID)
        {
            foreach (UserDomain userDomain in this.UserDomainList)
            {
                if (userDomain.DomainID == domainID)
                {
                    if (userDomain.IsDefault && this.UserDomainList.Count > 1)
                    {
                        throw new DataPortalException(StringResources.DeleteDefaultDomain, this);
                    }

                    // The break after Remove keeps the enumeration from continuing over the
                    // changed list.
                    this.UserDomainList.Remove(userDomain);
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one domain association straight from the database by UserID and domainID.
        /// </summary>
        public UserDomain FetchDomain(int domainID)
        {
            return UserDomain.GetUserDomain(this.UserID, domainID);
        }

        /// <summary>
        /// Checks if the current user can create a new one.
        /// </summary>
        /// <returns>A value indicating whether the current user is authorized to create a new one.</returns>
        public static bool CanManageObject()
        {
            // As written this returns true, so the permission guards in the factory methods and in
            // Save never throw.
            return true;
        }

        /// <summary>
        /// Creates a new <see cref="User">User</see> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="User">User</see> object.</returns>
        /// <exception cref="System.Security.SecurityException">The user does not have permission to create a new User object.</exception>
        public static User NewUser()
        {
            if (!CanManageObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "User"));
            }

            return DataPortal.Create<User>();
        }

        /// <summary>
        /// Gets a <see cref="User">User</see> object by its userID value.
        /// </summary>
        /// <param name="userID">A system-supplied unique Identifier for the object.</param>
        /// <returns>A reference to the fetched <see cref="User">User</see> object.</returns>
        /// <exception cref="System.Security.SecurityException">The user does not have permission to retrieve a User object.</exception>
        public static User GetUser(int userID)
        {
            // it's really important to check permissions from both
            // the UI and the business classes - in the UI it is
            // to enable/disable features and in the business code to 
            // prevent hackers from bypassing the UI features (because
            // they're real easy and fast to bypass - this code cannot be
            // bypassed because it runs on the app server, not the client)
            //
            // so you should be checking permissions in both spots for all
            // permissions related code
            if (!CanManageObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "User"));
            }

            return DataPortal.Fetch<User>(userID);
        }

        /// <summary>
        /// Gets a <see cref="User">User</see> by UserName value.
        /// </summary>
        /// <param name="username">A system-supplied unique Username value for the object.</param>
        /// <returns>A reference to the fetched <see cref="User">User</see> object.</returns>
        /// <exception cref="System.Security.SecurityException">A <see cref="System.Security.SecurityException">SecurityException</see> wil be thrown if the user does not have permissions to retrieve an User object.</exception>
        public static User GetUser(string username)
        {
            if (!CanManageObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "User"));
            }

            return DataPortal.Fetch<User>(username);
        }

        /// <summary>
        /// Deletes the <see cref="User">User</see> object identified by its userID value.
        /// </summary>
        /// <param name="userID">A system-supplied unique Id for the User object.</param>
        /// <exception cref="System.Security.SecurityException">A <see cref="System.Security.SecurityException">SecurityException</see> will be thrown if the user does not have permissions to delete a User object.</exception>
        public static void DeleteUser(int userID)
        {
            if (!CanManageObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "User"));
            }

            DataPortal.Delete<User>(userID);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Prevents a default instance of the User class from being created.
        /// </summary>
        private User()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="User">User</see> class.
        /// </summary>
        /// <param name="rdr">A <see cref="Csla.Data.SafeDataReader">SafeDataReader</see> positioned at a row of data to be used for object creation.</param>
        internal User(SafeDataReader rdr)
        {
            // The instance is marked as an existing row before loading, so the copy built by
            // CheckConcurrency is never treated as new. Only its Crc32 is used.
            this.MarkOld();
            this.Fetch(rdr);
        }

        #endregion

        #region Business

        /// <summary>
        /// This hides BusinessBase.Save rather than overriding it. Calls made through a base-typed
        /// reference go straight to the base Save and skip these checks.
        /// </summary>
        public new User Save()
        {
            Logger.Bug("Can manage users: {0}", User.CanManageObject());

            if (this.IsDeleted && !User.CanManageObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "User"));
            }

            if (this.IsNew && !User.CanManageObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "User"));
            }

            if (!User.CanManageObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectManageNotAllowed, "User"));
            }

            return base.Save();
        }

        #endregion

        #region Csla Overrides

        /// <summary>
        /// Returns a <see cref="System.String">String</see> that represents the current <see cref="Security.User">User</see>.
        /// </summary>
        /// <returns>A <see cref="System.String">String</see> that represents the current <see cref="Security.User">User</see>.</returns>
        public override string ToString()
        {
            // FullName is set only by Fetch, so a user that has never been loaded has no fetched
            // name to show here.
            return ReadProperty(FullNameProperty);
        }

        /// <summary>
        /// Sets child list objects and created user Id
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // RunLocal lets this run where DataPortal.Create is called, with no trip to the data
            // portal server. The current identity must be a ZENNOTIAIdentity, or the cast throws
            // InvalidCastException.
            this.LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Empty child lists are loaded up front so the lazy getters never try to fetch
            // associations for a user that has no UserID yet.
            this.LoadProperty(UserOrganizationListProperty, UserOrganizationList.NewUserOrganizationList());
            this.LoadProperty(UserStoreroomListProperty, UserStoreroomList.NewUserStoreroomList());
            this.LoadProperty(UserMaintShopListProperty, UserMaintShopList.NewUserMaintShopList());
            this.LoadProperty(UserFuelSiteListProperty, UserFuelSiteList.NewUserFuelSiteList());
            this.LoadProperty(UserDomainListProperty, UserDomainList.NewUserDomainList());
            base.DataPortal_Create();
        }

        /// <summary>
        /// Loads a <see cref="User">User</see> object from the database based on UserID value.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Get"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", criteria));
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // A userID with no matching row throws UserGet rather than returning an
                        // empty user.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.UserGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="User">User</see> object from the database based on UserName value.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Get"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Username", criteria));
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // A user name with no matching row throws UserGet rather than returning an
                        // empty user.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.UserGet, this);
                        }
                    }
                }
            }
        }


        private void Fetch(SafeDataReader rdr)
        {
            // The ID is read first and loaded before the other fields.
            int userID = rdr.GetInt32("UserID");

            this.LoadProperty(UserIDProperty, userID);
            this.LoadProperty(UserNameProperty, rdr.GetString("Username"));
            this.LoadProperty(PasswordProperty, rdr.GetString("Password"));
            // SafeDataReader returns an empty string for a null text column, so the name and
            // contact fields are never null after a fetch.
            this.LoadProperty(MiddleInitialProperty, rdr.GetString("MiddleInitial"));
            this.LoadProperty(FirstNameProperty, rdr.GetString("FirstName"));
            this.LoadProperty(LastNameProperty, rdr.GetString("LastName"));
            this.LoadProperty(PrimaryPhoneProperty, rdr.GetString("PrimaryPhone"));
            this.LoadProperty(AlternatePhoneProperty, rdr.GetString("AlternatePhone"));
            this.LoadProperty(EmailProperty, rdr.GetString("Email"));
            this.LoadProperty(PersonAddressProperty, rdr.GetString("PersonAddress"));
            this.LoadProperty(IsDisabledProperty, rdr.GetBoolean("IsDisabled"));
            this.LoadProperty(TimeZoneIDProperty, rdr.GetInt32("TimeZoneID"));
            this.LoadProperty(UserDescProperty, rdr.GetString("UserDesc"));
            this.LoadProperty(PasswordProperty, rdr.GetString("Password"));
            this.LoadProperty(PasswordQuestionProperty, rdr.GetString("PasswordQuestion"));
            this.LoadProperty(PasswordAnswerProperty, rdr.GetString("PasswordAnswer"));
            // SafeDataReader returns DateTime.MinValue for a null date column, so after a fetch
            // LastLoginDate always has a value, even though its type allows null.
            this.LoadProperty(LastLoginDateProperty, rdr.GetDateTime("LastLoginDate"));
            this.LoadProperty(LastPasswordChangeDateProperty, rdr.GetDateTime("LastPasswordChangeDate"));
            this.LoadProperty(CreateDateProperty, rdr.GetDateTime("CreateDate"));
            this.LoadProperty(IsOnlineProperty, rdr.GetBoolean("IsOnline"));
            this.LoadProperty(IsLockedOutProperty, rdr.GetBoolean("IsLockedOut"));
            this.LoadProperty(LastLockOutDateProperty, rdr.GetDateTime("LastLockOutDate"));
            this.LoadProperty(FailedPasswordAttemptCountProperty, rdr.GetInt32("FailedPasswordAttemptCount"));
            this.LoadProperty(FailedPasswordAnswerAttemptCountProperty, rdr.GetInt32("FailedPasswordAnswerAttemptCount"));
            this.LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            this.LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            this.LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            // FindSystemTimeZoneById throws TimeZoneNotFoundException when KeyName is not a time
            // zone ID known to this machine, so an unknown key makes the whole fetch fail.
            this.LoadProperty(TimeZoneProperty, TimeZoneInfo.FindSystemTimeZoneById(rdr.GetString("KeyName")));
            // Remembers the name as loaded so CheckUpdate can skip the duplicate-name lookup when
            // the name has not been changed.
            this.LoadProperty(OriginalUserNameProperty, this.ReadProperty(UserNameProperty));
            this.LoadProperty(PersonIDProperty, rdr.GetInt32("PersonID"));

            // A null or empty middle initial leaves it out. For example, "Ann", "" and "Lee" give
            // "Ann Lee", while "Ann", "B" and "Lee" give "Ann B Lee".
            if (string.IsNullOrEmpty(this.ReadProperty(MiddleInitialProperty)))
            {
                this.LoadProperty(FullNameProperty, string.Format("{0} {1}", this.ReadProperty(FirstNameProperty), this.ReadProperty(LastNameProperty)));
            }
            else
            {
                this.LoadProperty(FullNameProperty, string.Format("{0} {1} {2}", this.ReadProperty(FirstNameProperty), this.ReadProperty(MiddleInitialProperty), this.ReadProperty(LastNameProperty)));
            }

            this.LoadProperty(TimeZoneDisplayNameProperty, rdr.GetString("DisplayName"));
            // AccountStatus and OnlineStatus are set only at load. Changing IsDisabled or IsOnline
            // afterwards does not update them until the user is fetched again.
            this.LoadProperty(AccountStatusProperty, this.ReadProperty(IsDisabledProperty) ? "*Disabled*" : "Active");
            this.LoadProperty(OnlineStatusProperty, this.ReadProperty(IsOnlineProperty) ? "*Online*" : "Offline");
            // The checksum is taken from the field manager at this point in the load, so its place
            // among the surrounding LoadProperty calls matters. Both sides of CheckConcurrency
            // come from this same Fetch method, so the two values stay comparable only while this
            // order is the same for every caller.
            this.LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
            this.LoadProperty(IsActiveDirectoryPersonProperty, rdr.GetBoolean("IsActiveDirectoryPerson"));
            this.LoadProperty(HasLoginAfterUpgradeProperty, rdr.GetBoolean("HasLoginAfterUpgrade"));
            this.LoadProperty(ShowReportBuilderInstructionsProperty, rdr.GetBoolean("ShowReportBuilderInstructions"));
            this.LoadProperty(IsWebApiUserProperty, rdr.GetBoolean("IsWebApiUser"));
            this.LoadProperty(IsAuthProviderUserJustCreatedProperty, rdr.GetBoolean("IsAuthProviderUserJustCreated"));
        }

        /// <summary>
        /// Inserts a new <see cref="User">User</see> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The duplicate-name check runs before the insert command inside the same
                // transactional data portal call. A clash throws EntityExist and nothing is
                // written.
                this.CheckInsert(ReadProperty(UserNameProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Insert"))
                {
                    this.SetValues(cmd, ctx);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", this.ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreateDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_UserID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.UserNew, this);

                    // UserID and CreateDate come back from the insert's output parameters. The
                    // direct casts throw if the procedure leaves them unset.
                    this.LoadProperty(UserIDProperty, (int)cmd.Parameters["@p_UserID"].Value);
                    this.LoadProperty(CreateDateProperty, (DateTime)cmd.Parameters["@p_CreateDate"].Value);

                    // Children are saved after the new UserID has been read back from @p_UserID.
                    this.UpdateChildren();

                    // Web API users never get an authentication provider account. The call is made
                    // only after the user row and its children have been written.
                    if (Function.IsAuth0Enabled && !IsWebApiUser)
                    {
                        CallAuthenticationProviderApi(Email, UserOperationEndPoints.CreateUser);
                    }

                    // Resets the baseline name to what was just saved, so a later rename of this
                    // instance is compared with the stored name, not the name it had when loaded.
                    this.LoadProperty(OriginalUserNameProperty, this.ReadProperty(UserNameProperty));
                    // Re-reads the saved row so the in-memory Crc32 matches what the database now
                    // holds, including values the stored procedure set itself such as CreateDate.
                    // Without this, the next save of this same instance would fail
                    // CheckConcurrency.
                    this.LoadProperty(Crc32Property, DataPortal.Fetch<User>(this.ReadProperty(UserIDProperty)).Crc32);
                }
            }
        }

        /// <summary>
        /// Update a <see cref="User">User</see> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs before CheckUpdate and before the update command, so a row changed
                // elsewhere is reported as a concurrency error rather than a duplicate name or a
                // silent overwrite.
                this.CheckConcurrency(ReadProperty(UserIDProperty));
                // Only a changed user name is checked for duplicates; see CheckUpdate.
                this.CheckUpdate(ReadProperty(UserNameProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Update"))
                {
                    this.SetValues(cmd, ctx);

                    // For an update the user ID goes in as an input. DataPortal_Insert adds the
                    // same name as an output instead.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.UserUpdate, this);

                    // ModifiedDate comes from the procedure, not from the client clock.
                    this.LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    this.UpdateChildren();

                    // Same reset as after insert, needed because a rename saved here becomes the
                    // new stored name.
                    this.LoadProperty(OriginalUserNameProperty, this.ReadProperty(UserNameProperty));
                    // Same as after insert. The stored procedure sets ModifiedDate, so the
                    // checksum taken before the update no longer matches the row. Refreshing it
                    // here lets the same instance be saved again.
                    this.LoadProperty(Crc32Property, DataPortal.Fetch<User>(this.ReadProperty(UserIDProperty)).Crc32);
                }
            }
        }

        /// <summary>
        /// Set the value of command prameter.
        /// </summary>
        /// <param name="cmd">A <see cref="CommandWrapper">CommandWrapper</see> object.</param>
        /// <param name="ctx">A <see cref="ZennotiaConnectionManager">ZennotiaConnectionManager</see> object.</param>
        private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
        {
            // ModifiedUserID is taken from the current identity on every insert and update. It
            // must be set before @p_ModifiedUserID is read below, or the previous value would be
            // sent.
            this.LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_Username", ReadProperty(UserNameProperty)));
            // An empty or all-blank-trimmed password is sent as null rather than as an empty
            // string.
            cmd.Parameters.Add(ctx.CreateParameter("@p_Password", string.IsNullOrEmpty(ReadProperty(PasswordProperty)) ? null : ReadProperty(PasswordProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDisabled", ReadProperty(IsDisabledProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UserDesc", ReadProperty(UserDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PasswordQuestion", ReadProperty(PasswordQuestionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PasswordAnswer", ReadProperty(PasswordAnswerProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LastLoginDate", ReadProperty(LastLoginDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LastPasswordChangeDate", ReadProperty(LastPasswordChangeDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsOnline", ReadProperty(IsOnlineProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsLockedOut", ReadProperty(IsLockedOutProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LastLockOutDate", ReadProperty(LastLockOutDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FailedPasswordAttemptCount", ReadProperty(FailedPasswordAttemptCountProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FailedPasswordAnswerAttemptCount", ReadProperty(FailedPasswordAnswerAttemptCountProperty)));
            // Added for both insert and update. Only DataPortal_Update reads it back, into
            // ModifiedDate.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_HasLoginAfterUpgrade", ReadProperty(HasLoginAfterUpgradeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ShowReportBuilderInstructions", ReadProperty(ShowReportBuilderInstructionsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsWebApiUser", ReadProperty(IsWebApiUserProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAuthProviderUserJustCreated", ReadProperty(IsAuthProviderUserJustCreatedProperty)));
        }

        /// <summary>
        /// Self deletes the <see cref="User">User</see> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // The instance is already loaded, so DataPortal_Delete skips its refetch and checks
            // concurrency against the checksum taken when this object was loaded.
            this.DataPortal_Delete(ReadProperty(UserIDProperty));
        }


        /// <summary>
        /// Delete a new user from database.
        /// </summary>
        /// <param name="userID">The userID to be deleted.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int userID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // An object created by DataPortal.Delete<User> through DeleteUser starts out new
                // and holds no data. Loading the row first gives CheckConcurrency a checksum to
                // compare. It also gives HandleChildren real child lists to clear. A missing row
                // throws at that fetch.
                if (this.IsNew)
                {
                    // After this fetch the instance's checksum comes from the row just read, so
                    // the concurrency check that follows only fails if the row changes between the
                    // two reads.
                    this.DataPortal_Fetch(userID);
                }

                // The concurrency check runs before any child row is touched, so a stale or
                // missing user aborts the delete with nothing removed.
                this.CheckConcurrency(userID);
                // Child association rows are cleared and saved before User_Delete runs, so the
                // user row is the last thing removed.
                this.HandleChildren();

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Delete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", userID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.UserDelete, this);
                }
            }
        }

        /// <summary>
        /// Update all of user child node to database.
        /// </summary>
        private void UpdateChildren()
        {
            // Reading each list property here triggers its lazy load for any list not yet touched.
            // Saving an existing user therefore fetches all five association lists, even if none
            // was edited.
            DataPortal.UpdateChild(this.UserStoreroomList);
            DataPortal.UpdateChild(this.UserOrganizationList);
            DataPortal.UpdateChild(this.UserMaintShopList);
            DataPortal.UpdateChild(this.UserFuelSiteList);
            DataPortal.UpdateChild(this.UserDomainList);
        }

        /// <summary>
        /// Clears all child lists of the user and saves the changes to database.
        /// </summary>
        private void HandleChildren()
        {
            // Each list getter lazily loads from the database on first access, so the rows are
            // read first and then removed. Removed items are tracked by the list as deletions,
            // which UpdateChildren then writes.
            this.UserOrganizationList.Clear();
            this.UserStoreroomList.Clear();
            this.UserMaintShopList.Clear();
            this.UserFuelSiteList.Clear();
            this.UserDomainList.Clear();
            this.UpdateChildren();
        }

        /// <summary>
        /// Check if the data validation when inserting a new user.
        /// </summary>
        /// <param name="userName">The userName to be inserted.</param>
        private void CheckInsert(string userName)
        {
            bool isExist = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Get"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", userName));
                    // The user counts as existing whenever the first column of the first row is
                    // non-null. An empty result means the name is free.
                    isExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (isExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Check if the user still exists and has not been changed since it was loaded.
        /// </summary>
        /// <param name="userID">The userID of the user to check.</param>
        private void CheckConcurrency(int userID)
        {
            User userValue = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Get"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", userID));

                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            userValue = new User(rdr);
                        }
                    }
                }
            }

            if (object.Equals(userValue, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "User"), this);
            }

            // Crc32 acts as the row version. The value read at load time is compared with one
            // freshly computed from the current row. Any difference in the checksummed fields
            // since this object was loaded stops the save with a concurrency error.
            if (this.ReadProperty(Crc32Property).Equals(userValue.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "User"), this);
            }
        }

        /// <summary>
        /// Check if the data validation when updating a new user.
        /// </summary>
        /// <param name="userName">The userName value updated.</param>
        private void CheckUpdate(string userName)
        {
            // The comparison is ordinal and case-sensitive, so a change in letter case alone
            // counts as a rename and goes through the duplicate check. A null user name throws
            // here.
            if (userName.Equals(this.ReadProperty(OriginalUserNameProperty)).Equals(true))
            {
                return;
            }

            this.CheckInsert(userName);
        }
        #endregion

        #region Internal Factory Methods
        #region IsValidated

        /// <summary>
        /// Retrieves a IsValidated by calling UserIsValidated.
        /// </summary>
        /// <param name="username">The User userName.</param>
        /// <param name="password">The User password.</param>
        /// <returns><see langword="true"/> hat the IsValidated exists.</returns>
        internal static bool IsValidated(string username, string password)
        {
            // The result is true whenever the User_IsValidated procedure returns a non-null scalar
            // for this name and password pair.
            return DataPortal.Execute<IsValidatedCommand>(new IsValidatedCommand(username, password)).IsValidated;
        }

        #endregion

        #region IsExist

        /// <summary>
        /// Retrieves a IsExist by calling IsExistCommand.
        /// </summary>
        /// <param name="userName">The User userName.</param>
        /// <returns><see langword="true"/> hat the IsExist exists.</returns>
        public static bool IsExist(string userName)
        {
            // Checks by user name only. The first- and last-name criteria are sent unset.
            return DataPortal.Execute<IsExistCommand>(new IsExistCommand(userName)).IsExist;
        }

        /// <summary>
        /// Retrieves a IsExist by calling IsExistCommand.
        /// </summary>
        /// <param name="firstName">The User user first name.</param>
        /// <param name="lastName">The User user last name.</param>
        /// <returns><see langword="true"/> hat the IsExist exists.</returns>
        public static bool IsExist(string firstName, string lastName)
        {
            // Checks by first and last name only. The user name criterion is sent unset.
            return DataPortal.Execute<IsExistCommand>(new IsExistCommand(firstName, lastName)).IsExist;
        }

        /// <summary>
        /// Retrieves IsPersonExist based on person ID.
        /// </summary>
        /// <param name="personID">The person ID.</param>
        /// <returns><see langword="true"/> hat the IsExist exists.</returns>
        public static bool IsPersonExist(int personID)
        {
            // Checks by person only. Both name criteria are sent unset and only @p_PersonID is
            // added.
            return DataPortal.Execute<IsExistCommand>(new IsExistCommand(personID)).IsExist;
        }
        #endregion

        #region IsLocked

        /// <summary>
        /// Retrieves a IsLocked by calling UserIsLocked.
        /// </summary>
        /// <param name="userName">The User userName.</param>
        /// <returns><see langword="true"/> hat the IsLocked exists.</returns>
        internal static bool IsLocked(string userName)
        {
            return DataPortal.Execute<IsLockedCommand>(new IsLockedCommand(userName)).IsLocked;
        }
        #endregion

        #region IsSystemUser

        /// <summary>
        /// Retrieves a IsSystemUser by calling SystemUserIsSystemUser.
        /// </summary>
        /// <param name="userName">The SystemUser userName.</param>
        /// <returns><see langword="true"/> hat the IsSystemUser exists.</returns>
        internal static bool IsSystemUser(string userName)
        {
            return DataPortal.Execute<IsSystemUserCommand>(new IsSystemUserCommand(userName)).IsSystemUser;
        }

        /// <summary>
        /// Reads the web API flag through UserInfo instead of a stored procedure of its own.
        /// </summary>
        internal static bool IsWebApiUserGet(string userName)
        {
            return DataPortal.Execute<IsWebApiUserGetCommand>(new IsWebApiUserGetCommand(userName)).IsWebApiUser;
        }
        #endregion

        #region IsDisable

        /// <summary>
        /// Retrieves a IsDisable by calling UserIsDisable.
        /// </summary>
        /// <param name="userName">The User userName.</param>
        /// <returns><see langword="true"/> hat the IsDisable exists.</returns>
        internal static bool IsDisable(string userName)
        {
            // An unknown user name reports true, because the command starts out disabled.
            return DataPortal.Execute<IsDisableCommand>(new IsDisableCommand(userName)).IsDisable;
        }
        #endregion

        #region IsFirstTimeLogin

        /// <summary>
        /// Retrieves the first flag based on username.
        /// </summary>
        /// <param name="userName">The username.</param>
        /// <returns>True or False.</returns>
        internal static bool IsFirstTimeLogin(string userName)
        {
            // An unknown user name reports true, because the command starts out as a first login.
            return DataPortal.Execute<IsFirstTimeLoginCommand>(new IsFirstTimeLoginCommand(userName)).IsFirstTimeLogin;
        }

        #endregion
        #region PasswordGet

        /// <summary>
        /// Retrieves a PasswordGet by calling UserPasswordGet.
        /// </summary>
        /// <param name="userName">The User userName.</param>
        /// <returns><see langword="true"/> hat the PasswordGet exists.</returns>
        internal static string PasswordGet(string userName)
        {
            // An unknown user name gives an empty string, not null.
            return DataPortal.Execute<PasswordGetCommand>(new PasswordGetCommand(userName)).PasswordGet;
        }
        #endregion

        #region PasswordUpdate

        /// <summary>
        /// Retrieves a PasswordUpdate by calling UserPasswordUpdate.
        /// </summary>
        /// <param name="username">The User userName.</param>
        /// <param name="newPassword">The User newPassword.</param>
        /// <returns><see langword="true"/> hat the PasswordUpdate exists.</returns>
        internal static bool PasswordUpdate(string username, string newPassword)
        {
            return DataPortal.Execute<PasswordUpdateCommand>(new PasswordUpdateCommand(username, newPassword)).PasswordUpdate;
        }
        #endregion

        #region QuestionAnswerUpdate

        /// <summary>
        /// Retrieves a QuestionAnswerUpdate by calling UserQuestionAnswerUpdate.
        /// </summary>
        /// <param name="username">The User userName.</param>
        /// <param name="question">The User question.</param>
        /// <param name="answer">The User answer.</param>
        /// <returns><see langword="true"/> hat the QuestionAnswerUpdate exists.</returns>
        internal static bool QuestionAnswerUpdate(string username, string question, string answer)
        {
            return DataPortal.Execute<QuestionAnswerUpdateCommand>(new QuestionAnswerUpdateCommand(username, question, answer)).QuestionAnswerUpdate;
        }
        #endregion

        #region PasswordAnswerGet

        /// <summary>
        /// Retrieves a PasswordAnswerGet by calling AdminUserPasswordAnswerGet.
        /// </summary>
        /// <param name="userName">The User userName.</param>
        /// <returns><see langword="true"/> hat the PasswordAnswerGet exists.</returns>
        internal static string PasswordAnswerGet(string userName)
        {
            return DataPortal.Execute<PasswordAnswerGetCommand>(new PasswordAnswerGetCommand(userName)).PasswordAnswerGet;
        }
        #endregion

        #region PasswordAnswerFailCountUpdate

        /// <summary>
        /// Retrieves a PasswordAnswerFailCountUpdate by calling UserPasswordAnswerFailCountUpdate.
        /// </summary>
        /// <param name="userName">The User userName.</param>
        /// <returns><see langword="true"/> hat the PasswordAnswerFailCountUpdate exists.</returns>
        internal static int PasswordAnswerFailCountUpdate(string userName)
        {
            return DataPortal.Execute<PasswordAnswerFailCountUpdateCommand>(new PasswordAnswerFailCountUpdateCommand(userName)).PasswordAnswerFailCountUpdate;
        }
        #endregion

        #region LoginFailCountUpdate

        /// <summary>
        /// Retrieves a LoginFailCountUpdate by calling UserLoginFailCountUpdate.
        /// </summary>
        /// <param name="userName">The User userName.</param>
        /// <returns><see langword="true"/> hat the LoginFailCountUpdate exists.</returns>
        internal static int LoginFailCountUpdate(string userName)
        {
            return DataPortal.Execute<LoginFailCountUpdateCommand>(new LoginFailCountUpdateCommand(userName)).LoginFailCountUpdate;
        }
        #endregion

        #region Lock

        /// <summary>
        /// Retrieves a Lock by calling UserLock.
        /// </summary>
        /// <param name="userName">The User userName.</param>
        /// <returns><see langword="true"/> hat the Lock exists.</returns>
        internal static bool Lock(string userName)
        {
            return DataPortal.Execute<LockCommand>(new LockCommand(userName)).Lock;
        }
        #endregion

        #region Unlock

        /// <summary>
        /// Retrieves a Unlock by calling UserUnlock.
        /// </summary>
        /// <param name="userName">The User userName.</param>
        /// <returns><see langword="true"/> hat the Unlock exists.</returns>
        public static bool Unlock(string userName)
        {
            return DataPortal.Execute<UnlockCommand>(new UnlockCommand(userName)).Unlock;
        }
        #endregion

        #region UserNameGet

        /// <summary>
        /// Retrieves a UserNameGet by calling UserUserNameGet.
        /// </summary>
        /// <param name="userID">The User userID.</param>
        /// <returns><see langword="true"/> hat the UserNameGet exists.</returns>
        public static string UserNameGet(int userID)
        {
            return DataPortal.Execute<UserNameGetCommand>(new UserNameGetCommand(userID)).UserNameGet;
        }
        #endregion

        #region VendorValidationGet
        /// <summary>
        /// Inserts a web service authentication log entry by calling VendorValidationGetCommand.
        /// </summary>
        /// <param name="VendorSecurityID">The VendorSecurityID.</param>
        /// <param name="WebServiceID">The WebServiceID</param>
        /// <param name="IsFailed">The IsFailed.</param>
        public static void AuthenticationLogInsert(int VendorSecurityID, int? WebServiceID, bool IsFailed)
        {
            try
            {
                DataPortal.Execute<VendorValidationGetCommand>(new VendorValidationGetCommand(VendorSecurityID, WebServiceID, IsFailed));
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception of the
                // DataPortalException.
                throw new Csla.DataPortalException(ExceptionResources.RepairCostCalculation, ex, null);
            }
        }
        #endregion

        #region AuthorizationPermissionCheck

        /// <summary>
        /// Retrieves the userID of a User user.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="permissionCode">The permission code.</param>
        /// <param name="domainName">The domain name.</param>
        /// <returns>The user ID.</returns>
        public static int AuthorizationPermissionCheck(string userName, string permissionCode, string domainName)
        {
            // Returns 0 when the procedure returns no value, so callers should treat 0 as "no
            // permission".
            return DataPortal.Execute<AuthorizationPermissionCheckCommand>(new AuthorizationPermissionCheckCommand(userName, permissionCode, domainName)).UserID;
        }
        #endregion

        #region Auth0AzureAdWebApiCall

        /// <summary>
        /// Call Authentication Provider api's to create , resend and modify auth0 user
        /// </summary>
        /// <param name="email">The email User.</param>
        /// <param name="userOperationEndPoints">Operations like AddOrInsert or ResendInvite.</param>
        public static async Task CallAuthenticationProviderApi(string email, UserOperationEndPoints userOperationEndPoints)
        {
            // The whole call runs on a thread pool thread. Exceptions are logged and rethrown, so
            // they surface only through the returned Task.
            await Task.Run(async () =>

            {
                try
                {
                    if (userOperationEndPoints == UserOperationEndPoints.CreateUser)
                    {
                        Logger.Verbose($"{StringResources.AuthenticationProviderPrefix}_{StringResources.CreateAuthenticationProviderUserStartedMessage}");
                    }

                    if (userOperationEndPoints == UserOperationEndPoints.ResendInviteMail)
                    {
                        Logger.Verbose($"{StringResources.AuthenticationProviderPrefix}_{StringResources.ResendInviteToUserStartedMessage}");
                    }

                    // Settings are read on every call, so a changed base URL or credential takes
                    // effect on the next call.
                    var authenticationProviderURL = FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(ApplicationSetting.AuthenticationProviderMiddlewareAPI).Value;

                    var authenticationProviderM2MClientIdentifier = FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(ApplicationSetting.AuthenticationProviderM2MClientIdentifier).Value;

                    var authenticationProviderM2MClientSecret = FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(ApplicationSetting.AuthenticationProviderM2MClientSecret).Value;

                    // Decrypt if client secret is encrypted.
                    if (!string.IsNullOrWhiteSpace(authenticationProviderM2MClientSecret))
                    {
                        // Membership.Provider must be a ZENNOTIAMembershipProvider, or this cast
                        // throws and the catch below logs and rethrows.
                        authenticationProviderM2MClientSecret = Convert.ToString(((FASTER.MembershipProvider.ZENNOTIAMembershipProvider)System.Web.Security.Membership.Provider).UnEncodePassword(authenticationProviderM2MClientSecret));
                    }

                    Logger.Verbose($"{StringResources.AuthenticationProviderPrefix}_{string.Format(StringResources.CreateAuthenticationProviderGetHttpClientStartedMessage, userOperationEndPoints.ToString())}");

                    var client = GetHttpClient(authenticationProviderURL, authenticationProviderM2MClientIdentifier, authenticationProviderM2MClientSecret);

                    Logger.Verbose($"{StringResources.AuthenticationProviderPrefix}_{string.Format(StringResources.CreateAuthenticationProviderGetHttpClientEndedMessage, userOperationEndPoints.ToString())}");

                    var organizationID = FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(ApplicationSetting.AuthenticationProviderOrganizationID).Value;

                    // The request body carries only the email and the configured organization ID.
                    AuthenticationProviderUserDto authenticationProviderUserDTO = new AuthenticationProviderUserDto { Email = email, OrganizationID = organizationID };

                    // The enum's description supplies the endpoint path, which is resolved against
                    // the client's BaseAddress.
                    HttpResponseMessage response = await Task.Run(() => client.PostAsJsonAsync(userOperationEndPoints.GetEnumDescription(), authenticationProviderUserDTO));

                    string statusInformation = string.Empty;

                    // A non-success status does not throw. Its body is read only so it can be
                    // logged.
                    if (response.IsSuccessStatusCode) { statusInformation = "Success"; }
                    else
                    {
                        statusInformation = "Fail: " + response.Content.ReadAsStringAsync().Result;
                    }

                    Logger.Verbose($"{StringResources.AuthenticationProviderPrefix}_{response.ToString()}");

                    Logger.Verbose($"{StringResources.AuthenticationProviderPrefix}_{statusInformation}");

                    if (userOperationEndPoints == UserOperationEndPoints.CreateUser)
                    {
                        Logger.Verbose($"{StringResources.AuthenticationProviderPrefix}_{StringResources.CreateAuthenticationProviderUserEndedMessage}");
                    }

                    if (userOperationEndPoints == UserOperationEndPoints.ResendInviteMail)
                    {
                        Logger.Verbose($"{StringResources.AuthenticationProviderPrefix}_{StringResources.ResendInviteToUserEndedMessage}");
                    }
                }

                catch (Exception ex)
                {
                    Logger.Error(ex);
                    // The bare throw keeps the original stack trace on the rethrown exception.
                    throw;
                }

            });
        }

        /// <summary>
        /// Get the http client object to invoke the api's
        /// </summary>
        /// <param name="baseAuthenticationProviderURL">string</param>
        /// <param name="authenticationProviderM2MClientIdentifier">string</param>
        /// <param name="authenticationProviderM2MClientSecret">string</param>
        private static HttpClient GetHttpClient(string baseAuthenticationProviderURL, string authenticationProviderM2MClientIdentifier, string authenticationProviderM2MClientSecret)
        {
            Logger.Verbose($"{StringResources.AuthenticationProviderPrefix}_{StringResources.BaseUrl}" + " " + baseAuthenticationProviderURL);

            Logger.Verbose($"{StringResources.AuthenticationProviderPrefix}_{StringResources.AuthenticationProviderM2MClientIdentifier}" + " " + authenticationProviderM2MClientIdentifier);

            HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(baseAuthenticationProviderURL)
            };

            // Default headers are reset so JSON is the only Accept value sent with each request.
            httpClient.DefaultRequestHeaders.Accept.Clear();

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // The identifier and secret are joined with a colon and sent as HTTP Basic
            // credentials. For example, "abc" and "xyz" become "abc:xyz", which is "YWJjOnh5eg=="
            // in Base64. Encoding.ASCII turns any non-ASCII character into "?" before encoding.
            var authenticationByteArray = Encoding.ASCII.GetBytes($"{authenticationProviderM2MClientIdentifier}:{authenticationProviderM2MClientSecret}");

            var authorizationHeader = Convert.ToBase64String(authenticationByteArray);

            // Every request sent through this client carries the same Basic header.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authorizationHeader);

            return httpClient;
        }
        #endregion

        #endregion

        #region Private Fields

        #region Property Definitions

        /// <summary>
        /// The UserID property definition.
        /// </summary>
        private static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);

        /// <summary>
        /// The userName property definition.
        /// </summary>
        private static readonly PropertyInfo<string> UserNameProperty = RegisterProperty<string>(c => c.UserName);

        /// <summary>
        /// OriginalUserName property definition.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalUserNameProperty = RegisterProperty<string>(c => c.OriginalUserName);

        /// <summary>
        /// Password property definition.
        /// </summary>
        private static readonly PropertyInfo<string> PasswordProperty = RegisterProperty<string>(c => c.Password);

        /// <summary>
        /// IsDisabled property definition.
        /// </summary>
        private static readonly PropertyInfo<bool> IsDisabledProperty = RegisterProperty<bool>(c => c.IsDisabled);

        /// <summary>
        /// UserDesc property definition.
        /// </summary>
        private static readonly PropertyInfo<string> UserDescProperty = RegisterProperty<string>(c => c.UserDesc);

        /// <summary>
        /// PasswordQuestion property definition.
        /// </summary>
        private static readonly PropertyInfo<string> PasswordQuestionProperty = RegisterProperty<string>(c => c.PasswordQuestion);

        /// <summary>
        /// PasswordAnswer property definition.
        /// </summary>
        private static readonly PropertyInfo<string> PasswordAnswerProperty = RegisterProperty<string>(c => c.PasswordAnswer);

        /// <summary>
        /// LastLoginDate property definition.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> LastLoginDateProperty = RegisterProperty<DateTime?>(c => c.LastLoginDate);

        /// <summary>
        /// LastPasswordChangeDate property definition.
        /// </summary>
        private static readonly PropertyInfo<DateTime> LastPasswordChangeDateProperty = RegisterProperty<DateTime>(c => c.LastPasswordChangeDate);

        /// <summary>
        /// CreateDate property definition.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreateDateProperty = RegisterProperty<DateTime>(c => c.CreateDate);

        /// <summary>
        /// IsOnline property definition.
        /// </summary>
        private static readonly PropertyInfo<bool> IsOnlineProperty = RegisterProperty<bool>(c => c.IsOnline);

        /// <summary>
        /// IsLockedOut property definition.
        /// </summary>
        private static readonly PropertyInfo<bool> IsLockedOutProperty = RegisterProperty<bool>(c => c.IsLockedOut);

        /// <summary>
        /// IsActiveDirectoryPerson property definition.
        /// </summary>
        private static readonly PropertyInfo<bool> IsActiveDirectoryPersonProperty = RegisterProperty<bool>(c => c.IsActiveDirectoryPerson);

        /// <summary>
        /// LastLockOutDate property definition.
        /// </summary>
        private static readonly PropertyInfo<DateTime> LastLockOutDateProperty = RegisterProperty<DateTime>(c => c.LastLockOutDate);

        /// <summary>
        /// FailedPasswordAttemptCount property definition.
        /// </summary>
        private static readonly PropertyInfo<int> FailedPasswordAttemptCountProperty = RegisterProperty<int>(c => c.FailedPasswordAttemptCount);

        /// <summary>
        /// FailedPasswordAnswerAttemptCount property definition.
        /// </summary>
        private static readonly PropertyInfo<int> FailedPasswordAnswerAttemptCountProperty = RegisterProperty<int>(c => c.FailedPasswordAnswerAttemptCount);

        /// <summary>
        /// TimeZone property definition.
        /// </summary>
        private static readonly PropertyInfo<TimeZoneInfo> TimeZoneProperty = RegisterProperty<TimeZoneInfo>(c => c.TimeZone);

        /// <summary>
        /// HasLoginAfterUpgrade property definition.
        /// </summary>
        private static readonly PropertyInfo<bool> HasLoginAfterUpgradeProperty = RegisterProperty<bool>(c => c.HasLoginAfterUpgrade);

        /// <summary>
        /// ShowReportBuilderInstructions property definition.
        /// </summary>
        private static readonly PropertyInfo<bool> ShowReportBuilderInstructionsProperty = RegisterProperty<bool>(c => c.ShowReportBuilderInstructions);

        /// <summary>
        /// IsWebApiUser property definition.
        /// </summary>
        private static readonly PropertyInfo<bool> IsWebApiUserProperty = RegisterProperty<bool>(c => c.IsWebApiUser);

        /// <summary>
        /// UserOrganizationList property definition.
        /// </summary>
        private static readonly PropertyInfo<UserOrganizationList> UserOrganizationListProperty = RegisterProperty<UserOrganizationList>(c => c.UserOrganizationList, RelationshipTypes.LazyLoad);

        /// <summary>
        /// UserStoreroomList property definition.
        /// </summary>
        private static readonly PropertyInfo<UserStoreroomList> UserStoreroomListProperty = RegisterProperty<UserStoreroomList>(c => c.UserStoreroomList, RelationshipTypes.LazyLoad);

        /// <summary>
        /// UserMaintShopList property definition.
        /// </summary>
        private static readonly PropertyInfo<UserMaintShopList> UserMaintShopListProperty = RegisterProperty<UserMaintShopList>(c => c.UserMaintShopList, RelationshipTypes.LazyLoad);

        /// <summary>
        /// UserFuelSiteList property definition.
        /// </summary>
        private static readonly PropertyInfo<UserFuelSiteList> UserFuelSiteListProperty = RegisterProperty<UserFuelSiteList>(c => c.UserFuelSiteList, RelationshipTypes.LazyLoad);

        /// <summary>
        /// UserDomainList property definition.
        /// </summary>
        private static readonly PropertyInfo<UserDomainList> UserDomainListProperty = RegisterProperty<UserDomainList>(c => c.UserDomainList, RelationshipTypes.LazyLoad);

        /// <summary>
        /// FullName property definition.
        /// </summary>
        private static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);

        /// <summary>
        /// TimeZoneDisplayName property definition.
        /// </summary>
        private static readonly PropertyInfo<string> TimeZoneDisplayNameProperty = RegisterProperty<string>(c => c.TimeZoneDisplayName);

        /// <summary>
        /// AccountStatus property definition.
        /// </summary>
        private static readonly PropertyInfo<string> AccountStatusProperty = RegisterProperty<string>(c => c.AccountStatus);

        /// <summary>
        /// OnlineStatus property definition.
        /// </summary>
        private static readonly PropertyInfo<string> OnlineStatusProperty = RegisterProperty<string>(c => c.OnlineStatus);

        /// <summary>
        /// Crc32 property definition.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        /// <summary>
        /// ModifiedDate property definition.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// ModifiedUserID property definition.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        /// <summary>
        /// CreatedUserID property definition.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        /// <summary>
        /// PersonID property definition.
        /// </summary>
        private static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);

        /// <summary>
        /// TimeZoneID property definition.
        /// </summary>
        private static readonly PropertyInfo<int> TimeZoneIDProperty = RegisterProperty<int>(c => c.TimeZoneID);

        /// <summary>
        /// FirstName property definition.
        /// </summary>
        private static readonly PropertyInfo<string> FirstNameProperty = RegisterProperty<string>(c => c.FirstName);

        /// <summary>
        /// MiddleInitial property definition.
        /// </summary>
        private static readonly PropertyInfo<string> MiddleInitialProperty = RegisterProperty<string>(c => c.MiddleInitial);

        /// <summary>
        /// LastName property definition.
        /// </summary>
        private static readonly PropertyInfo<string> LastNameProperty = RegisterProperty<string>(c => c.LastName);

        /// <summary>
        /// PrimaryPhone property definition.
        /// </summary>
        private static readonly PropertyInfo<string> PrimaryPhoneProperty = RegisterProperty<string>(c => c.PrimaryPhone);

        /// <summary>
        /// AlternatePhone property definition.
        /// </summary>
        private static readonly PropertyInfo<string> AlternatePhoneProperty = RegisterProperty<string>(c => c.AlternatePhone);

        /// <summary>
        /// Email property definition.
        /// </summary>
        private static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);

        /// <summary>
        /// IsAuthProviderUserJustCreated property definition.
        /// </summary>
        public static readonly PropertyInfo<bool> IsAuthProviderUserJustCreatedProperty = RegisterProperty<bool>(c => c.IsAuthProviderUserJustCreated);

        /// <summary>
        /// PersonAddress property definition.
        /// </summary>
        private static readonly PropertyInfo<string> PersonAddressProperty = RegisterProperty<string>(c => c.PersonAddress);

        #endregion

        #region Internal Commands

        #region IsValidatedCommand

        /// <summary>
        /// Represents the <see cref="IsValidatedCommand">IsValidatedCommand</see> class.
        /// </summary>
        [Serializable]
        private class IsValidatedCommand : CommandBase<IsValidatedCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the Username value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The Gets or sets the Password value.
            /// </summary>
            private readonly string _Password;

            /// <summary>
            /// The validation result.
            /// </summary>
            private bool _IsValidated;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _IsValidated property.
            /// </summary>
            public bool IsValidated
            {
                get { return _IsValidated; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="IsValidatedCommand">IsValidatedCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            /// <param name="password">The User password.</param>
            public IsValidatedCommand(string userName, string password)
            {
                _UserName = userName;
                _Password = password;

                // Starts as not validated, so only a returned value can make it true.
                _IsValidated = false;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                // The result is true whenever the procedure returns any non-null scalar. No
                // returned value leaves the constructor's false.
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_IsValidated"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Password", this._Password));

                        _IsValidated = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            #endregion
        }
        #endregion

        #region IsExistCommand

        /// <summary>
        /// Represents the <see cref="IsExistCommand">IsExistCommand</see> class.
        /// </summary>
        [Serializable]
        private class IsExistCommand : CommandBase<IsExistCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// Set only by the first- and last-name constructor. It is sent as an unset parameter
            /// otherwise.
            /// </summary>
            private readonly string _firstName;

            private readonly string _lastName;

            /// <summary>
            /// Nullable, so HasValue tells a person lookup apart from a name lookup.
            /// </summary>
            private readonly int? _personID;

            /// <summary>
            /// The existence result.
            /// </summary>
            private bool _IsExist;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _IsExist property.
            /// </summary>
            public bool IsExist
            {
                get { return _IsExist; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="IsExistCommand">IsExistCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public IsExistCommand(string userName)
            {
                this._UserName = userName;
                // Starts as not existing, so only a returned value can make it true.
                this._IsExist = false;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="IsExistCommand">IsExistCommand</see> class.
            /// </summary>
            /// <param name="firstName">The User user first name.</param>
            /// <param name="lastName">The User user last name.</param> 
            public IsExistCommand(string firstName, string lastName)
            {
                this._firstName = firstName;
                this._lastName = lastName;
                this._IsExist = false;
            }

            public IsExistCommand(int personID)
            {
                this._personID = personID;
            }
            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_IsExist"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FirstName", this._firstName));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_LastName", this._lastName));
                        
                        // @p_PersonID is added only for a person lookup. The other lookups leave
                        // it off the command entirely.
                        if (_personID.HasValue)
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", this._personID));
                        }

                        // Existence means the procedure returned any non-null scalar.
                        _IsExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            #endregion
        }
        #endregion

        #region IsLockedCommand

        /// <summary>
        /// Represents the <see cref="IsLockedCommand">IsLockedCommand</see> class.
        /// </summary>
        [Serializable]
        private class IsLockedCommand : CommandBase<IsLockedCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The locked state.
            /// </summary>
            private bool _IsLocked;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _IsLocked property.
            /// </summary>
            public bool IsLocked
            {
                get { return _IsLocked; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="IsLockedCommand">IsLockedCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public IsLockedCommand(string userName)
            {
                _UserName = userName;
                _IsLocked = false;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_IsLocked"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));

                        object isLocked = cmd.ExecuteScalar();
                        // No returned value leaves the user reported as not locked.
                        if (isLocked != null)
                        {
                            // The cast requires the procedure to return a bit-typed value.
                            this._IsLocked = (bool)isLocked;
                        }
                    }
                }
            }

            #endregion
        }
        #endregion

        #region IsSystemUserCommand

        /// <summary>
        /// Represents the <see cref="IsSystemUserCommand">IsSystemUserCommand</see> class.
        /// </summary>
        [Serializable]
        private class IsSystemUserCommand : CommandBase<IsSystemUserCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The system user flag.
            /// </summary>
            private bool _IsSystemUser;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _IsSystemUser property.
            /// </summary>
            public bool IsSystemUser
            {
                get { return _IsSystemUser; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="IsSystemUserCommand">IsSystemUserCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public IsSystemUserCommand(string userName)
            {
                _UserName = userName;
                _IsSystemUser = false;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_IsSystemUser"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));
                        object isSystemUser = cmd.ExecuteScalar();
                        // No returned value leaves the user reported as not a system user.
                        if (isSystemUser != null)
                        {
                            this._IsSystemUser = (bool)isSystemUser;
                        }
                    }
                }
            }

            #endregion
        }
        #endregion


        #region IsWebApiUserGetCommand

        /// <summary>
        /// Represents the <see cref="IsWebApiUserGetCommand">IsWebApiUserGetCommand</see> class.
        /// </summary>
        [Serializable]
        private class IsWebApiUserGetCommand : CommandBase<IsWebApiUserGetCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string userName;

            /// <summary>
            /// The web API user flag.
            /// </summary>
            private bool isWebApiUser;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets isWebApiUser property.
            /// </summary>
            public bool IsWebApiUser
            {
                get { return isWebApiUser; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="IsWebApiUserGetCommand">IsWebApiUserGetCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public IsWebApiUserGetCommand(string userName)
            {
                this.userName = userName;
                isWebApiUser = false;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                // Reads the flag from the UserInfo for this name.
                UserInfo userInfo = UserInfo.GetUserInfo(userName);

                this.isWebApiUser = userInfo.IsWebApiUser;
            }

            #endregion
        }
        #endregion

        #region IsDisableCommand

        /// <summary>
        /// Represents the <see cref="IsDisableCommand">IsDisableCommand</see> class.
        /// </summary>
        [Serializable]
        private class IsDisableCommand : CommandBase<IsDisableCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The disabled state.
            /// </summary>
            private bool _IsDisable;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _IsDisable property.
            /// </summary>
            public bool IsDisable
            {
                get { return _IsDisable; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="IsDisableCommand">IsDisableCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public IsDisableCommand(string userName)
            {
                _UserName = userName;
                // Starts as disabled, so an unknown user name or an empty result reports the
                // account as disabled.
                _IsDisable = true;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_IsDisable"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));
                        object isDisable = cmd.ExecuteScalar();
                        if (isDisable != null)
                        {
                            // The cast requires the procedure to return a bit-typed value.
                            this._IsDisable = (bool)isDisable;
                        }
                    }
                }
            }

            #endregion
        }
        #endregion

        #region IsFirstTimeLoginCommand

        /// <summary>
        /// Represents the first time login.
        /// </summary>
        [Serializable]
        private class IsFirstTimeLoginCommand : CommandBase<IsFirstTimeLoginCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The first time login flag.
            /// </summary>
            private bool _IsFirstTimeLogin;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _IsFirstTimeLogin property.
            /// </summary>
            public bool IsFirstTimeLogin
            {
                get { return _IsFirstTimeLogin; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="IsFirstTimeLoginCommand">IsFirstTimeLoginCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public IsFirstTimeLoginCommand(string userName)
            {
                _UserName = userName;
                // Starts as true, so an unknown user name counts as a first login.
                _IsFirstTimeLogin = true;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_IsFirstTimeLogin"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));

                        using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                var lastPasswordChangeDate = rdr.GetDateTime("LastPasswordChangeDate");
                                var passwordQuestion = rdr.GetString("PasswordQuestion");
                                // A first login is one with no password question or a password
                                // never changed. SafeDataReader maps a null change date to
                                // DateTime.MinValue, which is what the second test catches.
                                this._IsFirstTimeLogin = string.IsNullOrEmpty(passwordQuestion) || lastPasswordChangeDate == DateTime.MinValue;
                            }
                        }
                    }
                }
            }

            #endregion
        }
        #endregion

        #region PasswordGetCommand

        /// <summary>
        /// Represents the <see cref="PasswordGetCommand">PasswordGetCommand</see> class.
        /// </summary>
        [Serializable]
        private class PasswordGetCommand : CommandBase<PasswordGetCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The retrieved password.
            /// </summary>
            private string _PasswordGet;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _PasswordGet property.
            /// </summary>
            public string PasswordGet
            {
                get { return _PasswordGet; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="PasswordGetCommand">PasswordGetCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public PasswordGetCommand(string userName)
            {
                _UserName = userName;
                // Starts as an empty string, so callers never receive null.
                _PasswordGet = string.Empty;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_PasswordGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));

                        object passwordGet = cmd.ExecuteScalar();
                        // No returned value leaves the empty string set in the constructor.
                        if (passwordGet != null)
                        {
                            this._PasswordGet = (string)passwordGet;
                        }
                    }
                }
            }

            #endregion
        }
        #endregion

        #region PasswordUpdateCommand

        /// <summary>
        /// Represents the <see cref="PasswordUpdateCommand">PasswordUpdateCommand</see> class.
        /// </summary>
        [Serializable]
        private class PasswordUpdateCommand : CommandBase<PasswordUpdateCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the Username value.
            /// </summary>
            private readonly string _Username;

            /// <summary>
            /// The Gets or sets the newPassword value.
            /// </summary>
            private readonly string _NewPassword;

            /// <summary>
            /// The update result.
            /// </summary>
            private bool _PasswordUpdate;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _PasswordUpdate property.
            /// </summary>
            public bool PasswordUpdate
            {
                get { return _PasswordUpdate; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="PasswordUpdateCommand">PasswordUpdateCommand</see> class.
            /// </summary>
            /// <param name="username">The User userName.</param>
            /// <param name="newPassword">The User newPassword.</param>
            public PasswordUpdateCommand(string username, string newPassword)
            {
                _Username = username;
                _NewPassword = newPassword;

                _PasswordUpdate = false;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_PasswordUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Username", this._Username));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_NewPassword", this._NewPassword));

                        int rowsAffected = cmd.ExecuteNonQuery(true);

                        // Success means exactly one row changed. Zero rows, or more than one,
                        // reports false.
                        _PasswordUpdate = rowsAffected == 1;
                    }
                }
            }

            #endregion
        }
        #endregion

        #region QuestionAnswerUpdateCommand

        /// <summary>
        /// Represents the <see cref="QuestionAnswerUpdateCommand">QuestionAnswerUpdateCommand</see> class.
        /// </summary>
        [Serializable]
        private class QuestionAnswerUpdateCommand : CommandBase<QuestionAnswerUpdateCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the Username value.
            /// </summary>
            private readonly string _Username;

            /// <summary>
            /// The Gets or sets the Question value.
            /// </summary>
            private readonly string _Question;

            /// <summary>
            /// The Gets or sets the Answer value.
            /// </summary>
            private readonly string _Answer;

            /// <summary>
            /// The update result.
            /// </summary>
            private bool _QuestionAnswerUpdate;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _QuestionAnswerUpdate property.
            /// </summary>
            public bool QuestionAnswerUpdate
            {
                get { return _QuestionAnswerUpdate; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="QuestionAnswerUpdateCommand">QuestionAnswerUpdateCommand</see> class.
            /// </summary>
            /// <param name="username">The User userName.</param>
            /// <param name="question">The User question.</param>
            /// <param name="answer">The User answer.</param>
            public QuestionAnswerUpdateCommand(string username, string question, string answer)
            {
                _Username = username;
                _Question = question;
                _Answer = answer;

                _QuestionAnswerUpdate = false;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_QuestionAnswerUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Username", this._Username));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Question", this._Question));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Answer", this._Answer));

                        int rowsAffected = cmd.ExecuteNonQuery(true);

                        // Success means exactly one row changed. Zero rows, or more than one,
                        // reports false.
                        _QuestionAnswerUpdate = rowsAffected == 1;
                    }
                }
            }

            #endregion
        }
        #endregion

        #region PasswordAnswerGetCommand

        /// <summary>
        /// Represents the <see cref="PasswordAnswerGetCommand">PasswordAnswerGetCommand</see> class.
        /// </summary>
        [Serializable]
        private class PasswordAnswerGetCommand : CommandBase<PasswordAnswerGetCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The retrieved password answer.
            /// </summary>
            private string _PasswordAnswerGet;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _PasswordAnswerGet property.
            /// </summary>
            public string PasswordAnswerGet
            {
                get { return _PasswordAnswerGet; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="PasswordAnswerGetCommand">PasswordAnswerGetCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public PasswordAnswerGetCommand(string userName)
            {
                _UserName = userName;
                // Starts as an empty string, so callers never receive null.
                _PasswordAnswerGet = string.Empty;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_PasswordAnswerGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));

                        object passwordAnswerGet = cmd.ExecuteScalar();
                        if (passwordAnswerGet != null)
                        {
                            // No returned value leaves the empty string set in the constructor.
                            this._PasswordAnswerGet = (string)passwordAnswerGet;
                        }
                    }
                }
            }

            #endregion
        }
        #endregion

        #region PasswordAnswerFailCountUpdateCommand

        /// <summary>
        /// Represents the <see cref="PasswordAnswerFailCountUpdateCommand">PasswordAnswerFailCountUpdateCommand</see> class.
        /// </summary>
        [Serializable]
        private class PasswordAnswerFailCountUpdateCommand : CommandBase<PasswordAnswerFailCountUpdateCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The updated fail count.
            /// </summary>
            private int _PasswordAnswerFailCountUpdate;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _PasswordAnswerFailCountUpdate property.
            /// </summary>
            public int PasswordAnswerFailCountUpdate
            {
                get { return _PasswordAnswerFailCountUpdate; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="PasswordAnswerFailCountUpdateCommand">PasswordAnswerFailCountUpdateCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public PasswordAnswerFailCountUpdateCommand(string userName)
            {
                _UserName = userName;
                // Overwritten by the @p_Count output after the procedure runs.
                _PasswordAnswerFailCountUpdate = 0;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_PasswordAnswerFailCountUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_Count", DbType.Int32));

                        cmd.ExecuteNonQuery(true);

                        // The count comes from the @p_Count output, and the direct cast throws if
                        // the procedure leaves it unset.
                        _PasswordAnswerFailCountUpdate = (int)(cmd.Parameters["@p_Count"].Value);
                    }
                }
            }

            #endregion
        }
        #endregion

        #region LoginFailCountUpdateCommand

        /// <summary>
        /// Represents the <see cref="LoginFailCountUpdateCommand">LoginFailCountUpdateCommand</see> class.
        /// </summary>
        [Serializable]
        private class LoginFailCountUpdateCommand : CommandBase<LoginFailCountUpdateCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The updated fail count.
            /// </summary>
            private int _LoginFailCountUpdate;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _LoginFailCountUpdate property.
            /// </summary>
            public int LoginFailCountUpdate
            {
                get { return _LoginFailCountUpdate; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="LoginFailCountUpdateCommand">LoginFailCountUpdateCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public LoginFailCountUpdateCommand(string userName)
            {
                _UserName = userName;
                // Overwritten by the @p_Count output after the procedure runs.
                _LoginFailCountUpdate = 0;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_LoginFailCountUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_Count", DbType.Int32));

                        cmd.ExecuteNonQuery(true);

                        // The count comes from the @p_Count output, and the direct cast throws if
                        // the procedure leaves it unset.
                        _LoginFailCountUpdate = (int)(cmd.Parameters["@p_Count"].Value);
                    }
                }
            }

            #endregion
        }
        #endregion

        #region LockCommand

        /// <summary>
        /// Represents the <see cref="LockCommand">LockCommand</see> class.
        /// </summary>
        [Serializable]
        private class LockCommand : CommandBase<LockCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The lock result.
            /// </summary>
            private bool _Lock;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _Lock property.
            /// </summary>
            public bool Lock
            {
                get { return _Lock; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="LockCommand">LockCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public LockCommand(string userName)
            {
                _UserName = userName;
                _Lock = false;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Lock"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));

                        int rowsAffected = cmd.ExecuteNonQuery(true);

                        // True only when exactly one row was locked.
                        _Lock = rowsAffected == 1;
                    }
                }
            }

            #endregion
        }
        #endregion

        #region UnlockCommand

        /// <summary>
        /// Represents the <see cref="UnlockCommand">UnlockCommand</see> class.
        /// </summary>
        [Serializable]
        private class UnlockCommand : CommandBase<UnlockCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userName value.
            /// </summary>
            private readonly string _UserName;

            /// <summary>
            /// The unlock result.
            /// </summary>
            private bool _Unlock;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _Unlock property.
            /// </summary>
            public bool Unlock
            {
                get { return _Unlock; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="UnlockCommand">UnlockCommand</see> class.
            /// </summary>
            /// <param name="userName">The User userName.</param>
            public UnlockCommand(string userName)
            {
                _UserName = userName;
                _Unlock = false;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_Unlock"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this._UserName));

                        int rowsAffected = cmd.ExecuteNonQuery(true);

                        // True only when exactly one row was unlocked.
                        _Unlock = rowsAffected == 1;
                    }
                }
            }

            #endregion
        }
        #endregion

        #region UserNameGetCommand

        /// <summary>
        /// Represents the <see cref="UserNameGetCommand">UserNameGetCommand</see> class.
        /// </summary>
        [Serializable]
        private class UserNameGetCommand : CommandBase<UserNameGetCommand>
        {
            #region Instance Variables

            /// <summary>
            /// The Gets or sets the userID value.
            /// </summary>
            private readonly int _UserID;

            /// <summary>
            /// The retrieved user name.
            /// </summary>
            private string _UserNameGet;

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets _UserNameGet property.
            /// </summary>
            public string UserNameGet
            {
                get { return _UserNameGet; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="UserNameGetCommand">UserNameGetCommand</see> class.
            /// </summary>
            /// <param name="userID">The User userID.</param>
            public UserNameGetCommand(int userID)
            {
                _UserID = userID;
                // Starts as an empty string, so callers never receive null.
                _UserNameGet = string.Empty;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Security.User_UserNameGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", this._UserID));

                        object userNameGet = cmd.ExecuteScalar();
                        // An unknown userID gives an empty string, not null.
                        if (userNameGet != null)
                        {
                            // The cast requires the procedure to return a string-typed value.
                            this._UserNameGet = (string)userNameGet;
                        }
                    }
                }
            }

            #endregion
        }
        #endregion

        #region VendorValidationGetCommand

        /// <summary>
        /// Represents the <see cref="VendorValidationGetCommand">VendorValidationGetCommand</see> class.
        /// </summary>
        [Serializable]
        private class VendorValidationGetCommand : CommandBase<VendorValidationGetCommand>
        {
            /// <summary>
            /// The Gets or sets the VendorSecurityID value.
            /// </summary>
            private readonly int _VendorSecurityID;

            /// <summary>
            /// The Gets or sets the IpAddress value.
            /// </summary>
            private readonly string _IpAddress;

            /// <summary>
            /// The Gets or sets the WebServiceID value.
            /// </summary>
            private readonly int? _WebServiceID;

            private readonly bool _IsFailed;

            /// <summary>
            /// Initializes a new instance of the <see cref="VendorValidationGetCommand">VendorValidationGetCommand</see> class.
            /// </summary>
            /// <param name="VendorSecurityID">The VendorSecurityID.</param>
            /// <param name="WebServiceID">The WebServiceID</param>
            /// <param name="IsFailed">The IsFailed</param>
            public VendorValidationGetCommand(int VendorSecurityID, int? WebServiceID, bool IsFailed)
            {
                string ip = string.Empty;
                if (Dns.GetHostEntry(Dns.GetHostName()).AddressList != null)
                {
                    // The address logged is the last entry in this machine's own resolved address
                    // list, taken where the command object is built.
                    ip = Dns.GetHostEntry(Dns.GetHostName()).AddressList[Dns.GetHostEntry(Dns.GetHostName()).AddressList.Length - 1].ToString();
                }

                this._VendorSecurityID = VendorSecurityID;
                this._IpAddress = ip;
                this._WebServiceID = WebServiceID;
                this._IsFailed = IsFailed;
            }

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "webservice.AuthenticationLogInsert"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", this._VendorSecurityID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IpAddress", this._IpAddress));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WebServiceID", this._WebServiceID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsFailed", this._IsFailed));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AuthenticationLogID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_TransactionDateTime", DbType.DateTime));

                        cmd.ExecuteScalar();
                    }
                }
            }
            #endregion
        }
        #endregion

        #region AuthorizationPermissionCheck

        /// <summary>
        /// Represents the AuthorizationPermissionCheck class.
        /// </summary>
        [Serializable]
        private class AuthorizationPermissionCheckCommand : CommandBase<AuthorizationPermissionCheckCommand>
        {
            /// <summary>
            /// The user ID.
            /// </summary>
            private int userID;

            /// <summary>
            /// The User's user ID.
            /// </summary>
            public int UserID
            {
                get { return userID; }
            }

            /// <summary>
            /// The user name.
            /// </summary>
            private readonly string userName = string.Empty;

            /// <summary>
            /// The permission code.
            /// </summary>
            private readonly string permissionCode = string.Empty;

            /// <summary>
            /// The domain name.
            /// </summary>
            private readonly string domainName = string.Empty;

            /// <summary>
            /// Initializes a new instance of the <see cref="AuthorizationPermissionCheckCommand">AuthorizationPermissionCheckCommand</see> class.
            /// </summary>
            /// <param name="userName">The user name.</param>
            /// <param name="permissionCode">The permission code.</param>
            /// <param name="domainName">The domain name.</param>
            public AuthorizationPermissionCheckCommand(string userName, string permissionCode, string domainName)
            {
                this.userName = userName;
                this.permissionCode = permissionCode;
                this.domainName = domainName;
            }

            #region Data Access

            /// <summary>
            /// Executes the action.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "security.AuthorizationPermissionCheck"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserName", this.userName));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PermissionCode", this.permissionCode));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DomainName", this.domainName));
                    object userID = cmd.ExecuteScalar();

                    // No returned value leaves userID at 0.
                    if (userID != null)
                    {
                        // The cast requires the procedure to return an int-typed value.
                        this.userID = (int)userID;
                    }
                }
            }
            #endregion
        }
        #endregion
        #endregion
        #endregion
    }
}
