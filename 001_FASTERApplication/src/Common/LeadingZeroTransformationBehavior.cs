/*
 * Gives four ways of handling leading zeros codes from 1 to 4; no member is 0.
 */
namespace FASTER.Application.Common
{
    public enum LeadingZeroTransformationBehavior
    {
        AddStaticNumberOfZeros = 1,
        RemoveStaticNumberOfZeros = 2,
        TargetLengthZeros = 3,
        RemoveAllLeadingZeros = 4
    }
}
