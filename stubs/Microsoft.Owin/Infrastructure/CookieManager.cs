// Stand-in for Katana's Microsoft.Owin.Infrastructure.CookieManager (not served here): reads the
// request's cookies and writes the response's through System.Web.
using System;
using System.Web;

namespace Microsoft.Owin.Infrastructure
{
    public class CookieManager
    {
        public string GetRequestCookie(OwinContext context, string key)
        {
            HttpCookie cookie = context.HttpContext.Request.Cookies[key];
            return cookie == null || string.IsNullOrEmpty(cookie.Value) ? null : cookie.Value;
        }

        public void AppendResponseCookie(OwinContext context, string key, string value, CookieOptions options)
        {
            var cookie = new HttpCookie(key, value)
            {
                Path = options.Path,
                HttpOnly = options.HttpOnly,
                Secure = options.Secure
            };
            if (options.Expires.HasValue)
            {
                cookie.Expires = options.Expires.Value;
            }

            // Set replaces an earlier response cookie of the same name; Katana's manager appends
            // another Set-Cookie header instead.
            context.HttpContext.Response.Cookies.Set(cookie);
        }

        public void DeleteCookie(OwinContext context, string key, CookieOptions options)
        {
            options.Expires = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            this.AppendResponseCookie(context, key, string.Empty, options);
        }
    }
}
