<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Import Namespace="System.Web.Security" %>
<%@ Import Namespace="FASTER.MembershipProvider" %>
<%@ Import Namespace="FASTER.Application.Common" %>
<%@ Import Namespace="FASTER.Application.FieldConfiguration" %>
<script runat="server">
    // With AuthenticationMode = ADFSAuthentication users sign in at the identity server, through
    // the handler at the sign-in's redirect address (OwinOpenIDConnectStartup).
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.AuthenticationMode).Value).Equals(Convert.ToInt32(AuthenticationType.ADFSAuthentication)))
        {
            Response.Redirect("~/Handlers/ADFSHandler.ashx");
        }
    }

    // Signs in through the membership provider: ValidateUser checks the password
    // (ZENNOTIAPrincipal.Login), keeps the principal in Session["CslaPrincipal"] and counts a
    // failure; the OWIN cookie then marks the browser as signed in.
    protected void LoginButton_Click(object sender, EventArgs e)
    {
        if (Membership.ValidateUser(UserName.Text, Password.Text))
        {
            ZENNOTIAMembershipProvider.DoOwinSignInForFormsAuthentication();
            string returnUrl = Request.QueryString["ReturnUrl"];
            Response.Redirect(!string.IsNullOrEmpty(returnUrl) && returnUrl.StartsWith("/") && !returnUrl.StartsWith("//") ? returnUrl : "~/Default.aspx");
        }
        else
        {
            Message.Text = "The user name or password is incorrect.";
        }
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Sign in</title></head>
<body>
    <form id="LoginForm" runat="server">
        <h1>Sign in</h1>
        <p><asp:Label runat="server" AssociatedControlID="UserName" Text="User name" />
           <asp:TextBox ID="UserName" runat="server" /></p>
        <p><asp:Label runat="server" AssociatedControlID="Password" Text="Password" />
           <asp:TextBox ID="Password" runat="server" TextMode="Password" /></p>
        <p><asp:Button ID="LoginButton" runat="server" Text="Sign in" OnClick="LoginButton_Click" /></p>
        <p><asp:Label ID="Message" runat="server" CssClass="error" /></p>
    </form>
</body>
</html>
