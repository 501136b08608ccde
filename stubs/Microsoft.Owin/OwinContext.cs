// Stand-in for the request/response view of Katana's Microsoft.Owin (not served here): the OWIN
// context of one ASP.NET request, read from and written to System.Web's HttpContext.
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Infrastructure;

namespace Microsoft.Owin
{
    /// <summary>A request path, empty or starting with '/'.</summary>
    public struct PathString
    {
        public PathString(string value)
        {
            if (!string.IsNullOrEmpty(value) && value[0] != '/')
            {
                throw new ArgumentException("The path must start with '/': " + value, nameof(value));
            }

            this.Value = value;
        }

        public string Value { get; }

        public bool HasValue => !string.IsNullOrEmpty(this.Value);

        public override string ToString() => this.Value ?? string.Empty;
    }

    /// <summary>The host (and port) of a request.</summary>
    public struct HostString
    {
        public HostString(string value)
        {
            this.Value = value;
        }

        public string Value { get; }

        public override string ToString() => this.Value ?? string.Empty;
    }

    /// <summary>A query string without its leading '?'.</summary>
    public struct QueryString
    {
        public QueryString(string value)
        {
            this.Value = string.IsNullOrEmpty(value) ? value : value.TrimStart('?');
        }

        public string Value { get; }

        public bool HasValue => !string.IsNullOrEmpty(this.Value);

        public override string ToString() => this.HasValue ? "?" + this.Value : string.Empty;
    }

    /// <summary>Settings of a cookie written to the response.</summary>
    public class CookieOptions
    {
        public string Path { get; set; } = "/";

        public bool HttpOnly { get; set; } = true;

        public bool Secure { get; set; }

        public DateTime? Expires { get; set; }
    }

    /// <summary>The OWIN context of one request.</summary>
    public class OwinContext
    {
        public OwinContext(HttpContext httpContext, IList<AuthenticationMiddleware> pipeline)
        {
            this.HttpContext = httpContext ?? throw new ArgumentNullException(nameof(httpContext));
            this.Pipeline = pipeline ?? new List<AuthenticationMiddleware>();
            this.Request = new OwinRequest(httpContext.Request);
            this.Response = new OwinResponse(httpContext.Response);
            this.Authentication = new AuthenticationManager(this);
        }

        public HttpContext HttpContext { get; }

        /// <summary>The middleware the startup registered, in order.</summary>
        public IList<AuthenticationMiddleware> Pipeline { get; }

        public OwinRequest Request { get; }

        public OwinResponse Response { get; }

        public AuthenticationManager Authentication { get; }
    }

    public class OwinRequest
    {
        private readonly HttpRequest request;

        public OwinRequest(HttpRequest request)
        {
            this.request = request;
        }

        public string Scheme => this.request.Url.Scheme;

        public bool IsSecure => this.request.IsSecureConnection;

        public HostString Host => new HostString(this.request.Url.Authority);

        /// <summary>The application's virtual path, empty at the site root.</summary>
        public PathString PathBase
        {
            get
            {
                string appPath = this.request.ApplicationPath ?? string.Empty;
                return new PathString(appPath.TrimEnd('/'));
            }
        }

        /// <summary>The request path below <see cref="PathBase"/>.</summary>
        public PathString Path
        {
            get
            {
                string path = this.request.Path ?? string.Empty;
                string pathBase = this.PathBase.ToString();
                if (pathBase.Length > 0 && path.StartsWith(pathBase, StringComparison.OrdinalIgnoreCase))
                {
                    path = path.Substring(pathBase.Length);
                }

                return new PathString(path.Length == 0 ? "/" : path);
            }
        }

        public QueryString QueryString => new QueryString(this.request.Url.Query);
    }

    public class OwinResponse
    {
        private readonly HttpResponse response;

        public OwinResponse(HttpResponse response)
        {
            this.response = response;
        }

        public int StatusCode
        {
            get { return this.response.StatusCode; }
            set { this.response.StatusCode = value; }
        }

        /// <summary>Answers with a 302 to the location; the request goes on until the host ends it.</summary>
        public void Redirect(string location)
        {
            this.response.StatusCode = 302;
            this.response.RedirectLocation = location;
        }
    }
}
