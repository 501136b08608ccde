// Stand-in for Katana's Microsoft.Owin.Security.Cookies (not served here): cookie sign-in. The
// options are data; the middleware writes the protected ticket into a cookie at sign-in, reads it
// back on later requests, renews it when sliding, deletes it at sign-out and sends a 401 to the
// login path.
using System;
using System.Security.Claims;
using Microsoft.Owin.Infrastructure;
using Microsoft.Owin.Security.DataHandler;
using Microsoft.Owin.Security.Infrastructure;

namespace Microsoft.Owin.Security.Cookies
{
    public static class CookieAuthenticationDefaults
    {
        public const string AuthenticationType = "Cookies";

        public const string CookiePrefix = ".AspNet.";

        public const string ReturnUrlParameter = "ReturnUrl";
    }

    public class CookieAuthenticationOptions : AuthenticationOptions
    {
        public CookieAuthenticationOptions()
            : base(CookieAuthenticationDefaults.AuthenticationType)
        {
            this.ExpireTimeSpan = TimeSpan.FromDays(14);
            this.SlidingExpiration = true;
            this.CookiePath = "/";
            this.CookieHttpOnly = true;
            this.Provider = new CookieAuthenticationProvider();
            this.CookieManager = new CookieManager();
        }

        /// <summary>Name of the cookie; when unset, ".AspNet." and the authentication type.</summary>
        public string CookieName { get; set; }

        public string CookiePath { get; set; }

        public bool CookieHttpOnly { get; set; }

        public PathString LoginPath { get; set; }

        public TimeSpan ExpireTimeSpan { get; set; }

        public bool SlidingExpiration { get; set; }

        public CookieAuthenticationProvider Provider { get; set; }

        public TicketDataFormat TicketDataFormat { get; set; }

        public CookieManager CookieManager { get; set; }
    }

    /// <summary>Hooks of the cookie middleware; a subclass overrides the ones it needs.</summary>
    public class CookieAuthenticationProvider
    {
        /// <summary>Called at sign-in before the cookie is written.</summary>
        public virtual void ResponseSignIn(CookieResponseSignInContext context)
        {
        }
    }

    public class CookieResponseSignInContext
    {
        public CookieResponseSignInContext(OwinContext context, CookieAuthenticationOptions options, ClaimsIdentity identity, AuthenticationProperties properties)
        {
            this.OwinContext = context;
            this.Options = options;
            this.Identity = identity;
            this.Properties = properties;
        }

        public OwinContext OwinContext { get; }

        public CookieAuthenticationOptions Options { get; }

        public ClaimsIdentity Identity { get; set; }

        public AuthenticationProperties Properties { get; set; }
    }

    public class CookieAuthenticationMiddleware : AuthenticationMiddleware
    {
        public CookieAuthenticationMiddleware(CookieAuthenticationOptions options)
            : base(options)
        {
            if (string.IsNullOrEmpty(options.CookieName))
            {
                options.CookieName = CookieAuthenticationDefaults.CookiePrefix + options.AuthenticationType;
            }

            if (options.TicketDataFormat == null)
            {
                options.TicketDataFormat = new TicketDataFormat(typeof(CookieAuthenticationMiddleware).FullName + "." + options.AuthenticationType);
            }
        }

        private CookieAuthenticationOptions CookieOptions => (CookieAuthenticationOptions)this.Options;

        public override AuthenticationTicket Authenticate(OwinContext context)
        {
            CookieAuthenticationOptions options = this.CookieOptions;
            string cookie = options.CookieManager.GetRequestCookie(context, options.CookieName);
            AuthenticationTicket ticket = cookie == null ? null : options.TicketDataFormat.Unprotect(cookie);
            if (ticket == null)
            {
                return null;
            }

            // At this point Katana calls the provider's ValidateIdentity, which can reject or
            // replace the identity; this stub's provider has no such hook.
            DateTimeOffset now = DateTimeOffset.UtcNow;
            DateTimeOffset? issued = ticket.Properties.IssuedUtc;
            DateTimeOffset? expires = ticket.Properties.ExpiresUtc;
            if (expires.HasValue && expires.Value < now)
            {
                return null;
            }

            // Sliding: past half of its time the cookie is issued anew for a full period.
            if (options.SlidingExpiration && issued.HasValue && expires.HasValue && (now - issued.Value) > (expires.Value - now))
            {
                this.WriteCookie(context, ticket);
            }

            return ticket;
        }

        public override void SignIn(OwinContext context, AuthenticationTicket ticket)
        {
            CookieAuthenticationOptions options = this.CookieOptions;
            var signInContext = new CookieResponseSignInContext(context, options, ticket.Identity, ticket.Properties);
            options.Provider?.ResponseSignIn(signInContext);
            this.WriteCookie(context, new AuthenticationTicket(signInContext.Identity, signInContext.Properties));
        }

        public override void SignOut(OwinContext context, AuthenticationProperties properties)
        {
            this.CookieOptions.CookieManager.DeleteCookie(context, this.CookieOptions.CookieName, this.NewCookieOptions(context));
        }

        public override bool Challenge(OwinContext context)
        {
            CookieAuthenticationOptions options = this.CookieOptions;
            if (!options.LoginPath.HasValue)
            {
                return false;
            }

            OwinRequest request = context.Request;
            string returnUrl = request.PathBase.ToString() + request.Path + request.QueryString;
            // Katana's redirect is absolute, built with the request's scheme and host; this stub
            // sends a path from the site root.
            context.Response.Redirect(request.PathBase.ToString() + options.LoginPath + "?" + CookieAuthenticationDefaults.ReturnUrlParameter + "=" + Uri.EscapeDataString(returnUrl));
            return true;
        }

        private void WriteCookie(OwinContext context, AuthenticationTicket ticket)
        {
            CookieAuthenticationOptions options = this.CookieOptions;
            DateTimeOffset now = DateTimeOffset.UtcNow;
            // At sign-in, Katana keeps issue and expiry times already set and gives a persistent
            // sign-in's cookie an Expires; this stub always overwrites both times and writes a
            // session cookie, bounded only by the ticket's ExpiresUtc.
            ticket.Properties.IssuedUtc = now;
            ticket.Properties.ExpiresUtc = now.Add(options.ExpireTimeSpan);
            options.CookieManager.AppendResponseCookie(context, options.CookieName, options.TicketDataFormat.Protect(ticket), this.NewCookieOptions(context));
        }

        private CookieOptions NewCookieOptions(OwinContext context)
        {
            return new CookieOptions
            {
                Path = this.CookieOptions.CookiePath,
                HttpOnly = this.CookieOptions.CookieHttpOnly,
                Secure = context.Request.IsSecure
            };
        }
    }
}

namespace Owin
{
    using Microsoft.Owin.Security.Cookies;

    public static class CookieAuthenticationExtensions
    {
        public static IAppBuilder UseCookieAuthentication(this IAppBuilder app, CookieAuthenticationOptions options)
        {
            return app.Use(new CookieAuthenticationMiddleware(options));
        }
    }
}
