// Stands in for Telerik UI for ASP.NET AJAX (RadAjaxPanel, RadAjaxManager): written from the
// project's calls. Without the client library, both are plain containers that post back normally.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    internal static class FocusScript
    {
        /// <summary>Registers a start-up script that focuses the element with the given client ID.</summary>
        internal static void Register(Control owner, string clientId)
        {
            if (owner.Page == null || string.IsNullOrEmpty(clientId))
                return;
            string script = string.Format(
                "(function(){{var c=document.getElementById('{0}');if(c){{c.focus();}}}})();",
                HttpUtility.JavaScriptStringEncode(clientId));
            owner.Page.ClientScript.RegisterStartupScript(typeof(FocusScript), "Focus" + owner.UniqueID, script, true);
        }
    }

    /// <summary>A panel (div) around its content.</summary>
    public class RadAjaxPanel : Panel
    {
        public void FocusControl(string clientId)
        {
            FocusScript.Register(this, clientId);
        }
    }

    /// <summary>Renders nothing itself; holds the page-wide focus request.</summary>
    public class RadAjaxManager : Control
    {
        public void FocusControl(string clientId)
        {
            FocusScript.Register(this, clientId);
        }
    }

    /// <summary>A panel shown while a request runs; here a plain container.</summary>
    public class RadAjaxLoadingPanel : Panel
    {
    }
}
