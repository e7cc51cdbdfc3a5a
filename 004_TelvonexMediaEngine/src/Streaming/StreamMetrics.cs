/*
 * Immutable snapshot of one stream's statistics: the constructor takes fifteen values in a fixed
 * order and stores each in the property of the same name. StreamController.Metrics hands out the
 * snapshot that the runtime control supplies. An instance never changes after it is made, so a
 * caller who wants fresh values reads Metrics again.
 */
namespace Telvonex.MediaEngine.Streaming
{
    /// <summary>
    /// Statistics of a stream's reception, decoding and rendering, read at one moment.
    /// </summary>
    public class StreamMetrics
    {
        /// <summary>
        /// Many neighbouring parameters share a type, such as renderMargin and renderMarginMin or
        /// the timestamp doubles, so swapping two arguments still compiles; callers must keep the
        /// declared order.
        /// </summary>
        public StreamMetrics(
            double renderFrameRate,
            double receivedFrameRate,
            double targetFrameRate,
            int numberOfDroppedFrames,
            bool isHardwareDecodingActive,
            int jitterBufferDuration,
            int numberOfMissingFrames,
            int renderMargin,
            int renderMarginMin,
            string encoding,
            double timestampAdjustment,
            double timestampAdjustmentSpan,
            double videoBitrate,
            double captureJitter,
            string decodingDeviceDescription)
        {
            this.RenderFrameRate = renderFrameRate;
            this.ReceivedFrameRate = receivedFrameRate;
            this.TargetFrameRate = targetFrameRate;
            this.NumberOfDroppedFrames = numberOfDroppedFrames;
            this.IsHardwareDecodingActive = isHardwareDecodingActive;
            this.JitterBufferDuration = jitterBufferDuration;
            this.NumberOfMissingFrames = numberOfMissingFrames;
            this.RenderMargin = renderMargin;
            this.RenderMarginMin = renderMarginMin;
            this.Encoding = encoding;
            this.TimestampAdjustment = timestampAdjustment;
            this.TimestampAdjustmentSpan = timestampAdjustmentSpan;
            this.VideoBitrate = videoBitrate;
            this.CaptureJitter = captureJitter;
            this.DecodingDeviceDescription = decodingDeviceDescription;
        }

        public double RenderFrameRate { get; }

        public double ReceivedFrameRate { get; }

        public double TargetFrameRate { get; }

        /// <summary>
        /// A count of its own, apart from NumberOfMissingFrames.
        /// </summary>
        public int NumberOfDroppedFrames { get; }

        public bool IsHardwareDecodingActive { get; }

        /// <summary>
        /// Gets the jitter buffer's length in milliseconds.
        /// </summary>
        public int JitterBufferDuration { get; }

        public int NumberOfMissingFrames { get; }

        public int RenderMargin { get; }

        /// <summary>
        /// Passed in right after RenderMargin and stored as a separate reading.
        /// </summary>
        public int RenderMarginMin { get; }

        /// <summary>
        /// Gets the name of the video codec.
        /// </summary>
        public string Encoding { get; }

        public double TimestampAdjustment { get; }

        /// <summary>
        /// Comes right after TimestampAdjustment in the constructor and has the same type, so the
        /// order of the two arguments decides which property gets which value.
        /// </summary>
        public double TimestampAdjustmentSpan { get; }

        /// <summary>
        /// Gets the video bitrate in bits per second.
        /// </summary>
        public double VideoBitrate { get; }

        public double CaptureJitter { get; }

        public string DecodingDeviceDescription { get; }
    }
}
