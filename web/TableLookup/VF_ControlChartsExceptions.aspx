<%@ Page Language="C#" AutoEventWireup="true" Inherits="FASTER.Application.TableLookup.VF_ControlChartsExceptions" Title="Table Lookup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Table Lookup</title></head>
<body>
    <form id="form1" runat="server">
        <p><a href="../Default.aspx">Home</a> | <a href="../Logout.aspx">Sign out</a></p>
        <h1>Control Chart Exceptions</h1>
        <telerik:RadGrid ID="RadGrid1" runat="server" DataSourceID="TLControlChartsDataSource" AutoGenerateColumns="false"
            AllowPaging="true" PageSize="20" AllowSorting="true"
            AllowAutomaticInserts="true" AllowAutomaticUpdates="true" AllowAutomaticDeletes="true"
            OnItemDataBound="RadGrid1_ItemDataBound" OnItemInserted="RadGrid1_ItemInserted"
            OnItemUpdated="RadGrid1_ItemUpdated" OnItemDeleted="RadGrid1_ItemDeleted">
            <MasterTableView DataKeyNames="ControlChartExceptionID" CommandItemDisplay="Top">
                <Columns>
                    <telerik:GridEditCommandColumn UniqueName="EditCommandColumn" />
                    <telerik:GridBoundColumn DataField="ControlChartExceptionID" HeaderText="ID" UniqueName="ControlChartExceptionID" ReadOnly="true" />
                    <telerik:GridBoundColumn DataField="ControlChartID" HeaderText="Control Chart ID" UniqueName="ControlChartID" />
                    <telerik:GridBoundColumn DataField="ControlChart" HeaderText="Control Chart" UniqueName="ControlChart" ReadOnly="true" />
                    <telerik:GridBoundColumn DataField="ExceptionCode" HeaderText="Exception" UniqueName="ExceptionCode" />
                    <telerik:GridBoundColumn DataField="ExceptionDesc" HeaderText="Description" UniqueName="ExceptionDesc" />
                    <telerik:GridBoundColumn DataField="IsObsolete" HeaderText="Obsolete" UniqueName="IsObsolete" />
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" UniqueName="DeleteColumn" ConfirmText="Delete this exception?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:SqlDataSource ID="TLControlChartsDataSource" runat="server"
            ConnectionString="<%$ ConnectionStrings:FasterDB %>" ProviderName="<%$ ConnectionStrings:FasterDB.ProviderName %>"
            SelectCommand="SELECT e.ControlChartExceptionID, e.ControlChartID, c.ControlChart, e.ExceptionCode, e.ExceptionDesc, e.IsObsolete FROM faster.TLControlChartsException e INNER JOIN faster.TLControlCharts c ON c.ControlChartID = e.ControlChartID ORDER BY c.ControlChart, e.ExceptionCode"
            InsertCommand="INSERT INTO faster.TLControlChartsException (ControlChartID, ExceptionCode, ExceptionDesc, IsObsolete) VALUES (@ControlChartID, @ExceptionCode, @ExceptionDesc, COALESCE(@IsObsolete, 0))"
            UpdateCommand="UPDATE faster.TLControlChartsException SET ControlChartID = @ControlChartID, ExceptionCode = @ExceptionCode, ExceptionDesc = @ExceptionDesc, IsObsolete = COALESCE(@IsObsolete, 0), ModifiedDate = CURRENT_TIMESTAMP WHERE ControlChartExceptionID = @ControlChartExceptionID"
            DeleteCommand="DELETE FROM faster.TLControlChartsException WHERE ControlChartExceptionID = @ControlChartExceptionID">
            <InsertParameters>
                <asp:Parameter Name="ControlChartID" Type="Int32" />
                <asp:Parameter Name="ExceptionCode" Type="String" />
                <asp:Parameter Name="ExceptionDesc" Type="String" />
                <asp:Parameter Name="IsObsolete" Type="Boolean" />
            </InsertParameters>
            <UpdateParameters>
                <asp:Parameter Name="ControlChartID" Type="Int32" />
                <asp:Parameter Name="ExceptionCode" Type="String" />
                <asp:Parameter Name="ExceptionDesc" Type="String" />
                <asp:Parameter Name="IsObsolete" Type="Boolean" />
                <asp:Parameter Name="ControlChartExceptionID" Type="Int32" />
            </UpdateParameters>
            <DeleteParameters>
                <asp:Parameter Name="ControlChartExceptionID" Type="Int32" />
            </DeleteParameters>
        </asp:SqlDataSource>
    </form>
</body>
</html>
