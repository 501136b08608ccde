using System;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Extension forms of the Function time zone conversions, for the property getters and
    /// setters that call them on a value.
    /// </summary>
    public static class TimeZoneExtensions
    {
        /// <summary>
        /// A time in the user's time zone converted to UTC.
        /// </summary>
        public static DateTime ToUtc(this DateTime value)
        {
            return Function.ToUtc(value);
        }

        public static DateTime? ToUtc(this DateTime? value)
        {
            return Function.ToUtc(value);
        }

        /// <summary>
        /// A stored UTC time converted to the user's time zone; null stays null.
        /// </summary>
        public static DateTime? ToLocalTime(this DateTime? value)
        {
            return Function.ToLocalTime(value);
        }

        /// <summary>
        /// A stored UTC time converted to the given time zone.
        /// </summary>
        public static DateTime ToLocalTime(this DateTime value, TimeZoneInfo timeZone)
        {
            return Function.ToLocalTime(value, timeZone);
        }
    }
}
