using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Business.Asset;
using MotorPoolWebApi;
using SignInStandIn;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// The calls the code makes to other programs' web APIs, each against its stand-in on
    /// 127.0.0.1: the Key Box asset API on renumbering and the system-cache reset, both
    /// of the motor-pool web API (stubs/MotorPoolWebApi, on port 80, where the code's
    /// http://localhost/ address goes), and the hosted sign-in provider's user operations (stubs/SignInStandIn).
    /// </summary>
    [Collection("Database")]
    public class WebApiStandInTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        public WebApiStandInTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        [Fact]
        public void RenumberedAssetReachesTheKeyBoxOnlyWithMotorPoolIntegration()
        {
            using (var webApi = new MotorPoolWebApiServer(80))
            {
                Renumber(NewAsset());
                Assert.Empty(webApi.AssetNumbers);

                WithSetting(ApplicationSetting.MotorPoolIntegrated, "True", () =>
                {
                    AssetKeyChange on = Renumber(NewAsset());
                    Assert.Equal(on.NewNumber, webApi.AssetNumbers[on.SerialNumber]);
                });
            }
        }

        [Fact]
        public void NewUserIsCreatedAtTheProviderAndInvitedAgain()
        {
            int port = FreePort();
            var saved = new Dictionary<ApplicationSetting, string>();
            try
            {
                SetSetting(ApplicationSetting.EnableAuthenticationProvider, "True", saved);
                SetSetting(ApplicationSetting.AuthenticationProviderMiddlewareAPI, "http://127.0.0.1:" + port + "/", saved);
                SetSetting(ApplicationSetting.AuthenticationProviderM2MClientIdentifier, "faster-m2m", saved);
                // The code unencodes a secret it finds, which the Hashed password format refuses
                // ("Cannot unencode a hashed password."); a blank secret is sent as it is.
                SetSetting(ApplicationSetting.AuthenticationProviderM2MClientSecret, string.Empty, saved);
                SetSetting(ApplicationSetting.AuthenticationProviderOrganizationID, "org_1", saved);
                using (var provider = new SignInServer(port, null))
                {
                    User user = User.NewUser();
                    user.UserName = "user-" + Code(12);
                    user.UserDesc = "Test user";
                    user.PersonID = 1;
                    user.Email = user.UserName + "@fleet.test";
                    user = user.Save();
                    // The insert does not wait for the provider's answer.
                    Assert.True(SpinWait.SpinUntil(() => provider.UserOperations.Any(), Wait), "no user created at the provider");

                    User.CallAuthenticationProviderApi(user.Email, UserOperationEndPoints.ResendInviteMail).GetAwaiter().GetResult();

                    string credential = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("faster-m2m:"));
                    Assert.Equal(new[] { "api/users", "api/user_invitations" }, provider.UserOperations.Select(o => o.Operation));
                    Assert.All(provider.UserOperations, o =>
                    {
                        Assert.Equal(user.Email, o.Email);
                        Assert.Equal("org_1", o.OrganizationID);
                        Assert.Equal(credential, o.Credential);
                    });
                }
            }
            finally
            {
                RestoreSettings(saved);
            }
        }

        [Fact]
        public void PermissionChangeResetsTheWebApiCacheWithItsCredential()
        {
            Role role = Role.NewRole();
            role.RoleName = "Role-" + Code(12);
            role.RoleDesc = "Desc-" + Code(12);
            role = role.Save();
            string code = SetupPerm.SetupManageRoles.ToString();
            using (var webApi = new MotorPoolWebApiServer(80))
            {
                // The code queues the DELETE on the ASP.NET host (QueueBackgroundWorkItem),
                // which takes it only in a domain the hosting API made (ApplicationManager);
                // its host object is made here as Mono's ApplicationManager makes it.
                Activator.CreateInstance(typeof(HostingEnvironment).Assembly.GetType("System.Web.Hosting.BareApplicationHost"), true);
                // A page request of the signed-in user, who comes with it (web/Global.asax).
                IPrincipal user = Csla.ApplicationContext.User;
                HttpContext.Current = new HttpContext(new HttpRequest("Default.aspx", "http://127.0.0.1/faster/Default.aspx", string.Empty), new HttpResponse(new StringWriter())) { User = user };
                try
                {
                    Role granted = Role.GetRole(role.RoleID);
                    granted.RolePermissionList.Single(p => p.PermissionCode == code).HasPermission = true;
                    granted.Save();
                }
                finally
                {
                    HttpContext.Current = null;
                }

                string address = "/FASTERWebApi/api/SystemCache/RolePermission/_RolePermissionInfo_" + role.RoleID + "_" + code + "_";
                Assert.True(SpinWait.SpinUntil(() => webApi.CacheResets.ContainsKey(address), Wait), "no cache reset at " + address);
                string credential = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(WindowsIdentity.GetCurrent().Name + ":SystemCache"));
                Assert.Equal(credential, webApi.CacheResets[address]);
            }
        }

        private static AssetKeyChange Renumber(Asset asset)
        {
            var change = AssetKeyChange.NewAssetKeyChange();
            change.AssetID = asset.AssetID;
            change.OldOrganization = "FLT";
            change.OldNumber = asset.AssetNumber;
            change.NewOrganization = "FLT";
            change.NewNumber = "R" + Code(10);
            return change.Save();
        }
    }
}
