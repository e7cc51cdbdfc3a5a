namespace Telvonex.MediaEngine.Streaming
{
    using Telvonex.MediaEngine.Dewarp;
    using Telvonex.MediaEngine.Redaction;
    using Telvonex.MediaEngine.Stitching;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// A configuration for video transform in new GenericStream instances.
    /// </summary>
    public class VideoTransformConfiguration
    {
        #region Static Fields

        /// <summary>
        /// The singleton instance used when no video transform configuration is specified for the stream.
        /// </summary>
        public static readonly VideoTransformConfiguration NoVideoTransform = new VideoTransformConfiguration();
        #endregion Static Fields

        #region Constructors and Destructor

        /// <summary>
        /// Constructs a new <see cref="VideoTransformConfiguration"/> instance for dewarping.
        /// </summary>
        /// <param name="dewarpConfiguration">Configuration for the stream's dewarp parameters.</param>
        public VideoTransformConfiguration(DewarpConfiguration dewarpConfiguration)
        {
            // Each public constructor enables exactly one transform and sets the other two to
            // their shared "no" instances. A single configuration therefore never combines dewarp,
            // stitching and redaction, and none of its properties is ever null.
            Parameter.RequiresNotNull(dewarpConfiguration);
            this.DewarpConfiguration = dewarpConfiguration;
            this.StitcherConfiguration = StitcherConfiguration.NoStitching;
            this.RedactionConfiguration = RedactionConfiguration.NoRedaction;
        }

        /// <summary>
        /// Constructs a new <see cref="VideoTransformConfiguration"/> instance for stitching.
        /// </summary>
        /// <param name="videoStitcherConfiguration">Configuration for the stream's normal stitching parameters.</param>
        public VideoTransformConfiguration(StitcherConfiguration videoStitcherConfiguration)
        {
            Parameter.RequiresNotNull(videoStitcherConfiguration);
            this.StitcherConfiguration = videoStitcherConfiguration;
            this.DewarpConfiguration = DewarpConfiguration.NoDewarp;
            this.RedactionConfiguration = RedactionConfiguration.NoRedaction;
        }

        /// <summary>
        /// Constructs a new <see cref="VideoTransformConfiguration"/> instance for redact.
        /// </summary>
        /// <param name="videoRedactionConfiguration">Configuration for the streams redaction parameters.</param>
        public VideoTransformConfiguration(RedactionConfiguration videoRedactionConfiguration)
        {
            Parameter.RequiresNotNull(videoRedactionConfiguration);
            this.RedactionConfiguration = videoRedactionConfiguration;
            this.DewarpConfiguration = DewarpConfiguration.NoDewarp;
            this.StitcherConfiguration = StitcherConfiguration.NoStitching;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="VideoTransformConfiguration"/> class from being created.
        /// </summary>
        private VideoTransformConfiguration()
        {
            // This is used only to build NoVideoTransform. All three transforms are set to their
            // disabled singletons, so callers can compare properties by reference against them.
            this.DewarpConfiguration = DewarpConfiguration.NoDewarp;
            this.StitcherConfiguration = StitcherConfiguration.NoStitching;
            this.RedactionConfiguration = RedactionConfiguration.NoRedaction;
        }
        #endregion Constructors and Destructor

        #region Properties

        /// <summary>
        /// Gets the configuration for the stream's dewarp parameters.
        /// </summary>
        public DewarpConfiguration DewarpConfiguration { get; private set; }

        /// <summary>
        /// Gets the configuration for the stream's normal stitching parameters.
        /// </summary>
        public StitcherConfiguration StitcherConfiguration { get; private set; }

        /// <summary>
        /// Gets the configuration redact parameters.
        /// </summary>
        public RedactionConfiguration RedactionConfiguration { get; private set; }
        #endregion
    }
}
