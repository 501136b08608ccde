// Stand-in for the identity server the site's sign-in branch talks to (ADFS at the ADFSIssuerURL
// setting, or the hosted provider Auth0 at the authority of AuthenticationProviderApiIdentifier):
// a plain OpenID Connect server on 127.0.0.1, with the provider's user operations the security
// classes call (User.CallAuthenticationProviderApi). Under any path (the authority's own, e.g.
// /adfs) it serves
//   <path>/.well-known/openid-configuration  the discovery document,
//   <path>/keys                              its signing key (RSA, made at start) as a JWKS,
//   <path>/authorize                         signs in the user named by login_hint, else its own
//                                            user, and form-posts a code and an id_token (RS256,
//                                            aud = client_id, iss = the authority) to redirect_uri,
//   <path>/logout (Auth0: /v2/logout)        sends the browser on to the post-logout address,
//   POST <path>/api/users, /api/user_invitations  the hosted provider's middleware API
//                                            (AuthenticationProviderMiddlewareAPI): creates the
//                                            user of the body's Email and OrganizationID, or
//                                            invites it again; kept in UserOperations with the
//                                            request's credential, and the body sent back.
// No password is asked for.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using Microsoft.IdentityModel.Tokens;

namespace SignInStandIn
{
    public sealed class SignInServer : IDisposable
    {
        private const string Discovery = "/.well-known/openid-configuration";

        private readonly HttpListener listener = new HttpListener();
        private readonly RsaSecurityKey key = new RsaSecurityKey(RSA.Create(2048)) { KeyId = Guid.NewGuid().ToString("N") };
        private readonly string userName;

        /// <summary>Starts serving on 127.0.0.1:port; userName is signed in when a request names no user.</summary>
        public SignInServer(int port, string userName)
        {
            this.userName = userName;
            this.listener.Prefixes.Add("http://" + IPAddress.Loopback + ":" + port + "/");
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        /// <summary>The middleware API's user operations received, in order.</summary>
        public ConcurrentQueue<UserOperation> UserOperations { get; } = new ConcurrentQueue<UserOperation>();

        public void Dispose()
        {
            this.listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception) when (!this.listener.IsListening)
                {
                    return;
                }

                try
                {
                    this.Answer(context);
                }
                catch (Exception ex)
                {
                    Send(context.Response, 500, "text/plain", ex.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            string root = context.Request.Url.GetLeftPart(UriPartial.Authority);
            var query = context.Request.QueryString;
            if (path.EndsWith(Discovery, StringComparison.Ordinal))
            {
                string issuer = root + path.Substring(0, path.Length - Discovery.Length);
                Send(context.Response, 200, "application/json",
                    "{\"issuer\":\"" + issuer + "\",\"authorization_endpoint\":\"" + issuer + "/authorize\",\"jwks_uri\":\"" + issuer + "/keys\","
                    + "\"end_session_endpoint\":\"" + issuer + "/logout\",\"response_types_supported\":[\"code id_token\",\"code id_token token\"],"
                    + "\"response_modes_supported\":[\"form_post\"],\"subject_types_supported\":[\"public\"],\"id_token_signing_alg_values_supported\":[\"RS256\"]}");
            }
            else if (path.EndsWith("/keys", StringComparison.Ordinal))
            {
                RSAParameters rsa = this.key.Rsa.ExportParameters(false);
                Send(context.Response, 200, "application/json",
                    "{\"keys\":[{\"kty\":\"RSA\",\"use\":\"sig\",\"alg\":\"RS256\",\"kid\":\"" + this.key.KeyId + "\",\"n\":\""
                    + Base64UrlEncoder.Encode(rsa.Modulus) + "\",\"e\":\"" + Base64UrlEncoder.Encode(rsa.Exponent) + "\"}]}");
            }
            else if (path.EndsWith("/authorize", StringComparison.Ordinal))
            {
                string user = query["login_hint"] ?? this.userName;
                if (string.IsNullOrEmpty(query["client_id"]) || string.IsNullOrEmpty(query["redirect_uri"]) || string.IsNullOrEmpty(user))
                {
                    Send(context.Response, 400, "text/plain", "client_id, redirect_uri and a user (login_hint or the stand-in's user) are required.");
                    return;
                }

                // The claims the site reads: the name (ADFS: unique_name/upn, Auth0: name) and the
                // subject; the nonce is echoed when the request sent one.
                var claims = new Dictionary<string, object> { ["sub"] = user, ["unique_name"] = user, ["upn"] = user, ["name"] = user };
                if (query["nonce"] != null)
                {
                    claims["nonce"] = query["nonce"];
                }

                string idToken = new JwtSecurityTokenHandler().CreateEncodedJwt(new SecurityTokenDescriptor
                {
                    Issuer = root + path.Substring(0, path.Length - "/authorize".Length),
                    Audience = query["client_id"],
                    Claims = claims,
                    Expires = DateTime.UtcNow.AddMinutes(10),
                    SigningCredentials = new SigningCredentials(this.key, SecurityAlgorithms.RsaSha256)
                });

                var fields = new Dictionary<string, string> { ["code"] = Guid.NewGuid().ToString("N"), ["id_token"] = idToken, ["state"] = query["state"] };
                var page = new StringBuilder("<html><body onload=\"document.forms[0].submit()\"><form method=\"post\" action=\"")
                    .Append(WebUtility.HtmlEncode(query["redirect_uri"])).Append("\">");
                foreach (var field in fields)
                {
                    if (field.Value != null)
                    {
                        page.Append("<input type=\"hidden\" name=\"").Append(field.Key).Append("\" value=\"").Append(WebUtility.HtmlEncode(field.Value)).Append("\" />");
                    }
                }

                Send(context.Response, 200, "text/html", page.Append("<noscript><input type=\"submit\" value=\"Continue\" /></noscript></form></body></html>").ToString());
            }
            else if (path.EndsWith("/logout", StringComparison.Ordinal))
            {
                string back = query["post_logout_redirect_uri"] ?? query["returnTo"];
                if (back == null)
                {
                    Send(context.Response, 200, "text/plain", "Signed out.");
                    return;
                }

                context.Response.Redirect(back);
                context.Response.Close();
            }
            else if (context.Request.HttpMethod == "POST" && (path.EndsWith("/api/users", StringComparison.Ordinal) || path.EndsWith("/api/user_invitations", StringComparison.Ordinal)))
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var user = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(body);
                this.UserOperations.Enqueue(new UserOperation
                {
                    Operation = path.Substring(path.LastIndexOf("/api/", StringComparison.Ordinal) + 1),
                    Email = user["Email"],
                    OrganizationID = user["OrganizationID"],
                    Credential = context.Request.Headers["Authorization"]
                });
                Send(context.Response, path.EndsWith("/api/users", StringComparison.Ordinal) ? 201 : 200, "application/json", body);
            }
            else
            {
                Send(context.Response, 404, "text/plain", "Not found: " + path);
            }
        }

        private static void Send(HttpListenerResponse response, int status, string contentType, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }

    /// <summary>One call of the middleware API: api/users or api/user_invitations, for whom, with which credential.</summary>
    public sealed class UserOperation
    {
        public string Operation { get; set; }

        public string Email { get; set; }

        public string OrganizationID { get; set; }

        public string Credential { get; set; }
    }
}
