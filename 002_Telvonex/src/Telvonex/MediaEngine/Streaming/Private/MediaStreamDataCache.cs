namespace Telvonex.MediaEngine.Streaming.Private
{
    using System.Windows;
    using MediaEngine_Intermediate_DirectShow;

    /// <summary>
    /// The picture geometry and PTZ state of a graph, read just before it is closed, so that a
    /// closed stream still reports them.
    /// </summary>
    internal class MediaStreamDataCache
    {
        public MediaStreamDataCache(DirectShowBridge directShowBridge)
        {
            this.DestinationRectangle = directShowBridge.GetDestinationRectangle();
            this.SourceRectangle = directShowBridge.GetSourceRectangle();
            this.PtzState = new PtzState(directShowBridge.GetDigitalZoomState());
        }

        public Rect DestinationRectangle { get; }

        public Rect SourceRectangle { get; }

        public PtzState PtzState { get; }
    }
}
