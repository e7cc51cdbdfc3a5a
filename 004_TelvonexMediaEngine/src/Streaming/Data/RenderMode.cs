namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// Defines possible playback rendering modes.
    /// </summary>
    public enum RenderMode
    {
        /// <summary>
        /// Playback will be executed without rendering.
        /// </summary>
        None = 0,

        /// <summary>
        /// Playback will be rendered as usually, using the Telvonex Video Renderer filter.
        /// </summary>
        TelvonexVideoRenderer = 1,

        /// <summary>
        /// Playback will be rendered using the Enhanced Video Renderer filter.
        /// </summary>
        EnhancedVideoRenderer = 2,

        /// <summary>
        /// Playback will be rendered frame by frame at each frame's time; the program's rendering settings start with it.
        /// </summary>
        FrameAccurate = 3
    }
}
