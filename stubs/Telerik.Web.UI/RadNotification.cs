// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI.RadNotification): written from the
// project's calls.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// A message box: a div holding Text, rendered only in the response where Show() was called.
    /// ContentIcon becomes a CSS class; AutoCloseDelay (milliseconds, 0 = stays open) hides it from
    /// script after the delay.
    /// </summary>
    public class RadNotification : WebControl
    {
        private bool _shown;

        public RadNotification() : base(HtmlTextWriterTag.Div)
        {
        }

        public string Text
        {
            get { return (string)ViewState["Text"] ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        public string ContentIcon
        {
            get { return (string)ViewState["ContentIcon"] ?? "info"; }
            set { ViewState["ContentIcon"] = value; }
        }

        public int AutoCloseDelay
        {
            get { return (int?)ViewState["AutoCloseDelay"] ?? 3000; }
            set { ViewState["AutoCloseDelay"] = value; }
        }

        public void Show()
        {
            _shown = true;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, ("RadNotification " + ContentIcon + " " + CssClass).Trim());
            writer.AddAttribute("role", "alert");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!_shown)
                return;
            base.Render(writer);
            if (AutoCloseDelay > 0)
            {
                writer.Write(string.Format(
                    "<script type=\"text/javascript\">setTimeout(function(){{var n=document.getElementById('{0}');if(n){{n.style.display='none';}}}},{1});</script>",
                    HttpUtility.JavaScriptStringEncode(ClientID), AutoCloseDelay));
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.WriteEncodedText(Text);
        }
    }
}
