/*
 * Gives search result limits keys using every number from 0 to 32 once, so each key has exactly
 * one name and ToString is unambiguous. SearchMaxAccounting is 0, so it is the default. Keys 0 to
 * 8 are declared out of order, and keys 9 to 32 follow in sequence from AlertAssetHistoryMaint to
 * VendorSearchMaxCount.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum SearchMaxLimitKeys
    {
        SearchMaxAccounting = 0,
        SearchMaxAlerts = 8,
        SearchMaxAssets = 1,
        SearchMaxFuel = 2,
        SearchMaxMaintenance = 3,
        SearchMaxParts = 4,
        SearchMaxRepairCode = 7,
        SearchMaxSetup = 5,
        SearchMaxVendors = 6,
        AlertAssetHistoryMaint = 9,
        ASSET_WARRANTYCLAIM = 10,
        AccountSearchMaxCount = 11,
        Alert_RecordCount = 12,
        Asset = 13,
        Contacts = 14,
        DirectChargeList = 15,
        DistrictPartTransferGet = 16,
        FuelTransactionSearchMax = 17,
        IndirectLaborGridSearchMaxLimit = 18,
        IndirectLaborInfoListGet = 19,
        ItemInvoice = 20,
        ItemRequestMaxRecord = 21,
        MaintenanceShopFloor = 22,
        MaintenanceWorkOrderMaxLimit = 23,
        MassUpdateLimit = 24,
        OrderSearchMaxLimit = 25,
        PartMassUpdateSearchCount = 26,
        PartReceiveSearch = 27,
        Repair = 28,
        Search = 29,
        SearchForPart = 30,
        TechnicianProductivitySearch = 31,
        VendorSearchMaxCount = 32
    }
}
