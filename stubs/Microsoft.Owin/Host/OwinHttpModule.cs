// Stand-in for Katana's Microsoft.Owin.Host.SystemWeb (not served here): runs the startup class
// named by the appSetting owin:AppStartup ("Namespace.Type, Assembly"; its Configuration(IAppBuilder)
// is called once, on the first request) and the middleware it registered, inside ASP.NET.
// Registered in web.config as an HTTP module:
//   type="Microsoft.Owin.Host.SystemWeb.OwinHttpModule, Microsoft.Owin"
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Web;
using Microsoft.Owin;
using Microsoft.Owin.Builder;
using Microsoft.Owin.Host.SystemWeb;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Infrastructure;

namespace Microsoft.Owin.Host.SystemWeb
{
    public sealed class OwinHttpModule : IHttpModule
    {
        public const string AppStartupSetting = "owin:AppStartup";
        private static readonly object SyncRoot = new object();
        private static IList<AuthenticationMiddleware> pipeline;

        /// <summary>The middleware of the startup class, built on first use.</summary>
        internal static IList<AuthenticationMiddleware> Pipeline
        {
            get
            {
                if (pipeline == null)
                {
                    lock (SyncRoot)
                    {
                        if (pipeline == null)
                        {
                            pipeline = Build();
                        }
                    }
                }

                return pipeline;
            }
        }

        public void Init(HttpApplication application)
        {
            // Katana runs the whole OWIN pipeline within the integrated pipeline's stages; this
            // stub runs only authentication middleware, answering and authenticating at
            // AuthenticateRequest and challenging a 401 at EndRequest.
            application.AuthenticateRequest += OnAuthenticateRequest;
            application.EndRequest += OnEndRequest;
        }

        public void Dispose()
        {
        }

        private static IList<AuthenticationMiddleware> Build()
        {
            string typeName = ConfigurationManager.AppSettings[AppStartupSetting];
            // When this setting is missing, Katana also looks for OwinStartupAttribute or a class
            // named Startup; this stub throws instead.
            if (string.IsNullOrWhiteSpace(typeName))
            {
                throw new InvalidOperationException("No OWIN startup: the appSetting " + AppStartupSetting + " is not set.");
            }

            Type startupType = Type.GetType(typeName, false)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null)
                ?? System.Web.Compilation.BuildManager.GetType(typeName, true);
            var builder = new AppBuilder();
            object startup = Activator.CreateInstance(startupType);
            startupType.GetMethod("Configuration", new[] { typeof(global::Owin.IAppBuilder) }).Invoke(startup, new object[] { builder });
            return builder.Middleware.AsReadOnly();
        }

        private static void OnAuthenticateRequest(object sender, EventArgs e)
        {
            var application = (HttpApplication)sender;
            OwinContext context = application.Context.GetOwinContext();
            foreach (AuthenticationMiddleware middleware in context.Pipeline)
            {
                if (middleware.Invoke(context))
                {
                    application.CompleteRequest();
                    return;
                }
            }

            foreach (AuthenticationMiddleware middleware in context.Pipeline)
            {
                AuthenticationTicket ticket = middleware.Authenticate(context);
                if (ticket != null)
                {
                    var principal = new ClaimsPrincipal(ticket.Identity);
                    application.Context.User = principal;
                    Thread.CurrentPrincipal = principal;
                    return;
                }
            }
        }

        /// <summary>A 401 goes to the last-registered middleware that answers it.</summary>
        private static void OnEndRequest(object sender, EventArgs e)
        {
            var application = (HttpApplication)sender;
            if (application.Response.StatusCode != 401)
            {
                return;
            }

            OwinContext context = application.Context.GetOwinContext();
            foreach (AuthenticationMiddleware middleware in context.Pipeline.Reverse())
            {
                if (middleware.Challenge(context))
                {
                    return;
                }
            }
        }
    }
}

namespace System.Web
{
    public static class HttpContextExtensions
    {
        private const string OwinContextKey = "owin.Context";

        /// <summary>The OWIN context of the request, made on first use.</summary>
        public static OwinContext GetOwinContext(this HttpContext context)
        {
            // Katana's GetOwinContext throws when the request has no OWIN environment; this stub
            // makes the context on first use, building the pipeline if needed.
            var owinContext = context.Items[OwinContextKey] as OwinContext;
            if (owinContext == null)
            {
                owinContext = new OwinContext(context, OwinHttpModule.Pipeline);
                context.Items[OwinContextKey] = owinContext;
            }

            return owinContext;
        }
    }
}
