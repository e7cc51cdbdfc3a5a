/*
 * Declares the application-wide entry point that keeps one render window per host Window, finds a
 * video surface's render window through the Window holding its placeholder, and opens streams on
 * attached surfaces.
 */
namespace Telvonex.MediaEngine.UI
{
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;
    using Telvonex.MediaEngine.Services.Rendering;
    using Telvonex.MediaEngine.Streaming;

    public interface IRenderWindowService
    {
        bool IsRenderWindowAttached(Window window);

        void AttachRenderWindow(RenderWindowGeometryParameters parameters);

        void DetachRenderWindow(Window owner);

        RenderSurfaceId AttachVideo(FrameworkElement placeholder);

        void DetachVideo(RenderSurfaceId id);

        void UpdatePositionAndSize(Window owner);

        void UpdatePositionAndSize(
            RenderSurfaceId id,
            FrameworkElement placeholder,
            DispatcherPriority? dispatcherPriority = null);

        /// <summary>
        /// RenderWindowService returns a task whose result is null when no render window holds the
        /// id.
        /// </summary>
        Task<IStreamController> OpenStreamAsync(RenderSurfaceId id, StreamConfiguration configuration, CancellationToken ct);

        void SetVisibility(RenderSurfaceId id, bool visible);

        bool GetVisibility(RenderSurfaceId id);
    }
}
