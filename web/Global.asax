<%@ Application Language="C#" %>
<script runat="server">
    // The principal the membership provider kept in the session at sign-in is the request's user
    // (Csla.ApplicationContext.User), as the pages expect.
    void Application_AcquireRequestState(object sender, EventArgs e)
    {
        var principal = Context.Session == null ? null : Context.Session["CslaPrincipal"] as System.Security.Principal.IPrincipal;
        if (principal != null)
        {
            Csla.ApplicationContext.User = principal;
        }
    }
</script>
