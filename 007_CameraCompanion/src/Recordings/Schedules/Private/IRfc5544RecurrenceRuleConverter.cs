namespace CameraCompanion.Recordings.Schedules.Private
{
    /// <summary>
    /// Converts between a weekly recurrence object and its RRULE text; BuildString and Parse are
    /// meant to be inverse operations.
    /// </summary>
    internal interface IRfc5544RecurrenceRuleConverter
    {
        /// <summary>
        /// Build the RFC 5455 compliant string for recurrence rule.
        /// </summary>
        /// <param name="vevent">The <see cref="VeventWeeklyRecurrence"/> to build string for.</param>
        /// <returns>The <see cref="string"/> RFC5455 RRULE compliant string.</returns>
        string BuildString(VeventWeeklyRecurrence vevent);

        /// <summary>
        /// Parse the RFC 5545 compliant RRULE string.
        /// </summary>
        /// <param name="rfc5545RecurrenceRule">
        /// The rfc recurrence rule string.
        /// </param>
        /// <returns>
        /// The parsed result of <see cref="VeventWeeklyRecurrence"/>.
        /// </returns>
        VeventWeeklyRecurrence Parse(string rfc5545RecurrenceRule);
    }
}
