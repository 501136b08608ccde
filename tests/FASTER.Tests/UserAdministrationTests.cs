/*
 * Exercises user and role administration against the database, always starting from an
 * administrator sign-in through TestConfiguration. Most tests build a role and a user with NewRole
 * and NewUser, edit them through the Security business objects, and then read them back with fresh
 * fetches. Names and descriptions come from Unique, so tests in the shared "Database" collection
 * do not clash on the uniqueness rules being tested. Save returns the saved object, and the tests
 * keep it whenever they edit again. Where a user must act under its own rights, SignInByName
 * replaces the administrator until SignInAsAdmin is called again.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Security;
using System.Web.Configuration;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;
using FASTER.MembershipProvider;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Users, roles and permissions through the Security classes against the database:
    /// each test signs in as the program does and makes its own uniquely named rows.
    /// </summary>
    [Collection("Database")]
    public class UserAdministrationTests
    {
        /// <summary>
        /// Used both as the organization code and as the maintenance shop code in assignments, and
        /// as the reference in a notification assignment.
        /// </summary>
        private const string MainCode = "MN";
        private const string MainStoreroom = "MSR";
        /// <summary>
        /// Given to InsertFuelSite, then matched against VendorFuelSiteID on the reloaded user.
        /// </summary>
        private const int MainFuelSiteID = 1;

        [Fact]
        public void UserWithAssignmentsIsSavedAndFoundAgain()
        {
            TestConfiguration.SignInAsAdmin();
            Role role = NewRole();
            Domain setup = DomainList.GetDomainList().Single(d => d.DomainName == DomainName.Setup.ToString());
            // A newly saved role is expected to carry one RolePermission entry per entry in the
            // permission list, so the two counts must match before anything is granted.
            Assert.Equal(PermissionList.GetPermissionList().Count, Role.GetRole(role.RoleID).RolePermissionList.Count);

            // The user is fetched again by ID before its assignments are added, which is how every
            // test here edits assignments.
            User user = User.GetUser(NewUser().UserID);
            // All five kinds of assignment go under the one new role and are stored together by
            // the Save below.
            user.InsertOrganization(MainCode, role.RoleID);
            user.InsertStoreroom(MainStoreroom, role.RoleID);
            user.InsertMaintShop(MainCode, role.RoleID);
            user.InsertFuelSite(MainFuelSiteID, role.RoleID);
            user.InsertDomain(setup.DomainID, role.RoleID);
            user.Save();

            // Reloading by name rather than ID also checks the lookup by user name. Each kind of
            // assignment has a single entry here, and the asserts expect that entry to be marked
            // IsDefault.
            User saved = User.GetUser(user.UserName);
            Assert.Equal(role.RoleName, saved.UserOrganizationList.Single(o => o.Organization == MainCode && o.IsDefault).RoleName);
            Assert.Equal(role.RoleID, saved.UserStoreroomList.Single(s => s.Storeroom == MainStoreroom && s.IsDefault).RoleID);
            Assert.Equal(role.RoleID, saved.UserMaintShopList.Single(m => m.MaintShop == MainCode && m.IsDefault).RoleID);
            Assert.Equal(role.RoleID, saved.UserFuelSiteList.Single(f => f.VendorFuelSiteID == MainFuelSiteID && f.IsDefault).RoleID);
            // The domain assignment is matched by role and checked by name, since the Setup domain
            // was picked by name.
            Assert.Equal(setup.DomainName, saved.UserDomainList.Single(d => d.RoleID == role.RoleID && d.IsDefault).DomainName);

            // A search by the exact user name must return exactly one row, the saved user; a fresh
            // GUID string is passed as the third argument.
            UserInfo found = UserInfoList.SearchUserInfoList(user.UserName, null, Guid.NewGuid().ToString(), true).Single();
            Assert.Equal(user.UserID, found.UserID);
        }

        [Fact]
        public void UserSearchByPartOfTheNameFindsTheUsersOfThatPerson()
        {
            TestConfiguration.SignInAsAdmin();
            Person person = Person.NewPerson();
            person.FirstName = "Robin";
            person.MiddleInitial = "Q";
            // Unique gives "Last-" plus 12 hex digits, so the last name alone tells this person
            // apart from any other Robin Q.
            person.LastName = Unique("Last");
            person.EmployeeTitle = "Clerk";
            person.TimeZoneID = 1;
            person = person.Save();
            User user = User.GetUser(NewUser().UserID);
            // Linking the user to the new person is what lets the name searches below reach the
            // user.
            user.PersonID = person.PersonID;
            user = user.Save();

            string guid = Guid.NewGuid().ToString();
            // Substring(0, 9) keeps "Last-" and four hex digits; together with "bin", the tail of
            // Robin, the search must still single out this user. The second search uses the full
            // name with the middle initial.
            Assert.Equal(user.UserID, UserInfoList.SearchUserInfoList(null, "bin " + person.LastName.Substring(0, 9), guid, false).Single().UserID);
            Assert.Equal(user.UserID, UserInfoList.SearchUserInfoList(null, "Robin Q " + person.LastName, guid, true).Single().UserID);
        }

        [Fact]
        public void DuplicateUserNameIsRefused()
        {
            TestConfiguration.SignInAsAdmin();
            User first = NewUser();

            // The clash is on the user name only; PersonID 1 is the same person NewUser uses.
            User second = User.NewUser();
            second.UserName = first.UserName;
            second.PersonID = 1;

            // The refusal arrives wrapped in a DataPortalException, and the business message is
            // read from its BusinessException.
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        /// <summary>
        /// Three of the four combinations; a role with both a new name and a new description is
        /// what NewRole saves without complaint.
        /// </summary>
        [Theory]
        [InlineData(true, true, "RoleNameAndRoleDescExist")]
        [InlineData(true, false, "RoleNameExist")]
        [InlineData(false, true, "RoleDescExist")]
        public void DuplicateRoleIsRefusedNamingWhatClashes(bool sameName, bool sameDesc, string messageName)
        {
            TestConfiguration.SignInAsAdmin();
            Role existing = NewRole();

            Role role = Role.NewRole();
            role.RoleName = sameName ? existing.RoleName : Unique("Role");
            role.RoleDesc = sameDesc ? existing.RoleDesc : Unique("Desc");

            var ex = Assert.Throws<DataPortalException>(() => role.Save());
            // messageName is a resource key, looked up through the ResourceManager so each case
            // compares against its own text.
            Assert.Equal(StringResources.ResourceManager.GetString(messageName), ex.BusinessException.Message);
        }

        [Fact]
        public void AssignmentRulesRefuseARepeatAndRemovingTheDefaultDomain()
        {
            TestConfiguration.SignInAsAdmin();
            // This user is edited but never saved; both refusals come from the assignment methods
            // themselves.
            User user = User.GetUser(NewUser().UserID);

            user.InsertOrganization(MainCode, 1);
            // Assert.Throws matches the exact type, so the repeat must raise a plain Exception;
            // its message is built from the code and the user's ToString text.
            var repeat = Assert.Throws<Exception>(() => user.InsertOrganization(MainCode, 1));
            Assert.Equal(string.Format("{0} already associated with {1}", MainCode, user), repeat.Message);

            // Needs at least two domains in the database. The first domain inserted is the one
            // expected to be the default, which is why deleting it is refused.
            Domain[] domains = DomainList.GetDomainList().Take(2).ToArray();
            user.InsertDomain(domains[0].DomainID, 1);
            user.InsertDomain(domains[1].DomainID, 1);
            var removal = Assert.Throws<DataPortalException>(() => user.DeleteDomain(domains[0].DomainID));
            // Here the text is read from the DataPortalException itself, not from its
            // BusinessException.
            Assert.Equal(StringResources.DeleteDefaultDomain, removal.Message);
        }

        [Fact]
        public void PermissionCheckDeniesUntilTheRoleGrantsIt()
        {
            TestConfiguration.SignInAsAdmin();
            Role role = NewRole();
            User user = User.GetUser(NewUser().UserID);
            // The user's only assignment is the Setup domain under a role that grants nothing yet.
            user.InsertDomain(DomainList.GetDomainList().Single(d => d.DomainName == DomainName.Setup.ToString()).DomainID, role.RoleID);
            user.Save();

            // From here the checks run as the test user, not as the administrator.
            SignInByName(user.UserName);
            Assert.False(SetupPermission.Check(SetupPerm.SetupManageRoles));
            // Creating a role needs SetupManageRoles, so Role.NewRole itself raises a
            // SecurityException naming "Role".
            var denied = Assert.Throws<SecurityException>(() => Role.NewRole());
            Assert.Equal(string.Format(ExceptionResources.ObjectManageNotAllowed, "Role"), denied.Message);

            // The grant has to be made as administrator, and then the user signs in again so the
            // check reads the changed role.
            TestConfiguration.SignInAsAdmin();
            Role granted = Role.GetRole(role.RoleID);
            granted.RolePermissionList.Single(p => p.PermissionCode == SetupPerm.SetupManageRoles.ToString()).HasPermission = true;
            granted.Save();

            SignInByName(user.UserName);
            Assert.True(SetupPermission.Check(SetupPerm.SetupManageRoles));
        }

        [Fact]
        public void UserIsSavedAgainFromTheCopyItsSaveGaveBack()
        {
            TestConfiguration.SignInAsAdmin();
            User user = NewUser();
            user.UserDesc = Unique("Desc");
            // Each Save result replaces user before the next edit; the last result is not kept
            // because the assert reloads by ID.
            user = user.Save();
            user.UserName = Unique("user");
            user = user.Save();
            user.UserDesc = Unique("Desc");
            user.Save();
            Assert.Equal(user.UserDesc, User.GetUser(user.UserID).UserDesc);
        }

        [Fact]
        public void RoleIsSavedAgainAndDeletedByItsID()
        {
            TestConfiguration.SignInAsAdmin();
            Role role = NewRole();
            role.RoleDesc = Unique("Desc");
            role = role.Save();
            // stale is loaded after the first save, so it misses the two saves that follow.
            Role stale = Role.GetRole(role.RoleID);
            role.RoleName = Unique("Role");
            role = role.Save();
            role.RoleDesc = Unique("Desc");
            role = role.Save();

            // A copy loaded before those saves is still refused.
            stale.Delete();
            Assert.Throws<DataPortalException>(() => stale.Save());
            // Deletion needs only the ID; fetching the role afterwards fails with a
            // DataPortalException.
            Role.DeleteRole(role.RoleID);
            Assert.Throws<DataPortalException>(() => Role.GetRole(role.RoleID));
        }

        [Fact]
        public void ApplyToUserGivesEveryListedUserTheAssignments()
        {
            TestConfiguration.SignInAsAdmin();
            Role role = NewRole();
            // Two fresh users, so one apply must reach more than one user.
            int[] userIDs = { NewUser().UserID, NewUser().UserID };

            ApplyToUser apply = ApplyToUser.NewUser();
            // The users are named as one comma-separated string of IDs, e.g. IDs 101 and 102 give
            // "101,102"; the same string later fetches them back.
            apply.UserID = string.Join(",", userIDs);
            // All five assignment lists are given empty instances, and only the organization list
            // receives an entry.
            apply.ApplyToUserDomainList = ApplyToUserDomainList.NewApplyToUserDomainList();
            apply.ApplyToUserOrganizationList = ApplyToUserOrganizationList.NewApplyToUserOrganizationList();
            apply.ApplyToUserStoreroomList = ApplyToUserStoreroomList.NewApplyToUserStoreroomList();
            apply.ApplyToUserMaintShopList = ApplyToUserMaintShopList.NewApplyToUserMaintShopList();
            apply.ApplyToUserFuelSiteList = ApplyToUserFuelSiteList.NewApplyToUserFuelSiteList();
            ApplyToUserOrganization organization = ApplyToUserOrganization.NewApplyToUserOrganization();
            organization.Organization = MainCode;
            organization.RoleID = role.RoleID;
            organization.IsDefault = true;
            apply.ApplyToUserOrganizationList.Add(organization);
            apply.Save();

            UserInfoList users = UserInfoList.GetApplyToUserInfoList(apply.UserID, Guid.NewGuid().ToString());
            // Both sides are sorted, so the order of the returned list does not matter.
            Assert.Equal(userIDs.OrderBy(id => id), users.Select(u => u.UserID).OrderBy(id => id));
            foreach (int userID in userIDs)
            {
                Assert.Equal(role.RoleID, User.GetUser(userID).UserOrganizationList.Single(o => o.Organization == MainCode && o.IsDefault).RoleID);
            }
        }

        [Fact]
        public void CustomRoleCopiesPermissionsAndTakesOverTheAssignment()
        {
            TestConfiguration.SignInAsAdmin();
            // The base role is fetched again so its permission list can be edited, and it is given
            // SetupManageRoles so the custom role has a grant to copy.
            Role baseRole = Role.GetRole(NewRole().RoleID);
            baseRole.RolePermissionList.Single(p => p.PermissionCode == SetupPerm.SetupManageRoles.ToString()).HasPermission = true;
            baseRole = baseRole.Save();
            User user = User.GetUser(NewUser().UserID);
            user.InsertOrganization(MainCode, baseRole.RoleID);
            user.Save();

            // The assignment passed in is read from a freshly fetched user, so it reflects the
            // saved organization under the base role.
            Role custom = Role.CustomRole(baseRole, Unique("Custom"), Unique("CustomDesc"), User.GetUser(user.UserID).FetchOrganization(MainCode));

            Assert.True(custom.IsCustom);
            Assert.True(custom.RolePermissionList.Single(p => p.PermissionCode == SetupPerm.SetupManageRoles.ToString()).HasPermission);
            // A new fetch shows that CustomRole itself stored the switch of the organization
            // assignment to the custom role.
            Assert.Equal(custom.RoleID, User.GetUser(user.UserID).UserOrganizationList.Single(o => o.Organization == MainCode).RoleID);
        }

        [Fact]
        public void NotificationSettingOrAssignmentThatIsNotStoredFailsItsSave()
        {
            TestConfiguration.SignInAsAdmin();
            // The person is deleted before the setting made for it is saved.
            Person person = AssetRecordTests.NewPerson();
            person.Delete();
            person.Save();
            PersonNotificationSettings setting = PersonNotificationSettings.NewPersonNotificationSettings();
            setting.PersonID = person.PersonID;
            setting.NotificationCategoryID = (int)NotificationCategory.Alerts;
            // A setting for a person that no longer exists is refused.
            Assert.Throws<DataPortalException>(() => setting.Save());

            PersonNotificationAssignment assignment = PersonNotificationAssignment.NewPersonNotificationAssignment();
            // The setting was never stored, so the assignment refers to no stored setting and its
            // save fails with its own message.
            assignment.PersonNotificationSettingsID = setting.PersonNotificationSettingsID;
            assignment.ReferenceID = MainCode;
            var failed = Assert.Throws<DataPortalException>(() => assignment.Save());
            Assert.Equal(ExceptionResources.PersonNotificationAssignmentNew, failed.BusinessException.Message);
        }

        [Fact]
        public void DeletedNotificationSettingTakesOnlyItsOwnCategory()
        {
            TestConfiguration.SignInAsAdmin();
            int personID = AssetRecordTests.NewPerson().PersonID;
            // Two settings in different categories for one person, so the delete can be shown to
            // leave the other one.
            foreach (NotificationCategory category in new[] { NotificationCategory.Alerts, NotificationCategory.Appointment })
            {
                PersonNotificationSettings added = PersonNotificationSettings.NewPersonNotificationSettings();
                added.PersonID = personID;
                added.NotificationCategoryID = (int)category;
                added.SendEmailNotification = true;
                added.Save();
            }

            // The alerts setting is looked up by person and category; Delete marks it, and Save
            // removes it.
            PersonNotificationSettings alerts = PersonNotificationSettings.Get(new NotificationCriteria { PersonID = personID, NotificationCategoryID = (int)NotificationCategory.Alerts });
            alerts.Delete();
            alerts.Save();
            // Assert.Single fails unless exactly one setting is left for the person.
            PersonNotificationSettings left = Assert.Single(PersonNotificationSettingsList.GetList(new NotificationCriteria { PersonID = personID }));
            Assert.Equal((int)NotificationCategory.Appointment, left.NotificationCategoryID);
        }

        /// <summary>
        /// Returns the object Save gives back, which carries the RoleID the callers use.
        /// </summary>
        private static Role NewRole()
        {
            Role role = Role.NewRole();
            role.RoleName = Unique("Role");
            role.RoleDesc = Unique("Desc");
            return role.Save();
        }

        /// <summary>Signs a user in by name alone, as the directory sign-in does.</summary>
        private static void SignInByName(string userName)
        {
            // GetUserByName reports success as a bool, and the assert message names the user if
            // the sign-in fails.
            Assert.True(ZENNOTIAPrincipal.GetUserByName(userName), "sign-in of " + userName);
        }

        /// <summary>A saved user of the seeded person.</summary>
        private static User NewUser()
        {
            User user = User.NewUser();
            user.UserName = Unique("user");
            user.UserDesc = "Test user";
            user.PersonID = 1;
            user.ShowReportBuilderInstructions = true;
            return user.Save();
        }

        private static string Unique(string prefix)
        {
            // The prefix, a hyphen and the first 12 of the 32 hex digits of a new GUID;
            // Unique("Role") gives "Role-" plus 12 digits, 17 characters in all.
            return prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }
    }
}
