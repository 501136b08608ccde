/*
 * Grants an API add-on permission only when the current Csla user is authenticated and its
 * principal's ApiAddOn permission check passes.
 */
using System.Security.Policy;

namespace FASTER.Application.Security
{
  public class ApiAddOnPermission
  {
    public static bool Check(ApiAddOnPerm apiAddOnPerm)
    {
      return Csla.ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)Csla.ApplicationContext.User).CheckPermission(PermissionType.ApiAddOn, apiAddOnPerm, false);
    }
  }
}
