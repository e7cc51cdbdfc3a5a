namespace CameraCompanion.Recordings.Schedules.Private
{
    /// <summary>Enumeration describing the our version of event recurrance.</summary>
    internal enum VeventRecurrenceType
    {
        /// <summary>
        /// Zero is reserved for an unrecognised recurrence; the remaining values follow the order
        /// of the frequency strings.
        /// </summary>
        Unknown = 0,
        Yearly,
        Monthly,
        Weekly,
        Daily,
        Hourly,
        Minutely,
        Secondly,
    }
}
