namespace Telvonex.MediaEngine.Streaming
{
    using System.Windows;
    using Telvonex.MediaEngine.Dewarp;

    /// <summary>
    /// Controls one opened stream: playback, digital PTZ and dewarp, geometry and metrics.
    /// Positions and sizes are in render surface pixels.
    /// </summary>
    public interface IStreamController
    {
        /// <summary>
        /// Gets the source the stream was opened from.
        /// </summary>
        string Source { get; }

        /// <summary>
        /// Gets the rectangle the picture is drawn into on the render surface.
        /// </summary>
        Rect DestinationRectangle { get; }

        Size DecodedVideoSize { get; }

        Size SurfaceSize { get; }

        /// <summary>
        /// Gets the digital zoom level; 1 is zoomed out completely.
        /// </summary>
        double ZoomLevel { get; }

        StreamMetrics Metrics { get; }

        /// <summary>
        /// Gets the dewarp control, or null when the stream is not dewarped.
        /// </summary>
        IDewarpController DewarpController { get; }

        void Play();

        void Stop();

        void Close();

        /// <summary>
        /// Zooms to the level, keeping the picture under the point where it is.
        /// </summary>
        void Zoom(Point point, double level);

        /// <summary>
        /// Zooms to the level around the current center point.
        /// </summary>
        void CenterZoom(double level);

        void SetCenterPoint(Point point);

        /// <summary>
        /// Maps a surface point to its place in the picture, (0,0) top left to (1,1) bottom right.
        /// </summary>
        Point GetImageCoordinates(Point point);
    }
}
