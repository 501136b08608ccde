<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Import Namespace="FASTER.Application.Security" %>
<script runat="server">
    // Signs out: the principal, the session and the sign-in cookie.
    protected void Page_Load(object sender, EventArgs e)
    {
        ZENNOTIAPrincipal.Logout();
        Session.Abandon();
        Context.GetOwinContext().Authentication.SignOut(Microsoft.Owin.Security.Cookies.CookieAuthenticationDefaults.AuthenticationType);
        Response.Redirect("~/Login/Default.aspx");
    }
</script>
