namespace FASTER.Application.Common
{
    using System;

    /// <summary>
    /// Values 0–8 leave no gaps; SearchMaxAccounting is 0 and so is the default.
    /// </summary>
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
        SearchMaxVendors = 6
    }
}
