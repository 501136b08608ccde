<%@ WebHandler Language="C#" Class="ADFSHandler" %>
using System.Security.Claims;
using System.Web;
using System.Web.SessionState;
using FASTER.MembershipProvider;

/// <summary>
/// The redirect address of the ADFS sign-in (OwinOpenIDConnectStartup). A signed-out request is
/// answered 401, which the OpenID Connect middleware turns into the challenge; the identity
/// server posts back here and the middleware signs the user in (the OWIN cookie). The signed-in
/// name is then checked against the program's users, coming from the issuer's host, and the
/// principal kept in the session with the id_token for sign-out, as the password sign-in does.
/// </summary>
public class ADFSHandler : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable
    {
        get { return false; }
    }

    public void ProcessRequest(HttpContext context)
    {
        var user = context.User as ClaimsPrincipal;
        if (user == null || !user.Identity.IsAuthenticated)
        {
            context.Response.StatusCode = 401;
            return;
        }

        string referrerUrlHost = context.Request.UrlReferrer == null ? string.Empty : context.Request.UrlReferrer.Host;
        var provider = new ZENNOTIAMembershipProvider(user, referrerUrlHost);
        if (provider.ValidateFasterUserByName(user.Identity.Name))
        {
            Claim idToken = user.FindFirst("id_token");
            provider.SetCslaApplicationContext(true, user.Identity.Name, true, idToken == null ? string.Empty : idToken.Value);
            context.Response.StatusCode = 302;
            context.Response.RedirectLocation = VirtualPathUtility.AppendTrailingSlash(context.Request.ApplicationPath) + "Default.aspx";
            return;
        }

        // Not a user of the program, or not signed in at the configured issuer.
        context.Session.Abandon();
        context.GetOwinContext().Authentication.SignOut(Microsoft.Owin.Security.Cookies.CookieAuthenticationDefaults.AuthenticationType);
        context.Response.StatusCode = 403;
        context.Response.Write("The signed-in user " + HttpUtility.HtmlEncode(user.Identity.Name) + " is not a user of this site.");
    }
}
