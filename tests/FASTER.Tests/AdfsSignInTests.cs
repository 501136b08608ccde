using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.MembershipProvider;
using FASTER.Application.Security;
using FASTER.MembershipProvider;
using Microsoft.CSharp;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Infrastructure;
using Owin;
using SignInStandIn;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// The program's start with AuthenticationMode = ADFSAuthentication: OwinOpenIDConnectStartup
    /// registers OpenID Connect against the identity server at ADFSIssuerURL, here the sign-in
    /// stand-in (stubs/SignInStandIn); with the hosted provider switched on, against its authority. Its middleware is run as the host's OwinHttpModule runs it
    /// (a 401 challenged at end of request, the server's form post and the cookie read at
    /// authenticate), for a site in the virtual directory /faster.
    /// </summary>
    [Collection("Database")]
    public class AdfsSignInTests
    {
        public AdfsSignInTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        [Fact]
        public void AdfsBranchSignsTheUserInThroughTheIdentityServer()
        {
            int port = FreePort();
            string issuer = "http://127.0.0.1:" + port + "/adfs";
            var saved = new Dictionary<ApplicationSetting, string>();
            try
            {
                SetSetting(ApplicationSetting.AuthenticationMode, ((int)AuthenticationType.ADFSAuthentication).ToString(), saved);
                SetSetting(ApplicationSetting.ADFSClientID, "faster-site", saved);
                SetSetting(ApplicationSetting.ADFSIssuerURL, issuer, saved);
                SetSetting(ApplicationSetting.ADFSFasterHostNameURL, "http://127.0.0.1", saved);
                using (new SignInServer(port, "admin"))
                {
                    // The start runs on the site's first request, which gives the application path
                    // (outside a web server, machine-key protection wants no current request).
                    var first = new HttpContext(new Request("Default.aspx", null, null));
                    HttpContext.Current = first;
                    var app = new Builder();
                    new OwinOpenIDConnectStartup().Configuration(app);
                    HttpContext.Current = null;

                    // An anonymous page answered 401 goes to the identity server's authorize endpoint.
                    var context = new OwinContext(first, app.Middleware);
                    context.Response.StatusCode = 401;
                    Assert.True(app.Middleware.AsEnumerable().Reverse().Any(m => m.Challenge(context)));
                    string authorize = first.Response.RedirectLocation;
                    Assert.StartsWith(issuer + "/authorize?", authorize);

                    // The server signs the user in and posts its form to the redirect address.
                    string page = new WebClient().DownloadString(authorize);
                    Assert.Contains("action=\"http://127.0.0.1/faster/Handlers/ADFSHandler.ashx\"", page);
                    string form = PostedForm(page);
                    var post = new HttpContext(new Request("Handlers/ADFSHandler.ashx", form, null));
                    context = new OwinContext(post, app.Middleware);
                    Assert.True(app.Middleware.Any(m => m.Invoke(context)));
                    Assert.Equal("/faster/Default.aspx", post.Response.RedirectLocation);
                    HttpCookie cookie = post.Response.Cookies["FASTERWeb_ZENNOTIA"];

                    // The next request carries the cookie: signed in as the user, with the id_token
                    // kept for sign-out, and known to the program as its issuer's user.
                    var next = new HttpContext(new Request("Default.aspx", null, cookie.Name + "=" + cookie.Value));
                    context = new OwinContext(next, app.Middleware);
                    ClaimsIdentity identity = app.Middleware.Select(m => m.Authenticate(context)).First(t => t != null).Identity;
                    Assert.Equal("admin", identity.Name);
                    Assert.Contains(identity.Claims, c => c.Type == "id_token");

                    // There the site's handler (web/Handlers/ADFSHandler.ashx) finds the user, coming
                    // from the issuer's host, and keeps the program's principal in the session.
                    next.User = new ClaimsPrincipal(identity);
                    SessionStateUtility.AddHttpSessionStateToContext(next, new HttpSessionStateContainer("adfs", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                    HttpContext.Current = next;
                    Handler().ProcessRequest(next);
                    Assert.Equal("/faster/Default.aspx", next.Response.RedirectLocation);
                    var principal = (ZENNOTIAPrincipal)next.Session["CslaPrincipal"];
                    Assert.True(principal.Identity.IsAuthenticated);
                    Assert.Equal("admin", principal.Identity.Name);
                    Assert.Equal(identity.FindFirst("id_token").Value, next.Session["id_token"]);
                }
            }
            finally
            {
                HttpContext.Current = null;
                RestoreSettings(saved);
            }
        }

        /// <summary>
        /// With EnableAuthenticationProvider on, the start registers the hosted provider instead: the
        /// sign-in request names the organization and the connection, the provider's form post signs
        /// the user in by the "name" claim, and sign-out goes to its /v2/logout with the return address.
        /// </summary>
        [Fact]
        public void HostedProviderBranchSignsInAndOutThroughTheIdentityServer()
        {
            int port = FreePort();
            string authority = "http://127.0.0.1:" + port;
            var saved = new Dictionary<ApplicationSetting, string>();
            try
            {
                SetSetting(ApplicationSetting.EnableAuthenticationProvider, "True", saved);
                SetSetting(ApplicationSetting.AuthenticationProviderApiIdentifier, authority + "/api", saved);
                SetSetting(ApplicationSetting.AuthenticationProviderClientIdentifier, "faster-site", saved);
                SetSetting(ApplicationSetting.AuthenticationProviderApplicationHostName, "127.0.0.1", saved);
                SetSetting(ApplicationSetting.AuthenticationProviderOrganizationID, "org_1", saved);
                SetSetting(ApplicationSetting.AuthenticationProviderConnectionName, "fleet", saved);
                using (new SignInServer(port, "admin"))
                {
                    var first = new HttpContext(new Request("Default.aspx", null, null));
                    HttpContext.Current = first;
                    var app = new Builder();
                    new OwinOpenIDConnectStartup().Configuration(app);
                    HttpContext.Current = null;

                    var context = new OwinContext(first, app.Middleware);
                    context.Response.StatusCode = 401;
                    Assert.True(app.Middleware.AsEnumerable().Reverse().Any(m => m.Challenge(context)));
                    string authorize = first.Response.RedirectLocation;
                    Assert.StartsWith(authority + "/authorize?", authorize);
                    Assert.Contains("organization=org_1", authorize);
                    Assert.Contains("connection=fleet", authorize);

                    string page = new WebClient().DownloadString(authorize);
                    Assert.Contains("action=\"https://127.0.0.1/faster/Handlers/AuthenticationProviderHandler.ashx\"", page);
                    string form = PostedForm(page);
                    var post = new HttpContext(new Request("Handlers/AuthenticationProviderHandler.ashx", form, null));
                    context = new OwinContext(post, app.Middleware);
                    Assert.True(app.Middleware.Any(m => m.Invoke(context)));
                    HttpCookie cookie = post.Response.Cookies[0];

                    var next = new HttpContext(new Request("Default.aspx", null, cookie.Name + "=" + cookie.Value));
                    context = new OwinContext(next, app.Middleware);
                    Assert.Equal("admin", app.Middleware.Select(m => m.Authenticate(context)).First(t => t != null).Identity.Name);

                    context.Authentication.SignOut(StringResources.Auth0);
                    Assert.Equal(authority + "/v2/logout?client_id=faster-site&returnTo=" + Uri.EscapeDataString("https://127.0.0.1/faster/login/"), next.Response.RedirectLocation);
                }
            }
            finally
            {
                HttpContext.Current = null;
                RestoreSettings(saved);
            }
        }

        /// <summary>The fields of the identity server's self-posting form, as the browser posts them.</summary>
        private static string PostedForm(string page)
        {
            return string.Join("&", Regex.Matches(page, "name=\"(\\w+)\" value=\"([^\"]*)\"").Cast<Match>()
                .Select(m => m.Groups[1].Value + "=" + Uri.EscapeDataString(WebUtility.HtmlDecode(m.Groups[2].Value))));
        }

        /// <summary>The site's ADFS handler, compiled from its .ashx as the web server does.</summary>
        private static IHttpHandler Handler([CallerFilePath] string sourceFile = "")
        {
            string file = Path.Combine(Path.GetDirectoryName(sourceFile), "..", "..", "web", "Handlers", "ADFSHandler.ashx");
            string code = Regex.Replace(File.ReadAllText(file), "^<%@.*?%>", string.Empty);
            var options = new CompilerParameters(new[] { "System.dll", "System.Web.dll", "System.Web.ApplicationServices.dll", "System.Configuration.dll", typeof(ZENNOTIAMembershipProvider).Assembly.Location, typeof(OwinContext).Assembly.Location }) { GenerateInMemory = true };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options, code);
            Assert.Empty(results.Errors);
            return (IHttpHandler)Activator.CreateInstance(results.CompiledAssembly.GetType("ADFSHandler"));
        }

        /// <summary>Collects the middleware a startup registers, in order, as the host's AppBuilder does.</summary>
        private sealed class Builder : IAppBuilder
        {
            public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

            public List<AuthenticationMiddleware> Middleware { get; } = new List<AuthenticationMiddleware>();

            public IAppBuilder Use(object middleware, params object[] args)
            {
                this.Middleware.Add((AuthenticationMiddleware)middleware);
                return this;
            }
        }

        /// <summary>A request to the site at http://127.0.0.1/faster/: a GET, or a form POST; with a cookie header, coming from the identity server.</summary>
        private sealed class Request : SimpleWorkerRequest
        {
            private readonly byte[] form;
            private readonly string cookie;

            public Request(string page, string form, string cookie)
                : base("/faster", Path.GetTempPath(), page, null, new StringWriter())
            {
                this.form = form == null ? null : System.Text.Encoding.ASCII.GetBytes(form);
                this.cookie = cookie;
            }

            public override string GetHttpVerbName() => this.form == null ? "GET" : "POST";

            public override string GetKnownRequestHeader(int index) =>
                index == HeaderContentType && this.form != null ? "application/x-www-form-urlencoded"
                : index == HeaderContentLength && this.form != null ? this.form.Length.ToString()
                : index == HeaderCookie ? this.cookie
                : index == HeaderReferer ? "http://127.0.0.1/adfs/"
                : base.GetKnownRequestHeader(index);

            public override byte[] GetPreloadedEntityBody() => this.form;

            public override bool IsEntireEntityBodyIsPreloaded() => true;
        }
    }
}
