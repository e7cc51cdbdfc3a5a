namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// The state of a stream's filter graph. Stopped, Paused and Running carry the native filter
    /// state values that a StateChange graph event reports.
    /// </summary>
    public enum FilterGraphState
    {
        Stopped = 0,

        Paused = 1,

        Running = 2,

        /// <summary>
        /// No graph exists.
        /// </summary>
        Closed = 3,

        /// <summary>
        /// The graph is being built.
        /// </summary>
        Opening = 4
    }
}
