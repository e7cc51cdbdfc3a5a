/*
 * Holds the text pieces used to write and read RFC 5545 event lines: property prefixes, recurrence
 * rule parts, weekday codes and frequency names.
 */
namespace CameraCompanion.Recordings.Schedules.Private
{
    /// <summary>
    /// The class with string used in RFC 5545 events.
    /// </summary>
    internal static class Rfc5545Strings
    {
        /// <summary>
        /// Each prefix ends with its colon, so a value appended directly forms a full line such as
        /// DTSTART: followed by the value.
        /// </summary>
        public const string DtstartParameter = "DTSTART:";
        public const string DtendParameter = "DTEND:";
        public const string RruleParameter = "RRULE:";
        public const string LineFeed = "\n";

        /// <summary>
        /// Rule parts end with an equals sign and several values join with commas, as in
        /// FREQ=WEEKLY and BYDAY=MO,WE.
        /// </summary>
        public const string FrequencyParameter = "FREQ=";
        public const string BydayParameter = "BYDAY=";
        public const string CommaDelimiter = ",";

        public const string Monday = "MO";
        public const string Tuesday = "TU";
        public const string Wednesday = "WE";
        public const string Thursday = "TH";
        public const string Friday = "FR";
        public const string Saturday = "SA";
        public const string Sunday = "SU";

        public const string Yearly = "YEARLY";
        public const string Monthly = "MONTHLY";
        public const string Weekly = "WEEKLY";
        public const string Daily = "DAILY";
        public const string Hourly = "HOURLY";
        public const string Minutely = "MINUTELY";
        public const string Secondly = "Secondly";
    }
}
