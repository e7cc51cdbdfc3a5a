namespace CameraCompanion.Recordings.Timeline.Private
{
    /// <summary>
    /// Enum for what action to take in
    /// ChangeIntervalByZoomAction method in <see cref="PlaybackScheduler"/>.
    /// </summary>
    internal enum ZoomAction
    {
        /// <summary>
        /// Zero means zoom in.
        /// </summary>
        ZoomIn = 0,
        ZoomOut
    }
}
