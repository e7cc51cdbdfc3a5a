namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// Defines hardware decoding modes.
    /// </summary>
    public enum HardwareDecodingMode
    {
        /// <summary>
        /// The default Windows Media Foundation software decoder will be used.
        /// </summary>
        Off = 0,

        /// <summary>
        /// The on device H264 decoder will be used. The host platform must support streaming of overlapping intra frames.
        /// </summary>
        On = 1,

        /// <summary>
        /// Platform capabilities will be introspected, and the on device decoder will be used only if deemed possible.
        /// </summary>
        Auto = 2,

        /// <summary>
        /// The on device H264 decoder is used as with On. The difference is that a supplied custom pixelrate limit will be used.
        /// </summary>
        Custom = 3,

        /// <summary>
        /// The on device H264 decoder is used for streams in the H264 baseline profile; the program's rendering settings start with it.
        /// </summary>
        ForceH264Baseline = 4
    }
}
