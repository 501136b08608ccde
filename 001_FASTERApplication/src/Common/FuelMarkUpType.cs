/*
 * Gives four fuel markup scopes codes from 1 to 4, declared out of numeric order.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum FuelMarkUpType
    {
        Department = 3,
        Dispenser = 1,
        Fuel = 2,
        General = 4
    }
}
