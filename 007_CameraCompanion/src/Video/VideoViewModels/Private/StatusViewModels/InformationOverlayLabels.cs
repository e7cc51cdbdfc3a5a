namespace CameraCompanion.Video.VideoViewModels.Private.StatusViewModels
{
    /// <summary>
    /// Keys for the statistics overlay entries. Each value equals its property name.
    /// </summary>
    internal static class InformationOverlayLabels
    {
        public static string HardwareDecoding { get; } = nameof(HardwareDecoding);
        public static string DecoderDevice { get; } = nameof(DecoderDevice);

        /// <summary>
        /// Last frame rate of rendered frames.
        /// </summary>
        public static string RenderFrameRate { get; } = nameof(RenderFrameRate);

        /// <summary>
        /// The frame rate of frames received from the server.
        /// </summary>
        public static string ReceivedFrameRate { get; } = nameof(ReceivedFrameRate);

        /// <summary>
        /// The frame rate for dropped frames.
        /// </summary>
        public static string DroppedFrames { get; } = nameof(DroppedFrames);

        /// <summary>
        /// The frame rate for frames not yet received from the server.
        /// </summary>
        public static string MissingFrames { get; } = nameof(MissingFrames);

        /// <summary>
        /// The configured jitter buffer in milliseconds.
        /// </summary>
        public static string JitterBufferDuration { get; } = nameof(JitterBufferDuration);

        /// <summary>
        /// The current difference between current time and the next frame time in milliseconds.
        /// </summary>
        public static string RenderMargin { get; } = nameof(RenderMargin);

        /// <summary>
        /// The minimum render margin, reset when the start position of the jitter buffer changes.
        /// </summary>
        public static string RenderMarginMin { get; } = nameof(RenderMarginMin);

        /// <summary>
        /// The bit rate of the receiving video in Kbits per second.
        /// </summary>
        public static string VideoBitRate { get; } = nameof(VideoBitRate);

        /// <summary>
        /// The capture jitter used by the client to select the next time to fetch a frame from the server. Usually this value is configued to be the same as the server-side capture jitter.
        /// </summary>
        public static string CaptureJitter { get; } = nameof(CaptureJitter);

        /// <summary>
        /// Total number of timestamp adjustment by the client-side jitter buffer.
        /// </summary>
        public static string TimestampAdjustment { get; } = nameof(TimestampAdjustment);

        /// <summary>
        /// The actual time span adjusted by the client-side jitter buffer.
        /// </summary>
        public static string TimestampAdjustmentSpan { get; } = nameof(TimestampAdjustmentSpan);
    }
}
