namespace CameraCompanion.Media.Streaming
{
    /// <summary>
    /// Condition of an audio response for a rtsp url.
    /// </summary>
    public enum AudioRequest
    {
        /// <summary>
        /// Requested audio is required. There will be no stream if audio can't be included.
        /// </summary>
        AudioRequired,
        /// <summary>
        /// There is no audio in the stream.
        /// </summary>
        NoAudio,
        /// <summary>
        /// The stream should contain audio, but it is unessential.
        /// </summary>
        Unessential
    }
}
