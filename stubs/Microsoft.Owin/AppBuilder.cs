// Stand-in for Katana's Microsoft.Owin.Builder.AppBuilder and the Owin extension methods of
// Microsoft.Owin.Security (not served here): collects the middleware a startup registers.
using System;
using System.Collections.Generic;
using Microsoft.Owin.Security.Infrastructure;

namespace Microsoft.Owin.Builder
{
    public class AppBuilder : global::Owin.IAppBuilder
    {
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>(StringComparer.Ordinal);

        internal List<AuthenticationMiddleware> Middleware { get; } = new List<AuthenticationMiddleware>();

        /// <summary>
        /// Unlike Katana, which also accepts delegates and middleware types, this stub takes only
        /// an AuthenticationMiddleware instance, ignores args and throws otherwise.
        /// </summary>
        public global::Owin.IAppBuilder Use(object middleware, params object[] args)
        {
            AuthenticationMiddleware authentication = middleware as AuthenticationMiddleware;
            if (authentication == null)
            {
                throw new NotSupportedException("Only authentication middleware runs in this host: " + middleware);
            }

            this.Middleware.Add(authentication);
            return this;
        }
    }
}

namespace Owin
{
    public static class AppBuilderSecurityExtensions
    {
        internal const string DefaultSignInAsAuthenticationTypeKey = "Microsoft.Owin.Security.Constants.DefaultSignInAsAuthenticationType";

        /// <summary>The type external sign-ins (OpenID Connect) are written into.</summary>
        public static void SetDefaultSignInAsAuthenticationType(this IAppBuilder app, string authenticationType)
        {
            app.Properties[DefaultSignInAsAuthenticationTypeKey] = authenticationType;
        }

        public static string GetDefaultSignInAsAuthenticationType(this IAppBuilder app)
        {
            object value;
            // When unset this gives null here, whereas Katana throws InvalidOperationException.
            return app.Properties.TryGetValue(DefaultSignInAsAuthenticationTypeKey, out value) ? value as string : null;
        }
    }
}
