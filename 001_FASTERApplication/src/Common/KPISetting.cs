/*
 * Gives KPI settings keys using every number from 0 to 24 once; KpiName is 0, so it is the default
 * value. The threshold bands Threshold00to24, Threshold24to48 and Threshold48Above sit at 9, 10
 * and 11, just after HighlightBelowThreshold at 8.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum KpiSetting
    {
        KpiName = 0,
        Vendors = 24,
        Storeroom = 23,
        Rank = 1,
        ShopWithoutComebacks = 22,
        AssetHistoryCostTypes = 14,
        RepairComponentCode = 21,
        RepairGroupCode = 20,
        MaintShops = 19,
        ClassCodes = 16,
        DistanceTraveledUnit = 18,
        Departments = 17,
        DefaultMeterType = 15,
        AssetStatus = 7,
        Organizations = 6,
        Threshold = 2,
        DueInDays = 12,
        DueInPercentage = 13,
        TimeFrame = 3,
        ShowOnlyBelowThreshold = 4,
        HighlightBelowThreshold = 8,
        ChartCategory = 5,
        Threshold00to24 = 9,
        Threshold24to48 = 10,
        Threshold48Above = 11
    }
}
