namespace CameraCompanion.Media.Video
{
    /// <summary>
    /// The requested state determines the requested state of the video stream.
    /// </summary>
    public enum RequestedState
    {
        /// <summary>
        /// NoChange leaves the present state as it is.
        /// </summary>
        NoChange,
        Stop,
        Pause,
        Play
    }
}
