/*
 * Twelve permission scopes numbered 0 to 11; Organization is 0 and Home is 4.
 */
namespace FASTER.Application.Security
{
    public enum PermissionType
    {
        Organization = 0,
        Storeroom,
        MaintShop,
        FuelSite,
        Home,
        Accounting,
        Reports,
        Setup,
        Vendors,
        Dashboard,
        Integrations,
        ApiAddOn
    }
}
