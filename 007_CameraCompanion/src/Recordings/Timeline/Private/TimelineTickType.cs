namespace CameraCompanion.Recordings.Timeline.Private
{
    /// <summary>
    /// Enum for when drawing ticks on the timeline.
    /// </summary>
    internal enum TimelineTickType
    {
        /// <summary>
        /// Unknown tick type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Tick has both tick and text.
        /// </summary>
        WithText,

        /// <summary>
        /// Tick has only tick same text as preceding one.
        /// </summary>
        WithoutText,

        /// <summary>
        /// Tick indicates a time in the present. Not needed for calculations.
        /// </summary>
        InFuture,
    }
}
