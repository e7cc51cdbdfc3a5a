using System;

namespace CameraCompanion.Recordings.Schedules.Private
{
    /// <summary>
    /// Produces the two-letter uppercase weekday codes used in RRULE BYDAY values, one for each
    /// DayOfWeek.
    /// </summary>
    internal interface IDayOfWeekNameBuilder
    {
        /// <summary>
        /// Create the RFC 5545 day of the week standard abbreviation.
        /// </summary>
        /// <remarks>
        /// It is a 2 letter abbered in caps, with no space in between
        /// the 2 letters.
        /// </remarks>
        /// <param name="day">The <see cref="DayOfWeek"/> to create and
        /// RFC 5545 weekday from.</param>
        /// <returns>
        /// The <see cref="string"/> RFC 5455 4.3.10 compliant
        /// day of the week day.
        /// </returns>
        string MakeWeekdayAbbreviation(DayOfWeek day);
    }
}
