<%@ Page Language="C#" AutoEventWireup="true" %>
<script runat="server">
    // The cookie sign-in's login path (OwinOpenIDConnectStartup): sends the user on to the sign-in page.
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Redirect("~/Login/Default.aspx" + Request.Url.Query);
    }
</script>
