using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.UI.Private;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

namespace Telvonex.MediaEngine.UI
{
    public class AttachVideoBehavior : BehaviorBase<Panel>
    {
        /// <summary>
        /// Two-way by default with a PropertyChanged trigger, so the surface id assigned after
        /// attach flows straight back to the bound source.
        /// </summary>
        private static readonly DependencyProperty RenderSurfaceIdProperty = DependencyProperty.Register(
            nameof(RenderSurfaceId),
            typeof(RenderSurfaceId),
            typeof(AttachVideoBehavior),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        /// <summary>
        /// Each change runs OnStreamControllerValueChanged, which recomputes VideoSurfaceSize for a
        /// non-null controller.
        /// </summary>
        private static readonly DependencyProperty StreamControllerProperty = DependencyProperty.Register(
            nameof(StreamController),
            typeof(IStreamController),
            typeof(AttachVideoBehavior),
            new FrameworkPropertyMetadata(OnStreamControllerValueChanged)
            {
                BindsTwoWayByDefault = true
            });

        private static readonly DependencyProperty VideoSurfaceSizeProperty = DependencyProperty.Register(
            nameof(VideoSurfaceSize),
            typeof(Size),
            typeof(AttachVideoBehavior),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        /// <summary>
        /// Both services are resolved once in the constructor and used for every attach, update,
        /// visibility change and detach.
        /// </summary>
        private readonly IRenderWindowService renderWindowService;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// The id the service returned from AttachVideo. It is null before the attach runs and
        /// after the detach; every update path checks it before calling the service.
        /// </summary>
        private RenderSurfaceId renderSurfaceId;
        /// <summary>
        /// Set on unload and cleared on load. Queued actions check it again when they run, because
        /// work queued before an unload can still execute afterwards.
        /// </summary>
        private bool isClosing;
        /// <summary>
        /// The window whose DpiChanged event is subscribed, kept so that the same handler can be
        /// removed on unload.
        /// </summary>
        private Window owner;

        public AttachVideoBehavior()
        {
            renderWindowService = ServiceResolver.Resolve<IRenderWindowService>();
            dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
        }

        public RenderSurfaceId RenderSurfaceId
        {
            get => (RenderSurfaceId)GetValue(RenderSurfaceIdProperty);
            set => SetValue(RenderSurfaceIdProperty, value);
        }

        public IStreamController StreamController
        {
            get => (IStreamController)GetValue(StreamControllerProperty);
            set => SetValue(StreamControllerProperty, value);
        }

        public Size VideoSurfaceSize
        {
            get => (Size)GetValue(VideoSurfaceSizeProperty);
            set => SetValue(VideoSurfaceSizeProperty, value);
        }

        protected override void Initialize()
        {
            AssociatedObject.Loaded += AssociatedObjectOnLoaded;
            AssociatedObject.Unloaded += AssociatedObjectOnUnloaded;
            AssociatedObject.SizeChanged += OnSizeChanged;
            AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;

            if (AssociatedObject.IsLoaded)
            {
                // Loaded has already fired for this panel, so the handler is invoked directly to
                // still attach the video.
                AssociatedObjectOnLoaded(this, new EventArgs());
            }
        }

        protected override void Uninitialize()
        {
            AssociatedObject.Loaded -= AssociatedObjectOnLoaded;
            AssociatedObject.Unloaded -= AssociatedObjectOnUnloaded;
            AssociatedObject.SizeChanged -= OnSizeChanged;
            AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
        }

        /// <summary>
        /// Returns a completed task when closing. Otherwise, on the UI thread, sends the panel's
        /// geometry to the service and then refreshes VideoSurfaceSize from the controller's
        /// current destination rectangle.
        /// </summary>
        private Task UpdatePositionAndSizeAsync()
        {
            if (isClosing)
            {
                return Task.CompletedTask;
            }

            return dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                // Checked again inside the dispatched action, because an unload or detach may have
                // happened between queuing and running it.
                if (renderSurfaceId == null || isClosing || AssociatedObject == null)
                {
                    return;
                }

                Log.Debug("Updating position and size for render surface: {0} - {1}", renderSurfaceId, GetSourceWithObscuredEncryption());

                renderWindowService.UpdatePositionAndSize(
                    renderSurfaceId,
                    AssociatedObject);

                if (StreamController == null)
                {
                    return;
                }

                UpdateVideoSurfaceSize(StreamController.DestinationRectangle);
            });
        }

        private string GetSourceWithObscuredEncryption()
        {
            // The controller's Source goes through the obscuring service before it is logged; with
            // no controller, null is passed.
            return UriEncryptionObscureService.GetSourceWithObscuredEncryption(StreamController?.Source);
        }

