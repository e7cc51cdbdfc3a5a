using Telvonex.MediaStreaming;

namespace CameraCompanion.Media.Streaming.Private
{
    /// <summary>
    /// This filter will filter away MediaFrames so that the frame rate is limited to
    /// the limit sent to the internal IMediaFrameRateLimiter.
    /// </summary>
    internal interface ILimitFrameRateFilter : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// Frames that the limiter does not let pass are not written to Output.
        /// </summary>
        IWriteFilter<MediaFrame> Output { get; set; }
    }
}
