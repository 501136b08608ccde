/*
 * Lists five meter types whose names and values, 1 to 5, match the first five MeterSource members.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum MeterType
    {
        AssetMeter = 1,
        Fuel = 2,
        GPS = 5,
        Repair = 4,
        WorkOrder = 3
    }
}
