namespace Telvonex.MediaEngine.Streaming
{
    using System.Windows.Media;
    using Telvonex.MediaEngine.Streaming.Data;

    /// <summary>
    /// A configuration for the renderer instantiated in a stream.
    /// </summary>
    public class RendererConfiguration
    {
        /// <summary>
        /// Constructs a new <see cref="RendererConfiguration"/> instance.
        /// </summary>
        /// <param name="initialFillMode">The <see cref="FillMode"/> to initially use when a renderer instantiated from this configuration is started.</param>
        /// <param name="renderMode">The <see cref="RenderMode"/> used when rendering instantiated from this configuration.</param>
        /// <param name="clearColor">Color set to Direct3D 9. Initial value of null sets transparent black background</param>
        /// <param name="initialPtzState">The initial <see cref="DigitalPtzState"/> of the video player instantiated from this configuration.</param>
        public RendererConfiguration(
            FillMode initialFillMode,
            RenderMode renderMode,
            SolidColorBrush clearColor = null,
            DigitalPtzState initialPtzState = null)
        {
            // A null clear color is stored as null rather than replaced, and it stands for a
            // transparent black background. ClearColor is the only settable property, so it can
            // still change after construction.
            this.ClearColor = clearColor;
            this.InitialFillMode = initialFillMode;
            this.RenderMode = renderMode;
            // A null PTZ state is replaced by the shared DefaultState (offset 0,0, zoom 1), so
            // InitialPtzState is never null. That instance is shared across every renderer
            // configuration that falls back to it.
            this.InitialPtzState = initialPtzState ?? DigitalPtzState.DefaultState;
        }

        /// <summary>
        /// Gets the <see cref="FillMode"/> to use when a renderer instantiated from this configuration is started.
        /// </summary>
        public FillMode InitialFillMode { get; }

        /// <summary>
        /// Gets the <see cref="RenderMode"/> used when rendering instantiated from this configuration.
        /// </summary>
        public RenderMode RenderMode { get; }

        /// <summary>
        /// Gets or sets a value indicating the color to use when clearing the video element area, outside of the actual picture.
        /// </summary>
        public SolidColorBrush ClearColor { get; set; }

        /// <summary>
        /// Gets the initial <see cref="DigitalPtzState"/> of the video player instantiated from this configuration.
        /// </summary>
        public DigitalPtzState InitialPtzState { get; }
    }
}
