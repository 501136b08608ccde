/*
 * Gives labor rate types codes from 1 to 5, with Standard as 1.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum RateType
    {
        FlatRate = 5,
        Indirect = 4,
        Overtime = 3,
        RateOverride = 2,
        Standard = 1
    }
}
