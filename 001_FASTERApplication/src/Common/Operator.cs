/*
 * Gives thirteen comparison operators codes from 1 to 13, each used once; none is 0, so an unset
 * Operator matches no member.
 */
namespace FASTER.Application.Common
{
    public enum Operator
    {
        BeginWith = 9,
        Between = 8,
        Contains = 11,
        EndsWith = 10,
        EqualTo = 1,
        GreaterThan = 4,
        GreaterThanOrEqualTo = 6,
        In = 2,
        LessThan = 5,
        LessThanOrEqualTo = 7,
        NotEqualTo = 3,
        StartsWith = 12,
        fixedLengthStartingPosition = 13
    }
}
