/*
 * Gives twenty KPI identifiers every number from 1 to 20 once, declared out of order;
 * AssetAvailability is 1 and Vendors is 20. No member is 0, so an unset Kpi field has no name and
 * Enum.IsDefined reports false for it.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum Kpi
    {
        ReceivedInventory = 15,
        Assets = 13,
        AssetAvailability = 1,
        AverageAgeofAsset = 12,
        ComebackRepairs = 9,
        CostPerMeter = 4,
        InventoryTurn = 11,
        IssuedInventory = 14,
        Maintenance = 16,
        OpenWObyStatus = 6,
        PMCompliance = 3,
        AllFuelDispensed = 17,
        FuelDollarDispensed = 18,
        ScheduledNonScheduledRepairsComparison = 8,
        ShopTurnAround = 2,
        TechniciansProductivity = 7,
        Utilization = 5,
        VendorCompliance = 10,
        Accounting = 19,
        Vendors = 20
    }
}
