// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI.RadLabel): written from the project's calls.
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>A label rendered as a span holding its Text.</summary>
    public class RadLabel : Label
    {
    }
}
