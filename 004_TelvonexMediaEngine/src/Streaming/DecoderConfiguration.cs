namespace Telvonex.MediaEngine.Streaming
{
    using Telvonex.MediaEngine.Services.DisplayAdapter;
    using Telvonex.MediaEngine.Streaming.Data;

    /// <summary>
    /// A configuration for the decoder instantiated in a stream.
    /// </summary>
    public class DecoderConfiguration
    {
        /// <summary>
        /// Constructs a new <see cref="DecoderConfiguration"/> instance.
        /// </summary>
        /// <param name="decoderDeviceInformation">The device on which the decoder should run.</param>
        /// <param name="h264QualityMode">The H264 quality mode.</param>
        /// <param name="hardwareDecodingMode">The hardware decoding mode.</param>
        /// <param name="customHardwareDecoderPixelRateLimit">The requested pixel rate limit.</param>
        /// <param name="mpeg4Deblocking">Whether deblocking is enabled for MPEG-4 streams at start-up.</param>
        public DecoderConfiguration(
            DisplayAdapterInformation decoderDeviceInformation,
            H264QualityMode h264QualityMode,
            HardwareDecodingMode hardwareDecodingMode,
            long customHardwareDecoderPixelRateLimit,
            bool mpeg4Deblocking)
        {
            // No argument is checked here, so a null device or a negative pixel rate limit is
            // stored as given. The limit is kept whatever the hardware decoding mode is, even
            // though it only matters for Custom.
            this.DecoderDeviceInformation = decoderDeviceInformation;
            this.H264QualityMode = h264QualityMode;
            this.HardwareDecodingMode = hardwareDecodingMode;
            // The limit is a long, so pixel rates above int range, such as 3840 x 2160 x 60 =
            // 497,664,000 and beyond, fit without overflow.
            this.CustomHardwareDecoderPixelRateLimit = customHardwareDecoderPixelRateLimit;
            // Deblocking only sets the start-up state for MPEG-4 streams. Other codecs carry the
            // flag unchanged.
            this.Mpeg4Deblocking = mpeg4Deblocking;
        }

        /// <summary>
        /// Gets the display adapter information on which the decoder should run.
        /// </summary>
        public DisplayAdapterInformation DecoderDeviceInformation { get; }

        /// <summary>
        /// Gets the pixel rate limit to apply if the <see cref="HardwareDecodingMode"/> is set to <see cref="HardwareDecodingMode.Custom"/>.
        /// This value will be assigned to the streaming resource of the stream instantiated with this configuration.
        /// </summary>
        public long CustomHardwareDecoderPixelRateLimit { get; }

        /// <summary>
        /// Gets the H264 quality mode for the stream instantiated with this configuration.
        /// </summary>
        public H264QualityMode H264QualityMode { get; }

        /// <summary>
        /// Gets the hardware decoding mode to use for instantiated streams.
        /// </summary>
        public HardwareDecodingMode HardwareDecodingMode { get; }

        /// <summary>
        /// Gets a value indicating whether deblocking is enabled for MPEG-4 streams at start-up.
        /// </summary>
        public bool Mpeg4Deblocking { get; }
    }
}
