using System;

namespace CameraCompanion.Recordings.Schedules.Private
{
    /// <summary>
    /// Converts DateTime values to and from the RFC 5545 date-time text used in DTSTART and DTEND.
    /// </summary>
    internal interface IRfc5545DateTimeConverter
    {
        /// <summary>
        /// Build an RFC 5545 compliant datetime string.
        /// </summary>
        /// <param name="dateTime"><see cref="DateTime"/> to convert from.</param>
        /// <returns>RFC 5545 compliant <see cref="string"/>.</returns>
        string BuildString(DateTime dateTime);

        /// <summary>
        /// Parse a date time string to a <see cref="DateTime"/>.
        /// </summary>
        /// <param name="rfc5545DateTime"><see cref="string"/> to be converted.</param>
        /// <returns>Resulting <see cref="DateTime"/>.</returns>
        DateTime Parse(string rfc5545DateTime);
    }
}
