/*
 * Declares the operations on one render window tied to a host window: Show creates its render
 * service, placeholder elements attach and position video surfaces, and RenderWindowService calls
 * PrepareClose before Close and Dispose.
 */
namespace Telvonex.MediaEngine.UI
{
    using System;
    using System.Windows;
    using System.Windows.Threading;
    using Services.Rendering;

    public interface IRenderWindowGeometryService : IDisposable
    {
        RenderSurfaceId AttachVideo(FrameworkElement placeholderElement);

        void DetachVideo(RenderSurfaceId id);

        void UpdatePositionAndSize();

        void SetVisibility(RenderSurfaceId id, bool visible);

        bool GetVisibility(RenderSurfaceId id);

        void UpdatePositionAndSize(
            RenderSurfaceId id,
            FrameworkElement placeholder,
            DispatcherPriority? dispatcherPriority = null);

        IRenderService Show();

        void Close();

        void PrepareClose();
    }
}
