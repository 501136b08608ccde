<%@ Page Language="C#" AutoEventWireup="true" Inherits="FASTER.Application.TableLookup.VF_ControlCharts" Title="Table Lookup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Table Lookup</title></head>
<body>
    <form id="form1" runat="server">
        <p><a href="../Default.aspx">Home</a> | <a href="../Logout.aspx">Sign out</a></p>
        <h1>Control Charts</h1>
        <telerik:RadGrid ID="RadGrid1" runat="server" DataSourceID="TLControlChartsDataSource" AutoGenerateColumns="false"
            AllowPaging="true" PageSize="20" AllowSorting="true"
            AllowAutomaticInserts="true" AllowAutomaticUpdates="true" AllowAutomaticDeletes="true"
            OnItemDataBound="RadGrid1_ItemDataBound" OnItemInserted="RadGrid1_ItemInserted"
            OnItemUpdated="RadGrid1_ItemUpdated" OnItemDeleted="RadGrid1_ItemDeleted">
            <MasterTableView DataKeyNames="ControlChartID" CommandItemDisplay="Top">
                <Columns>
                    <telerik:GridEditCommandColumn UniqueName="EditCommandColumn" />
                    <telerik:GridBoundColumn DataField="ControlChartID" HeaderText="ID" UniqueName="ControlChartID" ReadOnly="true" />
                    <telerik:GridBoundColumn DataField="ControlChart" HeaderText="Control Chart" UniqueName="ControlChart" />
                    <telerik:GridBoundColumn DataField="ControlChartDesc" HeaderText="Description" UniqueName="ControlChartDesc" />
                    <telerik:GridBoundColumn DataField="LowerControlLimit" HeaderText="Lower Limit" UniqueName="LowerControlLimit" />
                    <telerik:GridBoundColumn DataField="UpperControlLimit" HeaderText="Upper Limit" UniqueName="UpperControlLimit" />
                    <telerik:GridBoundColumn DataField="IsObsolete" HeaderText="Obsolete" UniqueName="IsObsolete" />
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" UniqueName="DeleteColumn" ConfirmText="Delete this control chart?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:SqlDataSource ID="TLControlChartsDataSource" runat="server"
            ConnectionString="<%$ ConnectionStrings:FasterDB %>" ProviderName="<%$ ConnectionStrings:FasterDB.ProviderName %>"
            SelectCommand="SELECT ControlChartID, ControlChart, ControlChartDesc, LowerControlLimit, UpperControlLimit, IsObsolete FROM faster.TLControlCharts ORDER BY ControlChart"
            InsertCommand="INSERT INTO faster.TLControlCharts (ControlChart, ControlChartDesc, LowerControlLimit, UpperControlLimit, IsObsolete) VALUES (@ControlChart, @ControlChartDesc, @LowerControlLimit, @UpperControlLimit, COALESCE(@IsObsolete, 0))"
            UpdateCommand="UPDATE faster.TLControlCharts SET ControlChart = @ControlChart, ControlChartDesc = @ControlChartDesc, LowerControlLimit = @LowerControlLimit, UpperControlLimit = @UpperControlLimit, IsObsolete = COALESCE(@IsObsolete, 0), ModifiedDate = CURRENT_TIMESTAMP WHERE ControlChartID = @ControlChartID"
            DeleteCommand="DELETE FROM faster.TLControlCharts WHERE ControlChartID = @ControlChartID">
            <InsertParameters>
                <asp:Parameter Name="ControlChart" Type="String" />
                <asp:Parameter Name="ControlChartDesc" Type="String" />
                <asp:Parameter Name="LowerControlLimit" Type="Decimal" />
                <asp:Parameter Name="UpperControlLimit" Type="Decimal" />
                <asp:Parameter Name="IsObsolete" Type="Boolean" />
            </InsertParameters>
            <UpdateParameters>
                <asp:Parameter Name="ControlChart" Type="String" />
                <asp:Parameter Name="ControlChartDesc" Type="String" />
                <asp:Parameter Name="LowerControlLimit" Type="Decimal" />
                <asp:Parameter Name="UpperControlLimit" Type="Decimal" />
                <asp:Parameter Name="IsObsolete" Type="Boolean" />
                <asp:Parameter Name="ControlChartID" Type="Int32" />
            </UpdateParameters>
            <DeleteParameters>
                <asp:Parameter Name="ControlChartID" Type="Int32" />
            </DeleteParameters>
        </asp:SqlDataSource>
    </form>
</body>
</html>
