// Stand-in for Katana's Microsoft.Owin.Security.OpenIdConnect (not served here): a plain OpenID
// Connect sign-in. A 401 is sent to the identity server's authorization endpoint, the form it
// posts back to the redirect address is checked (id_token validated against the server's
// published keys) and signed in as the default sign-in type (the cookie); sign-out goes to the
// end-session endpoint. The server's metadata is read from <Authority>/.well-known/openid-configuration.
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Owin.Security.DataHandler;
using Microsoft.Owin.Security.Infrastructure;
using Microsoft.Owin.Security.Notifications;

namespace Microsoft.Owin.Security.OpenIdConnect
{
    public static class OpenIdConnectAuthenticationDefaults
    {
        public const string AuthenticationType = "OpenIdConnect";
    }

    /// <summary>
    /// Holds only the settings this stub reads; Katana's options class also offers MetadataAddress,
    /// ClientSecret, CallbackPath and a protocol validator, among others.
    /// </summary>
    public class OpenIdConnectAuthenticationOptions : AuthenticationOptions
    {
        public OpenIdConnectAuthenticationOptions()
            : base(OpenIdConnectAuthenticationDefaults.AuthenticationType)
        {
            this.Scope = OpenIdConnectScope.OpenIdProfile;
            this.ResponseType = OpenIdConnectResponseType.CodeIdToken;
            this.TokenValidationParameters = new TokenValidationParameters();
            this.Notifications = new OpenIdConnectAuthenticationNotifications();
        }

        public string ClientId { get; set; }

        public string Authority { get; set; }

        public string RedirectUri { get; set; }

        public string PostLogoutRedirectUri { get; set; }

        public string Scope { get; set; }

        public string ResponseType { get; set; }

        public string SignInAsAuthenticationType { get; set; }

        public TokenValidationParameters TokenValidationParameters { get; set; }

        public OpenIdConnectAuthenticationNotifications Notifications { get; set; }
    }

    /// <summary>
    /// Only two callbacks exist here; Katana's notifications also include MessageReceived,
    /// SecurityTokenReceived, SecurityTokenValidated and AuthenticationFailed, none of which this
    /// stub raises.
    /// </summary>
    public class OpenIdConnectAuthenticationNotifications
    {
        public Func<AuthorizationCodeReceivedNotification, Task> AuthorizationCodeReceived { get; set; }

        public Func<RedirectToIdentityProviderNotification<OpenIdConnectMessage, OpenIdConnectAuthenticationOptions>, Task> RedirectToIdentityProvider { get; set; }
    }

    public class AuthorizationCodeReceivedNotification : BaseNotification<OpenIdConnectAuthenticationOptions>
    {
        public AuthorizationCodeReceivedNotification(OwinContext context, OpenIdConnectAuthenticationOptions options)
            : base(context, options)
        {
        }

        public AuthenticationTicket AuthenticationTicket { get; set; }

        public string Code { get; set; }

        public JwtSecurityToken JwtSecurityToken { get; set; }

        public OpenIdConnectMessage ProtocolMessage { get; set; }

        public string RedirectUri { get; set; }
    }

    public class OpenIdConnectAuthenticationMiddleware : AuthenticationMiddleware
    {
        private readonly ConfigurationManager<OpenIdConnectConfiguration> configurationManager;
        private readonly TicketDataFormat stateFormat;

        public OpenIdConnectAuthenticationMiddleware(OpenIdConnectAuthenticationOptions options)
            : base(options)
        {
            string authority = (options.Authority ?? string.Empty).TrimEnd('/');
            this.configurationManager = new ConfigurationManager<OpenIdConnectConfiguration>(
                authority + "/.well-known/openid-configuration",
                new OpenIdConnectConfigurationRetriever(),
                new HttpDocumentRetriever { RequireHttps = authority.StartsWith("https:", StringComparison.OrdinalIgnoreCase) });
            this.stateFormat = new TicketDataFormat(typeof(OpenIdConnectAuthenticationMiddleware).FullName + "." + options.AuthenticationType);
        }

        private OpenIdConnectAuthenticationOptions OidcOptions => (OpenIdConnectAuthenticationOptions)this.Options;

