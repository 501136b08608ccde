/*
 * Answers integrations permission questions for the current Csla user. Each method short-circuits
 * on IsAuthenticated before casting the user to ZENNOTIAPrincipal, so anonymous callers get false.
 * The principal then does the domain or permission check.
 */
using System.Security.Policy;

namespace FASTER.Application.Security
{
  public class IntegrationsPermission
  {
    public static bool CanDomain()
    {
      return Csla.ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)Csla.ApplicationContext.User).CheckDomain(DomainName.Integrations);
    }

    public static bool Check(IntegrationsPerm integrationsPerm, bool isCUPermissionCheck = false)
    {
      return Csla.ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)Csla.ApplicationContext.User).CheckPermission(PermissionType.Integrations, integrationsPerm, isCUPermissionCheck);
    }

    /// <summary>
    /// Checks the permission against one named organization through the principal's Organization
    /// permission path, not the Integrations permission type.
    /// </summary>
    public static bool Check(IntegrationsPerm integrationsPerm, string organization)
    {
      return Csla.ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)Csla.ApplicationContext.User).CheckPermission(organization, PermissionType.Organization, integrationsPerm);
    }
  }
}
