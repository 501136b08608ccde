<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Import Namespace="FASTER.Application.Security" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        var principal = Csla.ApplicationContext.User as ZENNOTIAPrincipal;
        if (principal == null || !principal.Identity.IsAuthenticated)
        {
            Response.Redirect("~/Login/Default.aspx?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl));
            return;
        }
        UserLabel.Text = HttpUtility.HtmlEncode(principal.Identity.Name);
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Home</title></head>
<body>
    <p>Signed in as <asp:Literal ID="UserLabel" runat="server" />. <a href="Logout.aspx">Sign out</a></p>
    <ul>
        <li><a href="TableLookup/VF_AssetShop.aspx">Asset Shop</a></li>
        <li><a href="TableLookup/VF_ControlCharts.aspx">Control Charts</a></li>
        <li><a href="TableLookup/VF_ControlChartsExceptions.aspx">Control Chart Exceptions</a></li>
    </ul>
</body>
</html>
