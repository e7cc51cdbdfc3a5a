namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// Codes of the native graph events the engine reacts to, with their native values.
    /// </summary>
    public enum GraphEventCode
    {
        /// <summary>
        /// All data of the source has been rendered.
        /// </summary>
        Complete = 0x01,

        /// <summary>
        /// The graph changed state; the first parameter is the new <see cref="FilterGraphState"/>.
        /// </summary>
        StateChange = 0x32
    }
}
