/*
 * Lists recurrence patterns: Daily is 1 and Weekly is 2.
 */
namespace FASTER.Application.Common
{
    public enum RecurrenceType
    {
        Daily = 1,
        Weekly = 2
    }
}
