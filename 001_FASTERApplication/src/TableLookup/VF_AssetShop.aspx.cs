/*
 * Code-behind for the asset shop lookup grid page. Page_Load checks the user's rights and sets the
 * title, and on the first load hands the record text to the subsection membership control; before
 * rendering, the selected grid row's AssetShopID drives that control. Errors from inserting,
 * updating or deleting rows are caught in the grid's events and shown as messages instead of
 * propagating.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    public partial class VF_AssetShop : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            this.CheckUserRightsBasedOnSessionRole(FrameworkObject);
            this.Title = this.Title + " - " + TLAssetShopTable.FormLabel;
            // Parameters are cleared on every request, before the data source runs its select.
            AssetShopDataSource.SelectParameters.Clear();

            if (!Page.IsPostBack)
                SubsectionMembershipControl1.SetSubSectionByRecordIDText(this.RecordText);
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // With no selected row the subsection control is left as Page_Load set it.
            if (RadGrid1.MasterTableView.GetSelectedItems().Length > 0)
            {
                GridDataItem item = RadGrid1.MasterTableView.GetSelectedItems()[0] as GridDataItem;
                SubsectionMembershipControl1.OnPage_Load(Convert.ToString(item.GetDataKeyValue(TLAssetShopTable.AssetShopID.ToString())), this.AllowSubsectionEdit(FunctionTypeTable.TableLookup.ToString()));            
            }
            
        }

        protected void AssetShopDataSource_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
        {
            
        }

        protected void RadGrid1_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
        {     
            if (e.Item is GridEditableItem)
            {
                // Each editable row gets its item index as its HTML id.
                e.Item.Attributes.Add("id", ((GridEditableItem)e.Item).ItemIndex.ToString());
            }
        }

        protected void RadGrid1_ItemInserted(object sender, Telerik.Web.UI.GridInsertedEventArgs e)
        {
            if (e.Exception != null)
            {
                // Marking the exception handled keeps the grid from rethrowing it; the message is
                // shown on the page instead.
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
            // Clear out Parent Table Section's selected records.
            SubsectionMembershipControl1.SetSubSectionByRecordID("");
            // The subsection selection is cleared even when the delete failed, and the failure
            // flag is passed on to CancelSearch.
            this.CancelSearch(e.Exception != null);
        }
    }

}
