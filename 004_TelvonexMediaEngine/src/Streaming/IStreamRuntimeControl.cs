namespace Telvonex.MediaEngine.Streaming
{
    using System;
    using System.Windows;
    using Telvonex.MediaEngine.Dewarp;

    /// <summary>
    /// Runs one render surface's stream on the native graph: playback, digital PTZ and the
    /// stream's picture geometry, in surface pixels.
    /// </summary>
    public interface IStreamRuntimeControl
    {
        Rect DestinationRectangle { get; }

        Size DecodedVideoSize { get; }

        Size RenderSurfaceSize { get; }

        double ZoomLevel { get; }

        StreamMetrics Metrics { get; }

        IDewarpController DewarpRuntimeControl { get; }

        void Play();

        void Stop();

        void Close();

        void Zoom(Point p, double level, bool zoomTowardsMouseCursor);

        void SetCenterPoint(Point point);

        Point GetImageCoordinates(Point imagePoint);
    }
}
