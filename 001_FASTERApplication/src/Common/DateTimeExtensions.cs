/*
 * Extension methods that compute the boundary dates of the week, month, quarter and year around a
 * given DateTime. Most end dates are computed from the matching start method, so the two stay
 * consistent. Start methods that subtract days keep the input's time of day, while those that
 * build a new DateTime return midnight.
 */
namespace FASTER.Application.Common
{
    using System;

    public static class DateTimeExtensions
    {
        public const DayOfWeek FirstDay = DayOfWeek.Sunday;

        /// <summary>
        /// Subtracts the DayOfWeek number, so weeks begin on Sunday: Wednesday the 10th (value 3)
        /// gives Sunday the 7th, with the time of day unchanged.
        /// </summary>
        public static DateTime StartDateOfThisWeek(this DateTime dt)
        {
            return dt.AddDays(-(int)dt.DayOfWeek);
        }

        public static DateTime EndDateOfThisWeek(this DateTime dt)
        {
            return StartDateOfThisWeek(dt).AddDays(6);
        }

        public static DateTime StartDateOfLastWeek(this DateTime dt)
        {
            // Finds the same Sunday as StartDateOfThisWeek, then moves seven days earlier.
            return dt.AddDays(-(int)dt.DayOfWeek).AddDays(-7);
        }

        public static DateTime EndDateOfLastWeek(this DateTime dt)
        {
            return StartDateOfLastWeek(dt).AddDays(6);
        }

        public static DateTime StartDateOfThisMonth(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1);
        }

        /// <summary>
        /// Adds one month to day one, then steps back one second, so the end is 23:59:59 on the
        /// last day; any January date gives 31 January 23:59:59.
        /// </summary>
        public static DateTime EndDateOfThisMonth(this DateTime dt)
        {
            var start = StartDateOfThisMonth(dt);
            start = start.AddMonths(1);
            return start.AddSeconds(-1);
        }

        public static DateTime StartDateOfLastMonth(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1).AddMonths(-1);
        }

        public static DateTime EndDateOfLastMonth(this DateTime dt)
        {
            var start = StartDateOfLastMonth(dt);
            start = start.AddMonths(1);
            return start.AddSeconds(-1);
        }

        public static DateTime StartDayOfCurrentQuarter(this DateTime dt)
        {
            // Integer division groups the months in threes: August (8) gives (7/3)+1 = quarter 3,
            // whose first month is 3*2+1 = 7, July.
            int qNum = ((dt.Month - 1) / 3) + 1;
            int firstMonth = (3 * (qNum - 1)) + 1;
            return new DateTime(dt.Year, firstMonth, 1);
        }

        public static DateTime EndDayOfQuarter(this DateTime dt)
        {
            // Unlike the month ends, this steps back a whole day, so the result is midnight on the
            // quarter's last day; quarter 3 gives 30 September 00:00.
            var start = StartDayOfCurrentQuarter(dt).AddMonths(3);
            return start.AddDays(-1);
        }

        public static DateTime StartDayOfLastQuarter(this DateTime dt)
        {
            // Stepping back three months crosses the year boundary, so a February date gives 1
            // October of the previous year.
            return StartDayOfCurrentQuarter(dt).AddMonths(-3);
        }

        public static DateTime EndDayOfLastQuarter(this DateTime dt)
        {
            var start = StartDayOfLastQuarter(dt);
            return start.AddMonths(3).AddDays(-1);
        }

        /// <summary>
        /// Gets the first day of the current year
        /// </summary>
        public static DateTime StartOfCurrentYear(this DateTime date)
        {
            return new DateTime(date.Year, 1, 1);
        }

        /// <summary>
        /// Gets the last day of the current year
        /// </summary>
        public static DateTime EndOfCurrentYear(this DateTime date)
        {
            // Returns 31 December of the same year at midnight.
            return new DateTime(date.Year + 1, 1, 1).AddDays(-1);
        }

        /// <summary>
        /// Gets the first day of the last year
        /// </summary>
        public static DateTime StartOfLastYear(this DateTime date)
        {
            return new DateTime(date.Year - 1, 1, 1);
        }

        /// <summary>
        /// Gets the last day of the last year
        /// </summary>
        public static DateTime EndOfLastYear(this DateTime date)
        {
            return new DateTime(date.Year, 1, 1).AddDays(-1);
        }

        /// <summary>
        /// Gets the first day of the current quarter
        /// </summary>
        public static DateTime StartOfQuarterToDate(this DateTime date)
        {
            // Finds the same first month as StartDayOfCurrentQuarter in one step: May (5) gives
            // (4/3)*3+1 = 4, April.
            int firstMonthOfCurrentQuater = (((date.Month - 1) / 3) * 3) + 1;
            return new DateTime(date.Year, firstMonthOfCurrentQuater, 1);
        }
    }
}
