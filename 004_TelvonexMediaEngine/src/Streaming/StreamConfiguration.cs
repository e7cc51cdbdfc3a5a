namespace Telvonex.MediaEngine.Streaming
{
    using System;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// A configuration for new GenericStream instances. Note that not all capabilities of a GenericStream can be configured at construction time.
    /// </summary>
    public class StreamConfiguration
    {
        #region Constructors and Destructor

        /// <summary>
        /// Constructs a new <see cref="StreamConfiguration"/> instance.
        /// </summary>
        /// <param name="renderAudio">A value indicating whether audio data should optionally be rendered.</param>
        /// <param name="initialPosition">The initial position of instantiated streams.</param>
        /// <param name="sourceFilterConfiguration">Configuration for the stream's source filter.</param>
        /// <param name="decoderConfiguration">Configuration for the stream's decoder.</param>
        /// <param name="videoTransformConfiguration">Configuration for the stream's video transform with regards to dewarp or stitch parameters.</param>
        /// <param name="rendererConfiguration">Configuration for the stream's renderer.</param>
        /// <param name="cameraName">The name of the camera, to be used for diagnostics purposes.</param>
        /// <param name="initialUtcPosition">An optional initial UTC position of instantiated streams.</param>
        /// <param name="initialPlaybackRate">An initial playback rate for the stream.</param>
        /// <param name="serialNumber">The serial number of the camera, to be used for diagnostics purposes.</param>
        public StreamConfiguration(
            bool renderAudio,
            TimeSpan initialPosition,
            SourceFilterConfiguration sourceFilterConfiguration,
            DecoderConfiguration decoderConfiguration,
            VideoTransformConfiguration videoTransformConfiguration,
            RendererConfiguration rendererConfiguration,
            string cameraName = "",
            DateTime? initialUtcPosition = null,
            double initialPlaybackRate = 1.0,
            string serialNumber = null)
        {
            // All four sub-configurations must be non-null. The camera name and initial UTC
            // position are not checked, so a null name is accepted despite the empty-string
            // default.
            Parameter.RequiresNotNull(sourceFilterConfiguration);
            Parameter.RequiresNotNull(decoderConfiguration);
            Parameter.RequiresNotNull(videoTransformConfiguration);
            Parameter.RequiresNotNull(rendererConfiguration);
            this.RenderAudio = renderAudio;
            this.CameraName = cameraName;
            this.InitialPosition = initialPosition;
            this.DecoderConfiguration = decoderConfiguration;
            this.RendererConfiguration = rendererConfiguration;
            this.VideoTransformConfiguration = videoTransformConfiguration;
            this.SourceFilterConfiguration = sourceFilterConfiguration;
            // Whether this is null decides IsUsingNewRecordingApi. Passing any UTC value switches
            // the stream to the UTC-based path, while InitialPosition is still stored alongside
            // it.
            this.InitialUtcPosition = initialUtcPosition;
            // The rate is not range-checked, so zero, negative or NaN rates are stored as given.
            // The default is 1.0, normal speed.
            this.InitialPlaybackRate = initialPlaybackRate;
            this.SerialNumber = serialNumber;
        }
        #endregion Constructors and Destructor

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether audio data should optionally be rendered.
        /// </summary>
        public bool RenderAudio { get; }

        /// <summary>
        /// Gets the name of the camera, to be used for diagnostics purposes.
        /// </summary>
        public string CameraName { get; }

        /// <summary>
        /// Gets the serial number of the camera, to be used for diagnostics purposes.
        /// </summary>
        public string SerialNumber { get; }

        /// <summary>
        /// Gets the initial position of instantiated streams, default is TimeSpan.Zero.
        /// </summary>
        public TimeSpan InitialPosition { get; }

        /// <summary>
        /// Gets the initial playback rate of instantiated streams, default is 1.0 (normal playback).
        /// </summary>
        public double InitialPlaybackRate { get; }

        /// <summary>
        /// Gets an optional initial UTC position of instantiated streams.
        /// </summary>
        public DateTime? InitialUtcPosition { get; }

        /// <summary>
        /// Gets the configuration for the stream's source filter.
        /// </summary>
        public SourceFilterConfiguration SourceFilterConfiguration { get; }

        /// <summary>
        /// Gets the configuration for the stream's decoder.
        /// </summary>
        public DecoderConfiguration DecoderConfiguration { get; }

        /// <summary>
        /// Gets the configuration for the stream's video transform with regards to dewarp or stitch parameters.
        /// </summary>
        public VideoTransformConfiguration VideoTransformConfiguration { get; }

        /// <summary>
        /// Gets the configuration for the stream's renderer.
        /// </summary>
        public RendererConfiguration RendererConfiguration { get; }

        /// <summary>
        /// Gets a value indicating whether the new native capture service is used (based on UTC time).
        /// </summary>
        public bool IsUsingNewRecordingApi => this.InitialUtcPosition.HasValue;
        #endregion Public Properties
    }
}
