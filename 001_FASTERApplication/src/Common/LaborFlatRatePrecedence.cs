/*
 * Gives each member a distinct bit, from 1 for Shop to 128 for AssetNumber, so members combine by
 * OR; for example, Make|Model is 12.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum LaborFlatRatePrecedence
    {
        AssetNumber = 0x80,
        Class = 0x20,
        Engine = 2,
        Make = 8,
        Model = 4,
        Organization = 0x40,
        Shop = 1,
        Year = 0x10
    }
}
