using System;
using System.Globalization;

namespace Common.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The time as log lines write it, to the millisecond.
        /// </summary>
        public static string AsLogFormat(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The time in ISO 8601 (round-trip) form.
        /// </summary>
        public static string AsIso8601(this DateTime dateTime)
        {
            return dateTime.ToString("o", CultureInfo.InvariantCulture);
        }
    }
}
