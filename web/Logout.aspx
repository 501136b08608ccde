<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Import Namespace="FASTER.Application.Security" %>
<script runat="server">
    // Signs out: the principal, the session and every sign-in of the OWIN start (the cookie; in ADFS
    // mode also the identity server, which sends the browser on to the sign-in's redirect address).
    protected void Page_Load(object sender, EventArgs e)
    {
        ZENNOTIAPrincipal.Logout();
        Session.Abandon();
        Context.GetOwinContext().Authentication.SignOut();
        if (Response.RedirectLocation == null)
        {
            Response.Redirect("~/Login/Default.aspx");
        }
    }
</script>
