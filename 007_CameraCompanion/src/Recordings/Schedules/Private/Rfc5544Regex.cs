/*
 * Holds shared, compiled regexes for pieces of iCalendar text, each capturing one named group. It
 * also holds the matching "${name}" substitution strings for use with Match.Result. All patterns
 * are written in lower case and rely on IgnoreCase to match upper-case input such as
 * "FREQ=WEEKLY".
 */
using System.Text.RegularExpressions;

namespace CameraCompanion.Recordings.Schedules.Private
{
    internal static class Rfc5544Regex
    {
        /// <summary>
        /// Each substitution string names a group defined in a pattern below, so renaming a group
        /// means changing both.
        /// </summary>
        public const string CommaDelimitedParamMatchPattern = "${commaparam}";
        public const string DtstartMatchPattern = "${dtstart}";
        public const string DtendMatchPattern = "${dtend}";
        public const string RruleMatchPattern = "${rrule}";
        public const string RecurrenceTypeMatchPattern = "${type}";
        public const string FrequencyMatchPattern = "${freq}";
        public const string BydayMatchPattern = "${byday}";
        public const string IntervalMatchPattern = "${interval}";

        /// <summary>
        /// Inside the brackets ',', '|' and '$' are literal characters, so a run stops at any of
        /// them.
        /// </summary>
        private const string GetCommaDelimitedPattern = "(?<commaparam>[^,|$]+)";

        /// <summary>
        /// The class excludes carriage return, line feed and '|', so the capture runs to the end of
        /// the line or to the first '|'.
        /// </summary>
        private const string GetDtstartPattern = @"dtstart:(?<dtstart>[^\n|\r\|\r\n]+)";

        private const string GetDtendPattern = @"dtend:(?<dtend>[^\n|\r\|\r\n]+)";

        private const string GetRrulePattern = @"rrule:(?<rrule>[^\n|\r\|\r\n]+)";

        /// <summary>
        /// Only a literal '$' stops this class; newlines do not, so the capture can take the rest
        /// of the input.
        /// </summary>
        private const string GetFreqPattern = @"freq=(?<freq>[^$]+)";

        private const string GetByDayPattern = @"byday=(?<byday>[^;|$]+)";

        private const string GetIntervalPattern = @"interval=(?<interval>[^;|$]+)";

        private const string GetRecurrenceTypePattern = "(?<type>yearly|monthly|weekly|daily|hourly|minutely|secondly)";

        private const RegexOptions Options =
            RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant;

        public static readonly Regex GetCommaDelimitedParameterExpression =
            new Regex(GetCommaDelimitedPattern, Options);

        public static readonly Regex GetDtstartExpression = new Regex(GetDtstartPattern, Options);

        public static readonly Regex GetDtendExpression = new Regex(GetDtendPattern, Options);

        public static readonly Regex GetRruleExpression = new Regex(GetRrulePattern, Options);

        public static readonly Regex GetFrequencyExpression = new Regex(GetFreqPattern, Options);

        public static readonly Regex GetBydayExpression = new Regex(GetByDayPattern, Options);

        public static readonly Regex GetIntervalExpression = new Regex(GetIntervalPattern, Options);

        public static readonly Regex GetRecurrenceTypeExpression = new Regex(GetRecurrenceTypePattern, Options);
    }
}
