namespace Telvonex.MediaEngine.Services.Rendering
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.MediaEngine.Streaming;

    /// <summary>
    /// Creates the render surfaces of one render window and opens streams on them. Positions and
    /// sizes are in pixels of the render window's client area.
    /// </summary>
    public interface IRenderService : IDisposable
    {
        RenderSurfaceId CreateRenderSurface(Point position, Size size);

        /// <summary>
        /// Closes the surface's stream, if any, and destroys the surface.
        /// </summary>
        void RemoveRenderSurface(RenderSurfaceId id);

        void SetRenderSurfaceGeometry(RenderSurfaceId id, Point position, Size size);

        void SetSurfaceVisibility(RenderSurfaceId id, bool visible);

        bool IsSurfaceVisible(RenderSurfaceId id);

        /// <summary>
        /// Opens a stream on the surface; it completes when the stream is open and paused, and
        /// fails with a <see cref="MediaStreamException"/> when it cannot be opened.
        /// </summary>
        Task<IStreamController> OpenStreamAsync(RenderSurfaceId id, StreamConfiguration configuration, CancellationToken ct);
    }
}
