/*
 * API add-on access permissions, each with an explicit value from 120001 to 120022 without gaps.
 * Because every value is written out, reordering lines changes nothing, and the next unused code
 * is 120023.
 */
namespace FASTER.Application.Security
{
    public enum ApiAddOnPerm
    {
        ApiAddOnAssetAlertsAccess = 120001,
        ApiAddOnAssetBirthCertificatesAccess = 120002,
        ApiAddOnAssetLocationsAccess = 120003,
        ApiAddOnAssetMeterReadingsAccess = 120004,
        ApiAddOnInventoryAccess = 120005,
        ApiAddOnInventoryItemRequestsAccess = 120006,
        ApiAddOnPurchaseOrdersAccess = 120007,
        ApiAddOnIntegrationsAccess = 120008,
        ApiAddOnProcessBillingAutomationAccess = 120009,

        /// <summary>
        /// The blank line marks no break in numbering: 120010 follows 120009 directly.
        /// </summary>
        ApiAddOnReservationsAccess = 120010,
        ApiAddOnPayablesAccess = 120011,
        ApiAddOnUsersAccess = 120012,
        ApiAddOnMaintenanceRepairsAccess = 120013,
        ApiAddOnHealthAccess = 120014,
        ApiAddOnMaintenanceSubletsAccess = 120015,
        ApiAddOnAccountingAccess = 120016,
        ApiAddOnMaintenancePartsAccess = 120017,
        ApiAddOnVendorsAccess = 120018,
        ApiAddOnAssetPreventativeMaintenanceAccess = 120019,
        ApiAddOnPitstopAccess = 120020,
        ApiAddOnWinAccess = 120021,
        ApiAddOnMaintenanceDvirAccess = 120022

    }
}
