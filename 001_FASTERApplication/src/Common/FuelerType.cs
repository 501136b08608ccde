/*
 * Gives four ways of identifying a fueler codes from 1 to 4.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum FuelerType
    {
        DriverLicense = 3,
        Employee = 2,
        LastFourDigitsofFuelCard = 1,
        OtherFuelerID = 4
    }
}
