/*
 * Sets a flat rate type as Dollar (1) or Hour (2); RateInAmount aliases Dollar.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum LaborFlatRateType
    {
        Dollar = 1,
        Hour = 2,
        RateInAmount = Dollar
    }
}
