/*
 * Builds the OWIN authentication pipeline at startup, choosing one of two branches. Configuration
 * sends the app to ConfigurationAuth0 when Function.IsAuth0Enabled is set and to ConfigurationADFS
 * otherwise. Both branches make cookies the default sign-in type, register cookie authentication
 * with an eight-hour sliding expiry and a login path from GetLoginPath, and read endpoints and
 * client IDs from application settings. They then add OpenID Connect middleware whose notification
 * handlers adjust sign-in and logout messages. The ADFS branch adds OpenID Connect only when the
 * configured authentication mode is ADFS, and token values are logged only as a redacted marker.
 */
namespace FASTER.Application.MembershipProvider
{
    using System;
    using System.Configuration;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Web;
    using FASTER.Application.Common;
    using FASTER.Application.FieldConfiguration;
    using FASTER.Application.Security;
    using Microsoft.IdentityModel.Protocols.OpenIdConnect;
    using Microsoft.Owin;
    using Microsoft.Owin.Security.Cookies;
    using Microsoft.Owin.Security.OpenIdConnect;
    using Owin;
    using System.Collections.Generic;
    using System.Net.Http;
    using StringResources = Application.Common.StringResources;

    public class OwinOpenIDConnectStartup
    {
        /// <summary>
        /// Stands in for token values in debug messages so the tokens themselves are never logged.
        /// </summary>
        private const string RedactedToken = "[redacted]";

        public void Configuration(IAppBuilder app)
        {
            if (Function.IsAuth0Enabled)
            {
                this.ConfigurationAuth0(app);
                return;
            }

            this.ConfigurationADFS(app);
        }

        public void ConfigurationADFS(IAppBuilder app)
        {
            Function.Debug(StringResources.ConfigurationMethodStartMessage);

            // The stored authentication mode is an integer setting, later compared with the
            // ADFSAuthentication enum value.
            int authenticationType = Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.AuthenticationMode).Value);

            Function.Debug(StringResources.FetchAuthenticationModeMessage);

            string loginPath = GetLoginPath();

            Function.Debug(string.Format(StringResources.SetDefaultSignInAsAuthenticationTypeMessage, CookieAuthenticationDefaults.AuthenticationType));

            // External identities are signed in as cookie identities, so the cookie middleware
            // registered next is the one that keeps the session.
            app.SetDefaultSignInAsAuthenticationType(CookieAuthenticationDefaults.AuthenticationType);

            Function.Debug(StringResources.UseCookieAuthenticationMessage);

            var provider = new CookieAuthProvider();

            // The cookie middleware is registered before OpenID Connect, keeping it earlier in the
            // OWIN pipeline; CookieAuthProvider renames the cookie at sign-in, and a 480-minute
            // expiry with sliding renewal keeps an active user signed in.
            app.UseCookieAuthentication(new CookieAuthenticationOptions
            {
                AuthenticationType = CookieAuthenticationDefaults.AuthenticationType,
                LoginPath = new PathString(loginPath),
                ExpireTimeSpan = TimeSpan.FromMinutes(480),
                SlidingExpiration = true,
                Provider = provider
            });