        /// <summary>Answers the identity server's form post to the redirect address.</summary>
        public override bool Invoke(OwinContext context)
        {
            // Runs synchronously, blocking on the metadata fetch and on the notification callback,
            // where Katana's handler awaits them.
            OpenIdConnectAuthenticationOptions options = this.OidcOptions;
            var request = context.HttpContext.Request;
            if (!string.Equals(request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase)
                || (!string.IsNullOrEmpty(options.RedirectUri) && !string.Equals(System.Text.RegularExpressions.Regex.Replace(new Uri(options.RedirectUri).AbsolutePath, "/{2,}", "/").TrimEnd('/'), request.Path.TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
                || (request.Form["id_token"] == null && request.Form["error"] == null))
            {
                return false;
            }

            var message = new OpenIdConnectMessage(request.Form);
            if (!string.IsNullOrEmpty(message.Error))
            {
                // An error answer throws at once with no AuthenticationFailed notification, which
                // Katana raises before rethrowing.
                throw new InvalidOperationException("The identity server answered: " + message.Error + " " + message.ErrorDescription);
            }

            OpenIdConnectConfiguration configuration = this.GetConfiguration();
            TokenValidationParameters parameters = (options.TokenValidationParameters ?? new TokenValidationParameters()).Clone();
            parameters.AuthenticationType = options.SignInAsAuthenticationType;
            if (string.IsNullOrEmpty(parameters.ValidAudience) && parameters.ValidAudiences == null)
            {
                parameters.ValidAudience = options.ClientId;
            }

            if (string.IsNullOrEmpty(parameters.ValidIssuer) && parameters.ValidIssuers == null)
            {
                parameters.ValidIssuer = configuration.Issuer;
            }

            if (parameters.IssuerSigningKey == null && parameters.IssuerSigningKeys == null)
            {
                parameters.IssuerSigningKeys = configuration.SigningKeys;
            }

            SecurityToken validatedToken;
            ClaimsPrincipal principal = new JwtSecurityTokenHandler().ValidateToken(message.IdToken, parameters, out validatedToken);
            AuthenticationProperties properties = (string.IsNullOrEmpty(message.State) ? null : this.stateFormat.Unprotect(message.State))?.Properties ?? new AuthenticationProperties();
            var ticket = new AuthenticationTicket(principal.Identities.First(), properties);

            if (!string.IsNullOrEmpty(message.Code) && options.Notifications?.AuthorizationCodeReceived != null)
            {
                var notification = new AuthorizationCodeReceivedNotification(context, options)
                {
                    AuthenticationTicket = ticket,
                    Code = message.Code,
                    JwtSecurityToken = validatedToken as JwtSecurityToken,
                    ProtocolMessage = message,
                    RedirectUri = options.RedirectUri
                };
                options.Notifications.AuthorizationCodeReceived(notification).GetAwaiter().GetResult();
                if (notification.HandledResponse)
                {
                    return true;
                }

                ticket = notification.AuthenticationTicket;
            }

            context.Authentication.SignIn(ticket.Properties, ticket.Identity);
            context.HttpContext.User = new ClaimsPrincipal(ticket.Identity);
            if (!string.IsNullOrEmpty(ticket.Properties.RedirectUri))
            {
                context.Response.Redirect(ticket.Properties.RedirectUri);
                return true;
            }

            // No return address: the page at the redirect address runs, signed in.
            return false;
        }

        public override bool Challenge(OwinContext context)
        {
            OpenIdConnectAuthenticationOptions options = this.OidcOptions;
            OwinRequest request = context.Request;
            var properties = new AuthenticationProperties { RedirectUri = request.PathBase.ToString() + request.Path + request.QueryString };
            // No nonce is sent here or checked on the way back, unlike Katana, which adds one,
            // keeps it in a cookie and has its protocol validator require it by default.
            var message = new OpenIdConnectMessage
            {
                IssuerAddress = this.GetConfiguration().AuthorizationEndpoint,
                RequestType = OpenIdConnectRequestType.Authentication,
                ClientId = options.ClientId,
                RedirectUri = options.RedirectUri,
                Scope = options.Scope,
                ResponseType = options.ResponseType,
                ResponseMode = OpenIdConnectResponseMode.FormPost,
                State = this.stateFormat.Protect(new AuthenticationTicket(new ClaimsIdentity(), properties))
            };

            if (!this.Notify(context, message))
            {
                context.Response.Redirect(message.CreateAuthenticationRequestUrl());
            }

            return true;
        }

        public override void SignOut(OwinContext context, AuthenticationProperties properties)
        {
            var message = new OpenIdConnectMessage
            {
                IssuerAddress = this.GetConfiguration().EndSessionEndpoint,
                RequestType = OpenIdConnectRequestType.Logout,
                PostLogoutRedirectUri = this.OidcOptions.PostLogoutRedirectUri
            };

            if (!this.Notify(context, message))
            {
                context.Response.Redirect(message.CreateLogoutRequestUrl());
            }
        }

        /// <summary>Runs RedirectToIdentityProvider; true when it answered the request itself.</summary>
        private bool Notify(OwinContext context, OpenIdConnectMessage message)
        {
            var callback = this.OidcOptions.Notifications?.RedirectToIdentityProvider;
            if (callback == null)
            {
                return false;
            }

            var notification = new RedirectToIdentityProviderNotification<OpenIdConnectMessage, OpenIdConnectAuthenticationOptions>(context, this.OidcOptions) { ProtocolMessage = message };
            callback(notification).GetAwaiter().GetResult();
            return notification.HandledResponse;
        }

        private OpenIdConnectConfiguration GetConfiguration()
        {
            return this.configurationManager.GetConfigurationAsync(CancellationToken.None).GetAwaiter().GetResult();
        }
    }
}

namespace Owin
{
    using Microsoft.Owin.Security.OpenIdConnect;

    public static class OpenIdConnectAuthenticationExtensions
    {
        public static IAppBuilder UseOpenIdConnectAuthentication(this IAppBuilder app, OpenIdConnectAuthenticationOptions options)
        {
            if (string.IsNullOrEmpty(options.SignInAsAuthenticationType))
            {
                options.SignInAsAuthenticationType = app.GetDefaultSignInAsAuthenticationType();
            }

            return app.Use(new OpenIdConnectAuthenticationMiddleware(options));
        }
    }
}
