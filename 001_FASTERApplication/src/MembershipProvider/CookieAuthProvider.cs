/*
 * Plugs into OWIN cookie authentication and sets the cookie's name at sign-in from the WebsiteName
 * application setting.
 */
namespace FASTER.Application.MembershipProvider
{
    using System;
    using System.Configuration;
    using FASTER.Application.Common;
    using Microsoft.Owin.Security.Cookies;

    /// <summary>
    /// CookieAuthProvider
    /// </summary>
    public class CookieAuthProvider : CookieAuthenticationProvider
    {
        /// <summary>
        /// Set the CookieName which will be created after Login.
        /// </summary>
        /// <param name="context">CookieResponseSignInContext</param>
        public override void ResponseSignIn(CookieResponseSignInContext context)
        {
            // The name is set on the shared options just before the base sign-in writes the
            // cookie, so that cookie carries the site-specific name.
            context.Options.CookieName = GetCookieName();
            base.ResponseSignIn(context);
        }


        /// <summary>
        /// GetCookieName
        /// </summary>
        /// <returns>string cookie name</returns>
        private static string GetCookieName()
        {
            Function.Debug(StringResources.GetCookieMessage);
            string cookieName = string.Empty;

            // WebsiteName must be present, because Equals is called on it directly; it is matched
            // without regard to case, and a value other than the two recognised names leaves the
            // cookie name empty.
            string prefix = ConfigurationManager.AppSettings["WebsiteName"];
            if (prefix.Equals("FASTERWeb", StringComparison.OrdinalIgnoreCase))
            {
                cookieName = "FASTERWeb_ZENNOTIA";
            }
            else if (prefix.Equals("FASTERTech", StringComparison.OrdinalIgnoreCase))
            {
                cookieName = "TechWorkstation_ZENNOTIA";
            }

            Function.Debug(string.Format(StringResources.CookieDisplayMessage, cookieName, prefix));

            return cookieName;
        }
    }
}
