/*
 * Gives three country choices codes from 1 to 3; no member has the value 0.
 */
namespace FASTER.Application.Common
{
    public enum IXLATOCountry
    {
        Canada = 2,
        Other = 3,
        UnitedStates = 1
    }
}
