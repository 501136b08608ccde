// Stand-in for Katana's Microsoft.Owin.Security.Notifications (not served here): what a
// middleware hands to the application's notification callbacks.
namespace Microsoft.Owin.Security.Notifications
{
    public class BaseNotification<TOptions>
    {
        public BaseNotification(OwinContext context, TOptions options)
        {
            this.OwinContext = context;
            this.Options = options;
        }

        public OwinContext OwinContext { get; }

        public OwinRequest Request => this.OwinContext.Request;

        public OwinResponse Response => this.OwinContext.Response;

        public TOptions Options { get; }

        /// <summary>True once the callback answered the request itself.</summary>
        public bool HandledResponse { get; private set; }

        public void HandleResponse()
        {
            this.HandledResponse = true;
        }
    }

    public class RedirectToIdentityProviderNotification<TMessage, TOptions> : BaseNotification<TOptions>
    {
        public RedirectToIdentityProviderNotification(OwinContext context, TOptions options)
            : base(context, options)
        {
        }

        public TMessage ProtocolMessage { get; set; }
    }
}
