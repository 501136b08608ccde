using System;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using Csla;
using FASTER.Application.Security;
using Telerik.Web.UI;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Rights and message helpers for pages that derive from Page directly rather than from
    /// PageHandler (the table-lookup pages); they follow PageHandler's sign-in and no-permission
    /// pages.
    /// </summary>
    public static class PageExtensions
    {
        private static readonly string _loginUrl = "~/Login";
        private static readonly string _NoPermissionUrl = "~/Domains/Home/NoPermission.aspx";

        /// <summary>
        /// Takes the principal kept in the session at sign-in and sends the user to the sign-in page
        /// when there is none, or to the no-permission page when its roles do not grant the domain.
        /// </summary>
        public static void CheckUserRightsBasedOnSessionRole(this Page page, DomainName frameworkObject)
        {
            IPrincipal sessionPrincipal = page.Session == null ? null : page.Session["CslaPrincipal"] as IPrincipal;
            if (sessionPrincipal != null)
            {
                ApplicationContext.User = sessionPrincipal;
            }

            ZENNOTIAPrincipal principal = ApplicationContext.User as ZENNOTIAPrincipal;
            if (principal == null || !principal.Identity.IsAuthenticated)
            {
                page.Response.Redirect(_loginUrl + "?ReturnUrl=" + HttpUtility.UrlEncode(page.Request.RawUrl));
                return;
            }

            if (!principal.CheckDomain(frameworkObject))
            {
                page.Response.Redirect(_NoPermissionUrl);
            }
        }

        /// <summary>
        /// Shows the message in a browser alert once the page has loaded.
        /// </summary>
        public static void ShowErrorMessage(this Page page, string message)
        {
            string script = string.Format("alert('{0}');", HttpUtility.JavaScriptStringEncode(message ?? string.Empty));
            page.ClientScript.RegisterStartupScript(typeof(PageExtensions), "ShowErrorMessage", script, true);
        }

        /// <summary>
        /// Subsection membership is edited under the rights of the area the function belongs to:
        /// table lookups belong to Setup. Unknown function types may not edit.
        /// </summary>
        public static bool AllowSubsectionEdit(this Page page, string functionType)
        {
            FunctionTypeTable type;
            if (!Enum.TryParse(functionType, out type))
            {
                return false;
            }

            switch (type)
            {
                case FunctionTypeTable.TableLookup:
                    return SetupPermission.CanDomain();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Ends the current search after a delete: the grids' selected rows are cleared, unless the
        /// delete failed and the row is still there.
        /// </summary>
        public static void CancelSearch(this Page page, bool hasError)
        {
            if (hasError)
            {
                return;
            }

            ClearGridSelection(page);
        }

        private static void ClearGridSelection(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                RadGrid grid = control as RadGrid;
                if (grid != null)
                {
                    grid.MasterTableView.ClearSelectedItems();
                }
                else if (control.HasControls())
                {
                    ClearGridSelection(control);
                }
            }
        }
    }
}
