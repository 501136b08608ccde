using System.Security.Policy;

namespace FASTER.Application.Security
{
  /// <summary>
  /// Answers dashboard access questions for the current CSLA principal; every check returns false
  /// for an unauthenticated user before any cast is attempted.
  /// </summary>
  public class DashboardPermission
  {
    public static bool CanDomain()
    {
      return Csla.ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)Csla.ApplicationContext.User).CheckDomain(DomainName.Dashboard);
    }

    public static bool Check(DashboardPerm dashboardPerm)
    {
      // The short-circuit on IsAuthenticated keeps the cast to ZENNOTIAPrincipal from running for
      // anonymous users.
      return Csla.ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)Csla.ApplicationContext.User).CheckPermission(PermissionType.Dashboard, dashboardPerm, false);
    }
  }
}
