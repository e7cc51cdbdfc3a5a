namespace Telvonex.MediaEngine.Streaming
{
    using Telvonex.MediaEngine.Streaming.Data;

    /// <summary>
    /// The PTZ state of a stream's view.
    /// </summary>
    public class PtzState
    {
        /// <summary>
        /// Constructs a new <see cref="PtzState"/> instance.
        /// </summary>
        /// <param name="digitalPtzState">The digital PTZ state of the view.</param>
        public PtzState(DigitalPtzState digitalPtzState)
        {
            this.DigitalPtzState = digitalPtzState;
        }

        /// <summary>
        /// Gets the digital PTZ state of the view.
        /// </summary>
        public DigitalPtzState DigitalPtzState { get; }
    }
}
