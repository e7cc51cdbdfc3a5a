namespace Telvonex.MediaEngine.Streaming
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// A configuration for the source filter instantiated in a stream.
    /// </summary>
    public class SourceFilterConfiguration
    {
        /// <summary>
        /// Constructs a new <see cref="SourceFilterConfiguration"/> instance.
        /// </summary>
        /// <param name="source">The source filter's video source, e.g. a file: or rtsp: URL.</param>
        /// <param name="targetJitterBufferDuration">The length of the filter's jitter buffer, in milliseconds</param>
        /// <param name="targetJitterBufferDurationForAudio">The length of the filter's jitter buffer if audio is played</param>
        /// <param name="ignoreFrameTime">A value indicating whether frame time should be ignored during playback</param>
        public SourceFilterConfiguration(string source, uint targetJitterBufferDuration = 0, uint targetJitterBufferDurationForAudio = 1000, bool ignoreFrameTime = false)
        {
            // Only null is rejected, so an empty source string passes. The jitter durations are in
            // milliseconds and unsigned, so a negative value cannot be given. A zero
            // TargetJitterBufferDuration is the default.
            Parameter.RequiresNotNull(source);
            this.Source = source;
            this.TargetJitterBufferDuration = targetJitterBufferDuration;
            // The audio buffer defaults to 1000 ms, much larger than the 0 ms default of the plain
            // buffer, so playback with audio buffers about one second by default.
            this.TargetJitterBufferDurationForAudio = targetJitterBufferDurationForAudio;
            this.IgnoreFrameTime = ignoreFrameTime;
        }

        /// <summary>
        /// Gets the source filter's video source.
        /// </summary>
        public string Source { get; }

        /// <summary>
        /// Gets the length of the filter's jitter buffer, in milliseconds
        /// </summary>
        public uint TargetJitterBufferDuration { get; }

        /// <summary>
        /// Gets the length of the filter's jitter buffer in milliseconds when played with a transport protocol that can handle audio e.g. UDP or Multicast 
        /// Otherwise will <see cref="TargetJitterBufferDuration"/> be used. This so we can have more buffer data when TCP or HTTP is used to be able to sustain a certain bit rate.
        /// </summary>
        public uint TargetJitterBufferDurationForAudio { get; }

        /// <summary>
        /// Gets a value indicating whether frame time should be ignored during playback
        /// </summary>
        public bool IgnoreFrameTime { get; }
    }
}
