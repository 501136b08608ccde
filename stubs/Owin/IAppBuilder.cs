// Stand-in for Owin.IAppBuilder (package Owin, not served here): the application builder that a
// startup class's Configuration(IAppBuilder) fills. Middleware is collected in order of Use and
// run by the host (stubs/Microsoft.Owin, OwinHttpModule).
using System.Collections.Generic;

namespace Owin
{
    public interface IAppBuilder
    {
        /// <summary>Values shared by the startup and the middleware (e.g. the default sign-in type).</summary>
        IDictionary<string, object> Properties { get; }

        /// <summary>Adds a middleware to the pipeline, after those added before.</summary>
        IAppBuilder Use(object middleware, params object[] args);
    }
}
