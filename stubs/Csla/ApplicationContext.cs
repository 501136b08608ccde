// Stands in for CSLA .NET (Csla.ApplicationContext): written from the project's calls.
using System;
using System.Collections.Specialized;
using System.Security.Principal;
using System.Threading;
using System.Web;

namespace Csla
{
    /// <summary>Per-request (web) or per-thread values.</summary>
    [Serializable]
    public class ContextDictionary : HybridDictionary
    {
        public object GetValueOrNull(string key)
        {
            return Contains(key) ? this[key] : null;
        }
    }

    /// <summary>Where the current user and context dictionaries live.</summary>
    public interface IContextManager
    {
        bool IsValid { get; }
        IPrincipal GetUser();
        void SetUser(IPrincipal principal);
        ContextDictionary GetLocalContext();
        void SetLocalContext(ContextDictionary localContext);
        ContextDictionary GetClientContext();
        void SetClientContext(ContextDictionary clientContext);
        ContextDictionary GetGlobalContext();
        void SetGlobalContext(ContextDictionary globalContext);
    }

    /// <summary>Keeps the user in Thread.CurrentPrincipal and the dictionaries per thread.</summary>
    public class ApplicationContextManager : IContextManager
    {
        [ThreadStatic]
        private static ContextDictionary _localContext;
        [ThreadStatic]
        private static ContextDictionary _clientContext;
        [ThreadStatic]
        private static ContextDictionary _globalContext;

        public bool IsValid { get { return true; } }

        public IPrincipal GetUser()
        {
            return Thread.CurrentPrincipal;
        }

        public void SetUser(IPrincipal principal)
        {
            Thread.CurrentPrincipal = principal;
        }

        public ContextDictionary GetLocalContext() { return _localContext; }
        public void SetLocalContext(ContextDictionary localContext) { _localContext = localContext; }
        public ContextDictionary GetClientContext() { return _clientContext; }
        public void SetClientContext(ContextDictionary clientContext) { _clientContext = clientContext; }
        public ContextDictionary GetGlobalContext() { return _globalContext; }
        public void SetGlobalContext(ContextDictionary globalContext) { _globalContext = globalContext; }
    }

    /// <summary>Keeps the user in HttpContext.User and the dictionaries in HttpContext.Items (one web request).</summary>
    public class WebContextManager : IContextManager
    {
        private const string LocalContextName = "Csla.LocalContext";
        private const string ClientContextName = "Csla.ClientContext";
        private const string GlobalContextName = "Csla.GlobalContext";

        public bool IsValid { get { return HttpContext.Current != null; } }

        public IPrincipal GetUser()
        {
            return HttpContext.Current.User;
        }

        public void SetUser(IPrincipal principal)
        {
            HttpContext.Current.User = principal;
            Thread.CurrentPrincipal = principal;
        }

        public ContextDictionary GetLocalContext() { return (ContextDictionary)HttpContext.Current.Items[LocalContextName]; }
        public void SetLocalContext(ContextDictionary localContext) { HttpContext.Current.Items[LocalContextName] = localContext; }
        public ContextDictionary GetClientContext() { return (ContextDictionary)HttpContext.Current.Items[ClientContextName]; }
        public void SetClientContext(ContextDictionary clientContext) { HttpContext.Current.Items[ClientContextName] = clientContext; }
        public ContextDictionary GetGlobalContext() { return (ContextDictionary)HttpContext.Current.Items[GlobalContextName]; }
        public void SetGlobalContext(ContextDictionary globalContext) { HttpContext.Current.Items[GlobalContextName] = globalContext; }
    }

    /// <summary>The signed-in user and the context dictionaries of the current request or thread.</summary>
    public static class ApplicationContext
    {
        private static readonly IContextManager _threadContext = new ApplicationContextManager();
        private static readonly IContextManager _webContext = new WebContextManager();

        /// <summary>The web request's context manager, or null outside a web request.</summary>
        public static IContextManager WebContextManager
        {
            get { return _webContext.IsValid ? _webContext : null; }
        }

        public static IContextManager ContextManager
        {
            get { return WebContextManager ?? _threadContext; }
        }

        /// <summary>The current principal (HttpContext.User in a web request, else the thread's).</summary>
        public static IPrincipal User
        {
            get { return ContextManager.GetUser(); }
            set { ContextManager.SetUser(value); }
        }

        public static ContextDictionary LocalContext
        {
            get
            {
                var manager = ContextManager;
                var ctx = manager.GetLocalContext();
                if (ctx == null)
                {
                    ctx = new ContextDictionary();
                    manager.SetLocalContext(ctx);
                }
                return ctx;
            }
        }

        public static ContextDictionary ClientContext
        {
            get
            {
                var manager = ContextManager;
                var ctx = manager.GetClientContext();
                if (ctx == null)
                {
                    ctx = new ContextDictionary();
                    manager.SetClientContext(ctx);
                }
                return ctx;
            }
        }

        public static ContextDictionary GlobalContext
        {
            get
            {
                var manager = ContextManager;
                var ctx = manager.GetGlobalContext();
                if (ctx == null)
                {
                    ctx = new ContextDictionary();
                    manager.SetGlobalContext(ctx);
                }
                return ctx;
            }
        }

        public static void Clear()
        {
            ContextManager.SetLocalContext(null);
            ContextManager.SetClientContext(null);
            ContextManager.SetGlobalContext(null);
        }
    }
}
