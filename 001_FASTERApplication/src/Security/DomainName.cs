/*
 * Eleven domains numbered 0 to 10; Home is 0 here but 4 in PermissionType.
 */
namespace FASTER.Application.Security
{
    public enum DomainName
    {
        Home = 0,
        Assets,
        Inventory,
        Maintenance,
        Fuel,
        Accounting,
        Reports,
        Setup,
        Vendors,
        Dashboard,
        Integrations
    }
}
