using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Configuration;
using System.Web.SessionState;
using FASTER.Application.Security;
using FASTER.MembershipProvider;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Signing in through the membership provider (ValidateUser -> ZENNOTIAPrincipal.Login)
    /// with the seeded user, and a wrong password refused and counted. Needs the database
    /// (db/start) and the cache add-in in Pipeline/AddIns beside the tests. The provider is made
    /// from the configured membership section as ASP.NET makes it (System.Web.Security.Membership
    /// reads its section only inside a web application under Mono).
    /// </summary>
    [Collection("Database")]
    public class SignInTests : IDisposable
    {
        private const string UserName = "admin";

        private readonly ZENNOTIAMembershipProvider _provider = TestConfiguration.Provider();

        public void Dispose()
        {
            HttpContext.Current = null;
            ZENNOTIAPrincipal.Logout();
        }

        [Fact]
        public void SeededUserSignsInAndMayManageUsers()
        {
            Assert.True(_provider.ValidateUser(UserName, "Admin123!"));

            var principal = Assert.IsType<ZENNOTIAPrincipal>(Csla.ApplicationContext.User);
            Assert.True(principal.Identity.IsAuthenticated);
            Assert.Equal(UserName, principal.Identity.Name, StringComparer.OrdinalIgnoreCase);
            Assert.True(SetupPermission.CanDomain());
            Assert.True(SetupPermission.Check(SetupPerm.SetupManageUsers));
        }

        [Fact]
        public void WrongPasswordIsRefusedAndCounted()
        {
            int before = UserInfo.GetUserInfo(UserName).FailedPasswordAttemptCount;

            // The provider counts a failure for a web request, with its session.
            var context = new HttpContext(new HttpRequest("Default.aspx", "http://127.0.0.1/Login/Default.aspx", string.Empty), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;

            Assert.False(_provider.ValidateUser(UserName, "not-the-password"));

            HttpContext.Current = null;
            Assert.Equal(before + 1, UserInfo.GetUserInfo(UserName).FailedPasswordAttemptCount);
        }
    }

    /// <summary>
    /// Runs the tests from their folder with their own configuration file. Under Mono, reading a
    /// system.web section (the membership provider reads machineKey) lets System.Web take the
    /// configuration over, which outside a web application then finds no appSettings or connection
    /// strings; the tests' own configuration is put back once System.Web has done so.
    /// </summary>
    internal static class TestConfiguration
    {
        static TestConfiguration()
        {
            FieldInfo field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object own = field?.GetValue(null);
            ConfigurationManager.GetSection("system.web/machineKey");
            if (field != null)
            {
                // Taken over already (by a test that ran first): a new client configuration.
                if (own == null || own.GetType().Name != "ClientConfigurationSystem")
                {
                    own = Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true);
                }
                field.SetValue(null, own);
            }
        }

        public static void Use()
        {
            // CacheAddinFolder (Pipeline) is relative to the working directory, as for the site.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// The membership provider made from the configured membership section as ASP.NET makes it.
        /// </summary>
        public static ZENNOTIAMembershipProvider Provider()
        {
            Use();
            var section = (MembershipSection)ConfigurationManager.GetSection("system.web/membership");
            ProviderSettings settings = section.Providers[section.DefaultProvider];
            var provider = new ZENNOTIAMembershipProvider();
            provider.Initialize(settings.Name, settings.Parameters);
            return provider;
        }

        /// <summary>Signs in as the seeded user, as the login page does.</summary>
        public static void SignInAsAdmin()
        {
            Assert.True(Provider().ValidateUser("admin", "Admin123!"));
        }

        /// <summary>
        /// Signs in as a new user of the given person (the seeded one by default) who holds no role,
        /// so every permission check refuses.
        /// </summary>
        public static void SignInWithoutRights(int personID = 1)
        {
            SignInAsAdmin();
            User user = User.NewUser();
            user.UserName = "norights-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            user.UserDesc = "Test user";
            user.PersonID = personID;
            Assert.True(ZENNOTIAPrincipal.GetUserByName(user.Save().UserName));
        }
    }
}
