// Stands in for Telerik UI for ASP.NET AJAX (RadSplitter, RadPane, RadSplitBar): written from the
// project's calls. The splitter and its panes render as divs; the bar as an empty div.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class RadSplitter : Panel
    {
        /// <summary>Name of a client function called once the page has loaded.</summary>
        public string OnClientLoad
        {
            get { return (string)ViewState["OnClientLoad"] ?? string.Empty; }
            set { ViewState["OnClientLoad"] = value; }
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            if (!string.IsNullOrEmpty(OnClientLoad) && Page != null)
            {
                Page.ClientScript.RegisterStartupScript(typeof(RadSplitter), "Load" + UniqueID,
                    string.Format("if(typeof({0})==='function'){{try{{{0}();}}catch(er){{}}}}", OnClientLoad), true);
            }
        }
    }

    public class RadPane : Panel
    {
    }

    public class RadSplitBar : WebControl
    {
        public RadSplitBar() : base(HtmlTextWriterTag.Div)
        {
        }
    }
}
