/*
 * Lists occurrence kinds from 0 to 3; Recurring (1) and ReOccurring (3) are distinct values.
 */
namespace FASTER.Application.Common
{
    public enum Occurrence
    {
        Recurring = 1,
        Single = 0,
        OneTime = 2,
        ReOccurring = 3
    }
}
