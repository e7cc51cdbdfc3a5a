namespace CameraCompanion.Media.Video
{
    /// <summary>
    /// Actual state of a video stream.
    /// </summary>
    public enum ActualState
    {
        /// <summary>
        /// Initial state
        /// </summary>
        None,
        /// <summary>
        /// Values from DecoderError on are error or end states.
        /// </summary>
        Connecting,
        NotReady,
        Stopped,
        Paused,
        Playing,
        DecoderError,
        RenderingError,
        MediaComponentError,
        NoAudioHardware,
        ConnectionError,
        MediaEnded,
        NoContact
    }
}
