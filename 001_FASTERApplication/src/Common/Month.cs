/*
 * Numbers the months 1 to 12, as DateTime.Month returns them, so (Month)date.Month gives the
 * matching member.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum Month
    {
        April = 4,
        August = 8,
        December = 12,
        February = 2,
        January = 1,
        July = 7,
        June = 6,
        March = 3,
        May = 5,
        November = 11,
        October = 10,
        September = 9
    }
}
