using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web.Security;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;
using FASTER.MembershipProvider;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// The sign-in's directory branch: with AuthenticationMode = MixAuthentication, a user whose person is
    /// IsActiveDirectoryPerson signs in through ValidateActiveDirectoryUser. Each test starts the
    /// directory stand-in (stubs/Directory/start: slapd on a free port of 127.0.0.1 in its own
    /// folder, with dlane in the group FASTER Users, omar outside it and the person preyes) and
    /// gives the code the domain 127.0.0.1:port. Mono's client binds with a simple bind, which
    /// takes the name of the user's entry, so a directory user signs in as
    /// 127.0.0.1:port\cn=dlane,dc=faster,dc=test. What Mono's System.DirectoryServices cannot do on
    /// this path is named in the README.
    /// </summary>
    [Collection("Database")]
    public class DirectorySignInTests : IDisposable
    {
        private const string InGroupLogin = "cn=dlane,dc=faster,dc=test";
        private const string InGroupPassword = "Dir3ctory!";
        private const string OutsideLogin = "cn=omar,dc=faster,dc=test";

        private readonly ZENNOTIAMembershipProvider _provider = TestConfiguration.Provider();
        private readonly Dictionary<ApplicationSetting, string> _saved = new Dictionary<ApplicationSetting, string>();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "faster-directory-" + Guid.NewGuid().ToString("N"));
        private readonly string _domain;

        public DirectorySignInTests()
        {
            TestConfiguration.SignInAsAdmin();
            _domain = "127.0.0.1:" + StartDirectory();
            SetSetting(ApplicationSetting.AuthenticationMode, ((int)AuthenticationType.MixAuthentication).ToString(), _saved);
            SetSetting(ApplicationSetting.LdapUserGroup, "FASTER Users", _saved);
        }

        public void Dispose()
        {
            RestoreSettings(_saved);
            ZENNOTIAPrincipal.Logout();
            string pidFile = Path.Combine(_folder, "slapd.pid");
            if (File.Exists(pidFile))
            {
                using (Process slapd = Process.GetProcessById(int.Parse(File.ReadAllText(pidFile).Trim())))
                {
                    slapd.Kill();
                    slapd.WaitForExit(5000);
                }
            }
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The sign-in page's call, ValidateUser, for directory users. A wrong password and a user
        /// outside the group are refused. The user in the group is not signed in this way under Mono:
        /// the first step, DirectoryEntry.NativeObject, is not implemented in Mono's client and the
        /// code's catch refuses. The steps of that path Mono's client can take are taken through the
        /// provider instead: the directory takes the user's own bind (and refuses a wrong password),
        /// and the user it signed in gets the program's principal as ValidateActiveDirectoryUser
        /// gives it after the group check (GetIdentityName).
        /// </summary>
        [Fact]
        public void DirectoryUsersSignInThroughTheProvider()
        {
            string inGroup = NewDirectoryUser(InGroupLogin, "Lane");
            string outside = NewDirectoryUser(OutsideLogin, "Quist");

            Assert.False(_provider.ValidateUser(inGroup, "Wrong123!"));
            Assert.False(_provider.CheckIfUserExist(_domain, InGroupLogin, "Wrong123!"));
            Assert.False(_provider.ValidateUser(outside, "Outs1de!"));

            Assert.True(_provider.CheckIfUserExist(_domain, InGroupLogin, InGroupPassword));
            Assert.Equal(inGroup, ZENNOTIAPrincipal.GetIdentityName(inGroup));
            var identity = Assert.IsType<ZENNOTIAIdentity>(Csla.ApplicationContext.User.Identity);
            Assert.True(identity.IsAuthenticated);
            Assert.True(identity.IsLdapUser);
        }

        /// <summary>
        /// The directory person search (GetADProfileDetails: given name, surname, mail and title by
        /// account name) with the service account LdapUsername = domain\account: the code unencodes
        /// the account's password from LdapPassword, which the provider's Hashed format refuses, as
        /// the code says (the site's Membership.Provider is this provider; outside a web application
        /// Mono's is another, so the step is called on this one). Without the account (LdapUsername
        /// with no domain) the code binds "LDAP://", with no server (under Windows the machine's
        /// domain), which Mono's client cannot parse: under Mono the person preyes is not reached.
        /// </summary>
        [Fact]
        public void PersonSearchIsRefusedWithAHashedServicePasswordAndHasNoServerWithout()
        {
            SetSetting(ApplicationSetting.LdapUsername, _domain + "\\cn=preyes,dc=faster,dc=test", _saved);
            var refused = Assert.Throws<ProviderException>(() => _provider.UnEncodePassword(_provider.EncodePassword("Serv1ce!")));
            Assert.Equal("Cannot unencode a hashed password.", refused.Message);

            SetSetting(ApplicationSetting.LdapUsername, string.Empty, _saved);
            Assert.Throws<IndexOutOfRangeException>(() => ZENNOTIAMembershipProvider.GetADProfileDetails("preyes", out _, out _, out _, out _));
        }

        /// <summary>A user of the directory's domain, as the user setup makes one: its person marked IsActiveDirectoryPerson, no password.</summary>
        private string NewDirectoryUser(string login, string lastName)
        {
            string userName = _domain + "\\" + login;
            if (!_provider.IsUserExists(userName))
            {
                var person = Person.NewPerson();
                person.FirstName = "Directory";
                person.LastName = lastName;
                person.EmployeeTitle = "Fleet Manager";
                person.TimeZoneID = 1;
                person.IsActiveDirectoryPerson = true;
                _provider.PersonID = person.Save().PersonID;
                _provider.SetAdditionalCreateUserProperties("Directory", lastName, "Fleet Manager", null, null, false, true, 1, false, false);
                _provider.CreateUser(userName, null, null, null, null, true, null, out MembershipCreateStatus status);
                Assert.Equal(MembershipCreateStatus.Success, status);
            }
            Assert.True(UserInfo.GetUserInfo(userName).IsActiveDirectoryPerson);
            return userName;
        }

        /// <summary>Starts the directory stand-in on a free port in the test's folder; returns the port.</summary>
        private int StartDirectory([CallerFilePath] string sourceFile = "")
        {
            int port = FreePort();
            string script = Path.Combine(Path.GetDirectoryName(sourceFile), "..", "..", "stubs", "Directory", "start");
            var start = new ProcessStartInfo("bash", "\"" + script + "\" \"" + _folder + "\" " + port) { UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, error);
            }
            return port;
        }
    }
}
