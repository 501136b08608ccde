// Stand-in for the authentication core of Katana's Microsoft.Owin / Microsoft.Owin.Security (not
// served here): tickets, their properties, sign-in/sign-out routed to the registered middleware.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using Microsoft.Owin.Security.Infrastructure;

namespace Microsoft.Owin.Security
{
    public class AuthenticationOptions
    {
        public AuthenticationOptions(string authenticationType)
        {
            this.AuthenticationType = authenticationType;
        }

        /// <summary>The name a sign-in, sign-out or challenge is addressed to.</summary>
        public string AuthenticationType { get; set; }
    }

    /// <summary>Values kept with a ticket (issue and expiry times, return address).</summary>
    public class AuthenticationProperties
    {
        private const string IssuedKey = ".issued";
        private const string ExpiresKey = ".expires";
        private const string RedirectKey = ".redirect";

        public AuthenticationProperties()
            : this(null)
        {
        }

        public AuthenticationProperties(IDictionary<string, string> dictionary)
        {
            this.Dictionary = dictionary ?? new Dictionary<string, string>(StringComparer.Ordinal);
        }

        public IDictionary<string, string> Dictionary { get; }

        public string RedirectUri
        {
            get { return this.Get(RedirectKey); }
            set { this.Set(RedirectKey, value); }
        }

        public DateTimeOffset? IssuedUtc
        {
            get { return this.GetTime(IssuedKey); }
            set { this.Set(IssuedKey, value?.ToString("r", CultureInfo.InvariantCulture)); }
        }

        public DateTimeOffset? ExpiresUtc
        {
            get { return this.GetTime(ExpiresKey); }
            set { this.Set(ExpiresKey, value?.ToString("r", CultureInfo.InvariantCulture)); }
        }

        private string Get(string key)
        {
            string value;
            return this.Dictionary.TryGetValue(key, out value) ? value : null;
        }

        private void Set(string key, string value)
        {
            if (value == null)
            {
                this.Dictionary.Remove(key);
            }
            else
            {
                this.Dictionary[key] = value;
            }
        }

        private DateTimeOffset? GetTime(string key)
        {
            DateTimeOffset value;
            string text = this.Get(key);
            return text != null && DateTimeOffset.TryParseExact(text, "r", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out value)
                ? value
                : (DateTimeOffset?)null;
        }
    }

    /// <summary>A signed-in identity with its properties.</summary>
    public class AuthenticationTicket
    {
        public AuthenticationTicket(ClaimsIdentity identity, AuthenticationProperties properties)
        {
            this.Identity = identity;
            this.Properties = properties ?? new AuthenticationProperties();
        }

        public ClaimsIdentity Identity { get; private set; }

        public AuthenticationProperties Properties { get; private set; }
    }

    /// <summary>Sign-in and sign-out of the current request, handed to the middleware of the named type.</summary>
    public class AuthenticationManager
    {
        private readonly OwinContext context;

        public AuthenticationManager(OwinContext context)
        {
            this.context = context;
        }

        public void SignIn(params ClaimsIdentity[] identities)
        {
            this.SignIn(new AuthenticationProperties(), identities);
        }

        /// <summary>Each identity goes to the middleware whose type is the identity's authentication type.</summary>
        public void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities)
        {
            foreach (ClaimsIdentity identity in identities)
            {
                foreach (AuthenticationMiddleware middleware in this.context.Pipeline.Where(m => string.Equals(m.AuthenticationType, identity.AuthenticationType, StringComparison.Ordinal)))
                {
                    middleware.SignIn(this.context, new AuthenticationTicket(identity, properties));
                }
            }
        }

        /// <summary>Signs out of the named types, or of every type when none is named.</summary>
        public void SignOut(params string[] authenticationTypes)
        {
            foreach (AuthenticationMiddleware middleware in this.context.Pipeline.ToList())
            {
                if (authenticationTypes == null || authenticationTypes.Length == 0 || authenticationTypes.Contains(middleware.AuthenticationType, StringComparer.Ordinal))
                {
                    middleware.SignOut(this.context, new AuthenticationProperties());
                }
            }
        }
    }
}

namespace Microsoft.Owin.Security.Infrastructure
{
    /// <summary>
    /// Base of the authentication middleware the host runs: answering a request itself, reading
    /// the signed-in ticket, writing a sign-in or sign-out, answering a 401.
    /// </summary>
    public abstract class AuthenticationMiddleware
    {
        protected AuthenticationMiddleware(AuthenticationOptions options)
        {
            this.Options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public AuthenticationOptions Options { get; }

        public string AuthenticationType => this.Options.AuthenticationType;

        /// <summary>True when the middleware answered the request and the host ends it.</summary>
        public virtual bool Invoke(OwinContext context) => false;

        public virtual AuthenticationTicket Authenticate(OwinContext context) => null;

        public virtual void SignIn(OwinContext context, AuthenticationTicket ticket)
        {
        }

        public virtual void SignOut(OwinContext context, AuthenticationProperties properties)
        {
        }

        /// <summary>True when the middleware answered a 401 (e.g. with a redirect to sign in).</summary>
        public virtual bool Challenge(OwinContext context) => false;
    }
}