            // For any other mode only cookie authentication is set up, and the else branch just
            // logs.
            if (authenticationType.Equals(Convert.ToInt32(AuthenticationType.ADFSAuthentication)))
            {
                Function.Debug(StringResources.AuthenticationModeIsADFSDisplayMessage);

                Function.Debug(StringResources.FetchOpenIDConfigurationsMessage);

                var clientId = ApplicationSettings.GetBySetting(ApplicationSetting.ADFSClientID).Value;
                var issuerURL = ApplicationSettings.GetBySetting(ApplicationSetting.ADFSIssuerURL).Value;

                var hostName = ApplicationSettings.GetBySetting(ApplicationSetting.ADFSFasterHostNameURL);

                var applicationPath = HttpContext.Current.Request.ApplicationPath;
                // Redirect and post-logout URIs both point to the same handler under the host
                // setting joined with the request's application path, so this startup needs a live
                // HttpContext.
                var redirectUri = hostName.Value + applicationPath + "/Handlers/ADFSHandler.ashx";

                Function.Debug(string.Format(StringResources.OpenIDConfigurationDisplayMessage, clientId, issuerURL, hostName.Value, redirectUri));

                Function.Debug(StringResources.UseOpenIdConnectAuthenticationMessage);

                app.UseOpenIdConnectAuthentication(
                    new OpenIdConnectAuthenticationOptions
                    {
                        ClientId = clientId,
                        Authority = issuerURL,
                        RedirectUri = redirectUri,
                        PostLogoutRedirectUri = redirectUri,
                        Scope = "openid profile",
                        ResponseType = "code id_token",
                        TokenValidationParameters = new Microsoft.IdentityModel.Tokens.TokenValidationParameters
                        {
                            ValidateIssuer = false
                        },
                        Notifications = new OpenIdConnectAuthenticationNotifications
                        {
                            AuthorizationCodeReceived = (context) =>
                            {
                                Function.Debug(StringResources.LoginRequestCalledMessage);

                                Function.Debug(string.Format(StringResources.SetIdTokenMessage, RedactedToken));

                                var identity = new List<System.Security.Claims.Claim>();
                                // Wraps the raw ID token in a claim whose issuer values come from
                                // the first claim of the validated JWT, so that token must carry
                                // at least one claim.
                                var idtoken = new System.Security.Claims.Claim("id_token", context.ProtocolMessage.IdToken, null, context.JwtSecurityToken.Claims.First().Issuer, context.JwtSecurityToken.Claims.First().OriginalIssuer);
                                identity.Add(idtoken);

                                // A new identity is built from the ticket's identity plus the
                                // id_token claim, keeping its authentication type and name and
                                // role claim types, and the ticket is replaced with the same
                                // properties so the claim stays with the signed-in session.
                                System.Security.Claims.ClaimsIdentity id = new System.Security.Claims.ClaimsIdentity(context.AuthenticationTicket.Identity, identity, context.AuthenticationTicket.Identity.AuthenticationType, context.AuthenticationTicket.Identity.NameClaimType, context.AuthenticationTicket.Identity.RoleClaimType);
                                context.AuthenticationTicket = new Microsoft.Owin.Security.AuthenticationTicket(id, context.AuthenticationTicket.Properties);
                                return Task.FromResult(0);
                            },
                            RedirectToIdentityProvider = (context) =>
                            {
                                Function.Debug(StringResources.LogoutRequestCalledMessage);

                                // Only logout requests are changed; sign-in redirects go out
                                // unaltered.
                                if (context.ProtocolMessage.RequestType == OpenIdConnectRequestType.Logout)
                                {
                                    try
                                    {
                                        // Throws if the current principal's identity is not a
                                        // ZENNOTIAIdentity; the catch below then lets logout go on
                                        // without a hint.
                                        var identityProvider = (System.Threading.Thread.CurrentPrincipal.Identity as ZENNOTIAIdentity).OwinIDToken;
                                        if (!string.IsNullOrWhiteSpace(identityProvider))
                                        {
                                            Function.Debug(string.Format(StringResources.LogoutRequestIdTokenDisplayMessage, RedactedToken));
                                            // Sending the stored ID token as the hint tells the
                                            // provider which session to end.
                                            context.ProtocolMessage.IdTokenHint = identityProvider;
                                        }
                                    }
                                    catch
                                    {
                                        // Any exception here is swallowed and the logout redirect
                                        // still goes ahead, only without a hint.
                                        return Task.FromResult(0);
                                    }
                                }

                                return Task.FromResult(0);
                            }
                        }
                    });
            }
            else
            {
                Function.Debug(StringResources.AuthenticationModeDisplayMessage);
            }

