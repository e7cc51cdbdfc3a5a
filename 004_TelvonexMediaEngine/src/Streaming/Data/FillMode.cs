namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// <para>Defines possible playback aspect modes.</para>
    /// </summary>
    public enum FillMode
    {
        /// <summary>
        /// The playback renderer will not attempt to fix the destination aspect. Note that pixels are still assumed to be square.
        /// </summary>
        None = 0,

        /// <summary>
        /// After modification, the destination fits within the container
        /// and the content's aspect ratio is retained. After the fill,
        /// parts of the container may not be covered. Use UniformToFill
        /// to avoid not covered parts.
        /// </summary>
        Uniform = 1,

        /// <summary>
        /// After modification, the destination completely fills the container
        /// and the content's aspect ratio is retained. After the fill,
        /// part of the content might not be displayed.
        /// </summary>
        UniformToFill = 2,

        /// <summary>
        /// The names the engine's callers use: Stretch is <see cref="None"/>; Fit, ShowWhole and
        /// NoDistortion are <see cref="Uniform"/>; Fill is <see cref="UniformToFill"/>.
        /// </summary>
        Stretch = None,

        Fit = Uniform,

        ShowWhole = Uniform,

        NoDistortion = Uniform,

        Fill = UniformToFill
    }
}
