using System;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Limits the web API checks incoming values against.
    /// </summary>
    public static class WebApiConstants
    {
        /// <summary>
        /// The earliest date and time accepted (01/01/1900 12:00 AM).
        /// </summary>
        public static readonly DateTime MinimumDateTime = new DateTime(1900, 1, 1, 0, 0, 0);

        /// <summary>
        /// The latest date and time accepted (06/06/2079 11:59 PM).
        /// </summary>
        public static readonly DateTime MaximumDateTime = new DateTime(2079, 6, 6, 23, 59, 0);

        /// <summary>
        /// The earliest date and time accepted, as a UTC offset value.
        /// </summary>
        public static readonly DateTimeOffset MinimumDateTimeOffset = new DateTimeOffset(MinimumDateTime, TimeSpan.Zero);
    }
}