            Function.Debug(StringResources.ConfigurationMethodEndMessage);
        }

        public void ConfigurationAuth0(IAppBuilder app)
        {
            // The extra true argument is passed on every debug call in this branch, as is
            // logForAuthenticationProvider in GetLoginPath.
            Function.Debug(StringResources.ConfigurationMethodStartMessage, true);

            var apiIdentifier = ApplicationSettings.GetBySetting(ApplicationSetting.AuthenticationProviderApiIdentifier).Value;
            Function.Debug(string.Format(StringResources.AuthenticationProviderApiIdentifier, apiIdentifier), true);
            // The API identifier must be an absolute URI, otherwise the Uri constructor throws and
            // startup stops here.
            Uri apiUri = new Uri(apiIdentifier);

            var auth0ClientId = ApplicationSettings.GetBySetting(ApplicationSetting.AuthenticationProviderClientIdentifier).Value;
            Function.Debug(string.Format(StringResources.Auth0ClientId, auth0ClientId), true);

            var hostName = ApplicationSettings.GetBySetting(ApplicationSetting.AuthenticationProviderApplicationHostName).Value;
            // The base URL always uses https, whatever scheme the current request has, and needs a
            // live HttpContext for the application path.
            var baseUrl = "https://" + hostName + HttpContext.Current.Request.ApplicationPath;

            var redirectUri = baseUrl + "/Handlers/AuthenticationProviderHandler.ashx";
            var postLogoutRedirectUri = baseUrl + "/login/";

            // Keeps only the scheme, host and port of the API identifier and drops any path or
            // query, and that value is used as the OpenID authority and as the logout endpoint
            // base.
            var authority = apiUri.GetLeftPart(UriPartial.Authority);
            var loginPath = GetLoginPath(true);

            Function.Debug(string.Format(StringResources.AuthenticationProviderConfigurationDisplayMessage,
                loginPath, authority, postLogoutRedirectUri, redirectUri, baseUrl),
                true);

            var organizationId = ApplicationSettings.GetBySetting(ApplicationSetting.AuthenticationProviderOrganizationID).Value;
            Function.Debug(string.Format(StringResources.AuthenticationProviderOrganizationId, organizationId), true);

            app.SetDefaultSignInAsAuthenticationType(CookieAuthenticationDefaults.AuthenticationType);
            Function.Debug(string.Format(StringResources.SetDefaultSignInAsAuthenticationTypeMessage, CookieAuthenticationDefaults.AuthenticationType), true);

            Function.Debug(StringResources.UseCookieAuthenticationMessage, true);
            // No CookieAuthProvider is attached here, so unlike the ADFS branch the cookie name is
            // not changed at sign-in.
            app.UseCookieAuthentication(new CookieAuthenticationOptions
            {
                AuthenticationType = CookieAuthenticationDefaults.AuthenticationType,
                LoginPath = new PathString(loginPath),
                ExpireTimeSpan = TimeSpan.FromMinutes(480),
                SlidingExpiration = true
            });

            Function.Debug(StringResources.AuthenticationProviderUseOpenIdConnectAuthentication, true);
            // The middleware is registered under its own authentication type name from the
            // resources, and "name" is mapped as the name claim so the identity's Name comes from
            // that token claim.
            app.UseOpenIdConnectAuthentication(new OpenIdConnectAuthenticationOptions
            {
                AuthenticationType = StringResources.Auth0,
                Authority = authority,
                ClientId = auth0ClientId,
                RedirectUri = redirectUri,
                PostLogoutRedirectUri = postLogoutRedirectUri,
                ResponseType = "code id_token token",
                Scope = "openid profile email",
                TokenValidationParameters = new Microsoft.IdentityModel.Tokens.TokenValidationParameters
                {
                    NameClaimType = "name",
                },

                Notifications = new OpenIdConnectAuthenticationNotifications
                {
                    RedirectToIdentityProvider = (notification) =>
                    {
                        Function.Debug(StringResources.Auth0RedirectToIdentityProvider, true);
                        // On sign-in redirects the organization ID read at startup is always sent,
                        // while the connection name is read from settings on each request.
                        if (notification.ProtocolMessage.RequestType == OpenIdConnectRequestType.Authentication)
                        {
                            Function.Debug(StringResources.AuthenticationProviderProtocolMessage, true);

                            // Set organization parameter in Protocol
                            var connectionName = ApplicationSettings.GetBySetting(ApplicationSetting.AuthenticationProviderConnectionName).Value;
                            notification.ProtocolMessage.SetParameter("organization", organizationId);
                            // The connection is left out only when the path contains "/login" and
                            // the query contains "loginscreen=true", both checked without regard
                            // to case; a request to "/Login/Default.aspx?LoginScreen=true" sends
                            // only the organization, while any other path sends both.
                            if (!(notification.OwinContext.Request.Path.HasValue &&
                                  notification.OwinContext.Request.Path.Value.ToLower().Contains("/login") &&
                                  notification.OwinContext.Request.QueryString.HasValue &&
                                  notification.OwinContext.Request.QueryString.Value.ToLower().Contains("loginscreen=true")))
                            {
                                notification.ProtocolMessage.SetParameter("connection", connectionName);
                            }
                        }
                        else if (notification.ProtocolMessage.RequestType == OpenIdConnectRequestType.Logout)
                        {
                            Function.Debug(StringResources.AuthenticationProviderlogout, true);

                            // Redirect to IDP to perform logout and return back to FASTER.
                            string endSessionEndpoint = authority
                             + "/v2/logout?client_id=" + auth0ClientId;

                            var postLogoutUri = notification.ProtocolMessage.PostLogoutRedirectUri;
                            Function.Debug(String.Format(StringResources.AuthenticationProviderpostLogoutUriReceived, postLogoutUri), true);
                            if (!String.IsNullOrEmpty(postLogoutUri))
                            {
                                if (postLogoutUri.StartsWith("/"))
                                {
                                    var request = notification.Request;
                                    postLogoutUri = request.Scheme + "://" +
                                                    request.Host +
                                                    request.PathBase +
                                                    postLogoutUri;
                                    Function.Debug(String.Format(StringResources.AuthenticationProviderpostLogoutUriReceived, postLogoutUri), true);
                                }

                                // The return address is escaped so its own characters cannot break
                                // the query string; with no post-logout URI the redirect carries
                                // only the client ID.
                                endSessionEndpoint = endSessionEndpoint + "&returnTo=" +
                                   Uri.EscapeDataString(postLogoutUri);
                            }

                            Function.Debug(String.Format(StringResources.AuthenticationProviderLogoutUri, endSessionEndpoint), true);
                            notification.Response.Redirect(endSessionEndpoint);
                            // Marking the response handled stops the middleware from sending its
                            // own logout redirect, so the manual redirect above is the one the
                            // browser follows.
                            notification.HandleResponse();
                            Function.Debug(StringResources.AuthenticationProviderHandleResponse, true);
                        }

                        return Task.FromResult(0);
                    },
                }
            });

            Function.Debug(StringResources.ConfigurationMethodEndMessage, true);
        }

        private static string GetLoginPath(bool logForAuthenticationProvider = false)
        {
            Function.Debug(StringResources.GetLoginPathMessage, logForAuthenticationProvider);

            // WebsiteName must be present, since Equals is called on it directly; its value is
            // compared without regard to case.
            string prefix = ConfigurationManager.AppSettings["WebsiteName"];
            string loginPath = string.Empty;

            if (prefix.Equals("FASTERWeb", StringComparison.OrdinalIgnoreCase))
            {
                loginPath = "/LoginRequired.aspx";
            }
            else if (prefix.Equals("FASTERTech", StringComparison.OrdinalIgnoreCase))
            {
                loginPath = "/Login/Default.aspx";
            }

            Function.Debug(string.Format(StringResources.LoginPathDisplayMessage, loginPath, prefix), logForAuthenticationProvider);

            // A website name other than the two recognised ones returns an empty path, which the
            // cookie options then use as the login path.
            return loginPath;
        }
    }
}
