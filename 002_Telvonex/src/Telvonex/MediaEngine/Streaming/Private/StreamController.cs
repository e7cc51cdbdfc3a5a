/*
 * Adapts a stream's runtime control to IStreamController for callers. Source is copied once from
 * the configuration when the controller is made. Every other property is read from the runtime
 * control on each access, so values such as ZoomLevel and Metrics are current, not cached. Play,
 * Stop, Close and the zoom methods forward directly to the runtime control.
 */
namespace Telvonex.MediaEngine.Streaming.Private
{
    using System.Windows;
    using Telvonex.MediaEngine.Dewarp;

    /// <summary>
    /// The controller of a stream opened on a render surface, over the surface's runtime control.
    /// </summary>
    internal class StreamController : IStreamController
    {
        private readonly IStreamRuntimeControl runtimeControl;

        public StreamController(IStreamRuntimeControl runtimeControl, StreamConfiguration configuration)
        {
            this.runtimeControl = runtimeControl;
            this.Source = configuration.SourceFilterConfiguration.Source;
        }

        public string Source { get; }

        public Rect DestinationRectangle => this.runtimeControl.DestinationRectangle;

        public Size DecodedVideoSize => this.runtimeControl.DecodedVideoSize;

        public Size SurfaceSize => this.runtimeControl.RenderSurfaceSize;

        public double ZoomLevel => this.runtimeControl.ZoomLevel;

        public StreamMetrics Metrics => this.runtimeControl.Metrics;

        public IDewarpController DewarpController => this.runtimeControl.DewarpRuntimeControl;

        public void Play()
        {
            this.runtimeControl.Play();
        }

        public void Stop()
        {
            this.runtimeControl.Stop();
        }

        public void Close()
        {
            // Closing does not remove the stream from the RenderService map that holds it.
            this.runtimeControl.Close();
        }

        public void Zoom(Point point, double level)
        {
            // Zooms towards the given point, with zoomTowardsMouseCursor set to true.
            this.runtimeControl.Zoom(point, level, zoomTowardsMouseCursor: true);
        }

        public void CenterZoom(double level)
        {
            // Unlike Zoom, passes a zero point with zoomTowardsMouseCursor set to false.
            this.runtimeControl.Zoom(new Point(0, 0), level, zoomTowardsMouseCursor: false);
        }

        public void SetCenterPoint(Point point)
        {
            this.runtimeControl.SetCenterPoint(point);
        }

        public Point GetImageCoordinates(Point point)
        {
            return this.runtimeControl.GetImageCoordinates(point);
        }
    }
}