        private Task UpdateVideoSurfaceSizeAsync()
        {
            if (StreamController == null || isClosing || AssociatedObject == null)
            {
                return Task.CompletedTask;
            }

            // Captured on the calling thread because dependency properties can only be read on
            // their owning dispatcher thread, not inside Task.Run.
            var streamController = StreamController;
            return Task.Run(
                () =>
                {
                    if (isClosing)
                    {
                        return;
                    }

                    var destinationRectangle = streamController.DestinationRectangle;

                    // The destination rectangle is not yet known at startup.
                    if (destinationRectangle.Width < 0 ||
                        destinationRectangle.Height < 0)
                    {
                        return;
                    }

                    // Writing VideoSurfaceSize must happen on the dispatcher thread, so the value
                    // read on the thread pool is posted back at ContextIdle priority.
                    Dispatcher.BeginInvoke(new Action(
                        () =>
                        {
                            if (AssociatedObject == null)
                            {
                                return;
                            }

                            UpdateVideoSurfaceSize(destinationRectangle);
                        }),
                        DispatcherPriority.ContextIdle);
                });
        }

        private void AssociatedObjectOnLoaded(object sender, EventArgs args)
        {
            // Cleared here so that a panel loaded again after an unload can attach a new surface.
            isClosing = false;

            owner = Window.GetWindow(AssociatedObject);
            if (owner != null)
            {
                owner.DpiChanged += OwnerOnDpiChanged;
            }

            // Logic in this method is going to dynamically change the visual internals of the WPF page.
            // We know DispatcherPriority.ContextIdle should be safe to run layout visual changes.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                if (isClosing)
                {
                    Log.Debug("Unable to AttachVideo since control no longer loaded.");
                    return;
                }

                // A panel without a presentation source is not connected to a displayed visual
                // tree, so the attach is skipped and renderSurfaceId stays null.
                if (PresentationSource.FromVisual(AssociatedObject) == null)
                {
                    Log.Debug("Unable to AttachVideo since PresentationSource is not connected.");
                    return;
                }

                renderSurfaceId = renderWindowService.AttachVideo(AssociatedObject);
                RenderSurfaceId = renderSurfaceId;
            }, DispatcherPriority.ContextIdle);
        }

        private void AssociatedObjectOnUnloaded(object sender, RoutedEventArgs args)
        {
            isClosing = true;

            if (owner != null)
            {
                owner.DpiChanged -= OwnerOnDpiChanged;
            }

            // The bound id is cleared immediately, while the private field keeps the id until the
            // queued detach below runs.
            RenderSurfaceId = null;
            owner = null;

            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                if (renderSurfaceId == null)
                {
                    Log.Debug("Unable to detach video since render surface is null.");
                    return;
                }

                // Clearing the two-way StreamController also pushes null back to its bound source
                // before the surface is detached.
                StreamController = null;
                renderWindowService.DetachVideo(renderSurfaceId);
                renderSurfaceId = null;
            }, DispatcherPriority.ContextIdle);
        }

        private void OwnerOnDpiChanged(object sender, DpiChangedEventArgs e)
        {
            UpdatePositionAndSizeAsync().FailOnFaulted();
        }

        /// <summary>
        /// Converts the destination rectangle from device pixels to DIPs by dividing by the DPI
        /// scale. For example, 1920x1080 pixels at scale 1.5 gives 1280x720.
        /// </summary>
        private void UpdateVideoSurfaceSize(Rect destinationRectangle)
        {
            if (destinationRectangle.IsEmpty)
            {
                return;
            }

            var dpi = AssociatedObject.GetDpi();
            var pixelSize = destinationRectangle.Size;
            VideoSurfaceSize = new Size(pixelSize.Width / dpi.Width, pixelSize.Height / dpi.Height);
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // Ignored until a surface exists, while the panel is not loaded, and once an unload
            // has begun.
            if (renderSurfaceId == null ||
                !AssociatedObject.IsLoaded ||
                isClosing)
            {
                return;
            }

            // When the control is visible, immediately update the visibility to
            // minimize delay when showing video.
            if ((bool)args.NewValue)
            {
                renderWindowService.SetVisibility(renderSurfaceId, true);
            }
            else
            {
                // When the control is un-visible, wait until rendering is idle before hiding
                // the video window to prevent the video from taking the area of another control
                // that is currently rendering.
                dispatcherService.BeginDispatchOnUIThread(() =>
                {
                    // Hiding is skipped when the panel became visible again, or the surface was
                    // detached, before this Render-priority action ran.
                    if (AssociatedObject.IsVisible || renderSurfaceId == null)
                    {
                        return;
                    }

                    renderWindowService.SetVisibility(renderSurfaceId, false);
                }, DispatcherPriority.Render);
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs args)
        {
            // Unchanged sizes and a collapse to 0x0 do not trigger an update, so the last geometry
            // sent to the service is kept.
            if (renderSurfaceId == null                         ||
                args.NewSize == args.PreviousSize               ||
                args.NewSize == new Size(0, 0))
            {
                return;
            }

            UpdatePositionAndSizeAsync().FailOnFaulted();
        }

        private static void OnStreamControllerValueChanged(
            DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            var streamController = args.NewValue as IStreamController;
            var surface = (AttachVideoBehavior)obj;

            // A null controller leaves the last VideoSurfaceSize in place. A behavior that is not
            // attached yet has no panel whose DPI could be read.
            if (streamController == null || surface?.AssociatedObject == null)
            {
                return;
            }

            surface.UpdateVideoSurfaceSizeAsync().FailOnFaulted();
        }
    }
}
