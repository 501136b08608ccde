<%@ Page Language="C#" AutoEventWireup="true" Inherits="FASTER.Application.TableLookup.VF_AssetShop" Title="Table Lookup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Table Lookup</title></head>
<body>
    <form id="form1" runat="server">
        <p><a href="../Default.aspx">Home</a> | <a href="../Logout.aspx">Sign out</a></p>
        <h1>Asset Shop</h1>
        <telerik:RadGrid ID="RadGrid1" runat="server" DataSourceID="AssetShopDataSource" AutoGenerateColumns="false"
            AllowPaging="true" PageSize="20" AllowSorting="true"
            AllowAutomaticInserts="true" AllowAutomaticUpdates="true" AllowAutomaticDeletes="true"
            OnItemDataBound="RadGrid1_ItemDataBound" OnItemInserted="RadGrid1_ItemInserted"
            OnItemUpdated="RadGrid1_ItemUpdated" OnItemDeleted="RadGrid1_ItemDeleted">
            <ClientSettings>
                <Selecting AllowRowSelect="true" />
            </ClientSettings>
            <MasterTableView DataKeyNames="AssetShopID" CommandItemDisplay="Top">
                <Columns>
                    <telerik:GridEditCommandColumn UniqueName="EditCommandColumn" />
                    <telerik:GridBoundColumn DataField="AssetShopID" HeaderText="ID" UniqueName="AssetShopID" ReadOnly="true" />
                    <telerik:GridBoundColumn DataField="AssetShop" HeaderText="Asset Shop" UniqueName="AssetShop" />
                    <telerik:GridBoundColumn DataField="AssetShopDesc" HeaderText="Description" UniqueName="AssetShopDesc" />
                    <telerik:GridBoundColumn DataField="IsObsolete" HeaderText="Obsolete" UniqueName="IsObsolete" />
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" UniqueName="DeleteColumn" ConfirmText="Delete this asset shop?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:SqlDataSource ID="AssetShopDataSource" runat="server"
            ConnectionString="<%$ ConnectionStrings:FasterDB %>" ProviderName="<%$ ConnectionStrings:FasterDB.ProviderName %>"
            OnSelecting="AssetShopDataSource_Selecting"
            SelectCommand="SELECT AssetShopID, AssetShop, AssetShopDesc, IsObsolete FROM faster.TLAssetShop ORDER BY AssetShop"
            InsertCommand="INSERT INTO faster.TLAssetShop (AssetShop, AssetShopDesc, IsObsolete) VALUES (@AssetShop, @AssetShopDesc, COALESCE(@IsObsolete, 0))"
            UpdateCommand="UPDATE faster.TLAssetShop SET AssetShop = @AssetShop, AssetShopDesc = @AssetShopDesc, IsObsolete = COALESCE(@IsObsolete, 0), ModifiedDate = CURRENT_TIMESTAMP WHERE AssetShopID = @AssetShopID"
            DeleteCommand="DELETE FROM faster.TLAssetShop WHERE AssetShopID = @AssetShopID">
            <InsertParameters>
                <asp:Parameter Name="AssetShop" Type="String" />
                <asp:Parameter Name="AssetShopDesc" Type="String" />
                <asp:Parameter Name="IsObsolete" Type="Boolean" />
            </InsertParameters>
            <UpdateParameters>
                <asp:Parameter Name="AssetShop" Type="String" />
                <asp:Parameter Name="AssetShopDesc" Type="String" />
                <asp:Parameter Name="IsObsolete" Type="Boolean" />
                <asp:Parameter Name="AssetShopID" Type="Int32" />
            </UpdateParameters>
            <DeleteParameters>
                <asp:Parameter Name="AssetShopID" Type="Int32" />
            </DeleteParameters>
        </asp:SqlDataSource>
        <faster:SubsectionMembershipControl ID="SubsectionMembershipControl1" runat="server" />
    </form>
</body>
</html>
