/*
 * Static permission checks grouped by application area, each reading the current principal from
 * ApplicationContext.User. CanDomain asks the principal whether the user may use an area. The
 * Check overloads ask for one permission value, either by permission type alone or scoped to a
 * named organization, storeroom or fuel site, or to a maintenance shop id. Except for the two
 * membership helpers on MaintenancePermission, every method tests IsAuthenticated first, and &&
 * stops before the cast, so an anonymous user gets false instead of a cast failure. An
 * authenticated principal that is not a ZENNOTIAPrincipal makes the cast throw.
 */
using System.Linq;

using Csla;

namespace FASTER.Application.Security
{
    /// <summary>
    /// The unscoped Check tests PermissionType.Accounting, but the overload with an organization
    /// tests PermissionType.Organization.
    /// </summary>
    public class AccountingPermission
    {
        #region Authorization Rules

        public static bool CanDomain()
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckDomain(DomainName.Accounting);
        }

        /// <summary>
        /// Every unscoped Check in this file passes false as the third argument unchanged; its
        /// effect is decided inside CheckPermission.
        /// </summary>
        public static bool Check(AccountingPerm accountingPerm)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.Accounting, accountingPerm, false);
        }

        /// <summary>
        /// Adding a scope argument switches to the other CheckPermission form, which takes the
        /// scope value first and the permission type second.
        /// </summary>
        public static bool Check(AccountingPerm accountingPerm, string organization)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(organization, PermissionType.Organization, accountingPerm);
        }
        #endregion
    }
    /// <summary>
    /// Both Check overloads test PermissionType.Organization, one without a named organization and
    /// one with it.
    /// </summary>
    public class AssetPermission
    {
        #region Authorization Rules

        public static bool CanDomain()
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckDomain(DomainName.Assets);
        }

        public static bool Check(AssetPerm assetPerm)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.Organization, assetPerm, false);
        }

        public static bool Check(AssetPerm assetPerm, string organization)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(organization, PermissionType.Organization, assetPerm);
        }
        #endregion
    }
    public class FuelPermission
    {
        #region Authorization Rules

        public static bool CanDomain()
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckDomain(DomainName.Fuel);
        }

        public static bool Check(FuelPerm fuelPerm)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.FuelSite, fuelPerm, false);
        }

        /// <summary>
        /// Scoped by a fuel-site string under PermissionType.FuelSite.
        /// </summary>
        public static bool Check(FuelPerm fuelPerm, string fuelSite)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(fuelSite, PermissionType.FuelSite, fuelPerm);
        }
        #endregion
    }
    /// <summary>
    /// Offers only CanDomain and an unscoped Check; there is no scoped overload.
    /// </summary>
    public class HomePermission
    {
        #region Authorization Rules

        public static bool CanDomain()
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckDomain(DomainName.Home);
        }

        public static bool Check(HomePerm homePerm)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.Home, homePerm, false);
        }
        #endregion
    }
    public class MaintenancePermission
    {
        #region Authorization Rules

        public static bool CanDomain()
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckDomain(DomainName.Maintenance);
        }

        public static bool Check(MaintenancePerm maintenancePerm)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.MaintShop, maintenancePerm, false);
        }

        /// <summary>
        /// Unlike the string-scoped overloads in the other classes, this one passes an int shop id.
        /// </summary>
        public static bool Check(MaintenancePerm maintenancePerm, int maintShopID)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(maintShopID, PermissionType.MaintShop, maintenancePerm);
        }

        /// <summary>
        /// Has no IsAuthenticated guard; the cast throws if the identity is not a ZENNOTIAIdentity.
        /// Only tests membership in the user's shop list.
        /// </summary>
        public static bool CheckMaintenanceShop(int maintShopID)
        {
            // Compares ids with int.Equals, so an empty MaintShopList gives false.
            return ((ZENNOTIAIdentity)ApplicationContext.User.Identity).MaintShopList.Any(maintShop => maintShop.MaintShopID.Equals(maintShopID));
        }

        public static bool CheckOrganization(string organization)
        {
            // Like CheckMaintenanceShop, this has no authentication guard. Names are compared
            // ordinally, ignoring case, so "North" matches "NORTH", and a null argument matches
            // nothing.
            return ((ZENNOTIAIdentity)ApplicationContext.User.Identity).OrganizationList.Any(org => org.Organization.Equals(organization, System.StringComparison.OrdinalIgnoreCase));
        }
        #endregion
    }
    /// <summary>
    /// The overload is chosen by enum type: PartPerm and MaintenancePerm values are both tested
    /// against PermissionType.Storeroom, with or without a storeroom name.
    /// </summary>
    public class PartPermission
    {
        #region Authorization Rules

        public static bool CanDomain()
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckDomain(DomainName.Inventory);
        }

        public static bool Check(PartPerm partPerm)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.Storeroom, partPerm, false);
        }

        public static bool Check(MaintenancePerm maintenancePerm)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.Storeroom, maintenancePerm, false);
        }

        public static bool Check(PartPerm partPerm, string storeroom)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(storeroom, PermissionType.Storeroom, partPerm);
        }

        public static bool Check(MaintenancePerm maintenancePerm, string storeroom)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(storeroom, PermissionType.Storeroom, maintenancePerm);
        }
        #endregion
    }
    public class ReportPermission
    {
        #region Authorization Rules

        public static bool CanDomain()
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckDomain(DomainName.Reports);
        }

        /// <summary>
        /// Reports offer only an unscoped check under PermissionType.Reports.
        /// </summary>
        public static bool Check(ReportPerm reportPerm)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.Reports, reportPerm, false);
        }
        #endregion
    }
    public class SetupPermission
    {
        #region Authorization Rules

        public static bool CanDomain()
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckDomain(DomainName.Setup);
        }

        /// <summary>
        /// ApplyToUser.CanManageObject relies on this overload to test the SetupApplyToUserMappings
        /// permission.
        /// </summary>
        public static bool Check(SetupPerm setupPerm)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.Setup, setupPerm, false);
        }

        public static bool Check(PartPerm partPerm)
        {
            // Tests PermissionType.Storeroom, the same call that PartPermission.Check(PartPerm)
            // makes, so both return the same result.
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.Storeroom, partPerm, false);
        }
        #endregion
    }
    public class VendorPermission
    {
        #region Authorization Rules

        public static bool CanDomain()
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckDomain(DomainName.Vendors);
        }

        /// <summary>
        /// Vendors offer only an unscoped check under PermissionType.Vendors.
        /// </summary>
        public static bool Check(VendorPerm vendorPerm)
        {
            return ApplicationContext.User.Identity.IsAuthenticated && ((ZENNOTIAPrincipal)ApplicationContext.User).CheckPermission(PermissionType.Vendors, vendorPerm, false);
        }
        #endregion
    }
}
