/*
 * Code-behind for the control charts lookup grid page: Page_Load checks the user's rights, appends
 * the form label to the title and clears the data source's select parameters, and the grid events
 * turn errors from inserts, updates and deletes into on-page messages.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using FASTER.Application.Common;
using FASTER.Application.Security;



namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Summary description for VF_ControlCharts.
    /// </summary>
    public partial class VF_ControlCharts : System.Web.UI.Page
    {
        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            this.CheckUserRightsBasedOnSessionRole(FrameworkObject);
            this.Title = this.Title + " - " + TLControlChartsTable.FormLabel;
            TLControlChartsDataSource.SelectParameters.Clear();
        }

        #endregion

        #region e) Grid Events        
        protected void RadGrid1_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
        {     
            if (e.Item is GridEditableItem)
            {
                // Tags each editable row with its item index as its HTML id.
                e.Item.Attributes.Add("id", ((GridEditableItem)e.Item).ItemIndex.ToString());
            }
        }

        protected void RadGrid1_ItemInserted(object sender, Telerik.Web.UI.GridInsertedEventArgs e)
        {
            if (e.Exception != null)
            {
                // A handled error is not rethrown by the grid; only its message reaches the user.
                e.ExceptionHandled = true;
                this.ShowErrorMessage(e.Exception.Message);
            }
        }

        protected void RadGrid1_ItemUpdated(object sender, Telerik.Web.UI.GridUpdatedEventArgs e)
        {
            if (e.Exception != null)
            {
                e.ExceptionHandled = true;
                this.ShowErrorMessage(e.Exception.Message);
            }
        }

        protected void RadGrid1_ItemDeleted(object sender, Telerik.Web.UI.GridDeletedEventArgs e)
        {
            if (e.Exception != null)
            {
                e.ExceptionHandled = true;
                this.ShowErrorMessage(e.Exception.Message);
            }

            // Runs after every delete, passing whether the delete failed.
            this.CancelSearch(e.Exception != null);
        }
        #endregion
    }
}
