/*
 * Keeps a borderless, non-activating native window sized and positioned over an area of a host WPF
 * window, so that a render service can draw video into it. The constructor creates and styles the
 * window handle. Show sizes and shows the window, passes its handle to the render service factory
 * and hooks host window events. After that, each move, resize, state or DPI change reruns the
 * geometry update through SetWindowPos. Video surfaces are created inside this window at their
 * placeholder elements' screen positions, converted to this window's pixels, and PrepareClose,
 * Close and Dispose tear it down in that order.
 */
namespace Telvonex.MediaEngine.UI.Private
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.TextFormatting;
    using Telvonex.Core.Logging;
    using Telvonex.MediaEngine.Services.Rendering;

    internal class RenderWindowGeometryService : IRenderWindowGeometryService
    {
        /// <summary>
        /// Factory called once by Show with the render window's handle as an id and the host's
        /// saved background brush.
        /// </summary>
        private readonly Func<RenderWindowId, SolidColorBrush, IRenderService> renderServiceProvider;
        /// <summary>
        /// Inset of the render window inside the area element, subtracted from the size in
        /// GetAreaElementSize and added to the origin in GetPosition.
        /// </summary>
        private readonly Thickness margin;
        /// <summary>
        /// Surfaces created by AttachVideo with their last requested visibility; SetVisibility
        /// ignores ids missing here, while GetVisibility asks the render service instead.
        /// </summary>
        private readonly IDictionary<RenderSurfaceId, bool> renderSurfaceVisibility = new Dictionary<RenderSurfaceId, bool>();
        private IRenderService renderService;
        /// <summary>
        /// Host background captured in Show before it is made transparent, restored by
        /// PrepareClose.
        /// </summary>
        private SolidColorBrush savedBackgroundColor;
        private Window renderWindow;
        private Window primaryWindow;
        private FrameworkElement areaElement;
        /// <summary>
        /// Native handle read in Show; it already exists there because SetRenderWindowStyle forced
        /// handle creation in the constructor.
        /// </summary>
        private IntPtr renderWindowHandle;

        public RenderWindowGeometryService(
            RenderWindowGeometryParameters parameters,
            Func<RenderWindowId, SolidColorBrush, IRenderService> renderServiceProvider)
        {
            this.renderServiceProvider = renderServiceProvider;
            this.primaryWindow = parameters.PrimaryWindow;
            this.areaElement = parameters.ElementAttachedTo;
            this.margin = parameters.Margin;

            // The 10 by 10 size only holds until Show's first geometry update, which resizes the
            // window to the area element through SetWindowPos if that element is loaded.
            this.renderWindow = new Window
            {
                Title = "RenderWindow - " + primaryWindow.Title,
                Background = parameters.Background,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.Manual,
                FlowDirection = FlowDirection.LeftToRight,
                Width = 10,
                Height = 10,
                Focusable = false,
                ShowActivated = false,
                ShowInTaskbar = false,
                Topmost = false,
            };

            if (!string.IsNullOrEmpty(parameters.AutomationId))
            {
                renderWindow.SetValue(AutomationProperties.AutomationIdProperty, parameters.AutomationId);
            }

            // Creates the native handle before the window is shown, so the extended styles set
            // there are in place at first show.
            SetRenderWindowStyle();
            // Gives the render window the host window's DPI so its point-to-pixel conversions
            // match the host before any DpiChanged event arrives.
            VisualTreeHelper.SetRootDpi(renderWindow, VisualTreeHelper.GetDpi(primaryWindow));
        }

        public IRenderService Show()
        {
            var windowInteropHelper = new WindowInteropHelper(renderWindow);
            this.renderWindowHandle = windowInteropHelper.Handle;

            // Sizes the still hidden window over the area element; this does nothing if the area
            // element is not loaded yet.
            UpdatePositionAndSize();

            // Non-solid backgrounds fall back to black; the chosen brush goes to the render
            // service and comes back to the host in PrepareClose.
            this.savedBackgroundColor = this.primaryWindow.Background as SolidColorBrush ?? Brushes.Black;
            this.renderWindow.Show();

            // Repeats the geometry update at ContextIdle, after pending layout and rendering, and
            // only then makes the host background transparent; the null check covers a Dispose
            // that ran before this callback.
            renderWindow.Dispatcher.BeginInvoke(
                new Action(
                    () =>
                    {
                        if (this.primaryWindow != null)
                        {
                            UpdatePositionAndSize();
                            this.primaryWindow.Background = Brushes.Transparent;
                        }
                        else
                        {
                            Log.Warn("Cannot set background: primary Window is null");
                        }
                    }),
                System.Windows.Threading.DispatcherPriority.ContextIdle);

            // The native handle value becomes the render window id passed to the factory.
            var renderWindowId = (RenderWindowId)renderWindowHandle.ToInt32();
            this.renderService = this.renderServiceProvider(renderWindowId, savedBackgroundColor);

            // Returns focus to the host window after the render window is shown.
            primaryWindow.Focus();
            // Every handler hooked here and at the IMediaEngineWindow check below is removed again
            // in Unsubscribe.
            primaryWindow.Closed += HandlePrimaryWindowClosed;
            primaryWindow.LocationChanged += HandlePrimaryWindowLocationChanged;
            primaryWindow.StateChanged += this.PrimaryWindowOnStateChanged;
            primaryWindow.DpiChanged += this.OnDpiChanged;
            areaElement.SizeChanged += HandleAreaElementSizeChanged;
            renderWindow.Activated += this.RenderWindowOnActivated;

            // When the host has an owner, the render window is reparented natively under that
            // owner.
            if (primaryWindow.Owner != null)
            {
                SetParentWindow(renderWindow, primaryWindow.Owner);
            }

            // Makes the render window the native parent of the host window.
            SetParentWindow(primaryWindow, renderWindow);
            if (primaryWindow is IMediaEngineWindow engineWindow)
            {
                engineWindow.RequestSizePositionUpdate += this.OnRequestSizePositionUpdate;
            }

            return this.renderService;
        }

        /// <summary>
        /// Unhooks host events and restores the saved background but leaves the render window and
        /// its render service in place for surfaces still attached.
        /// </summary>
        public void PrepareClose()
        {
            Unsubscribe();
            this.primaryWindow.Background = this.savedBackgroundColor;
        }

        /// <summary>
        /// Window.Close throws InvalidOperationException when called while the window is closing;
        /// that case is logged and ignored.
        /// </summary>
        public void Close()
        {
            try
            {
                this.renderWindow.Close();
            }
            catch (InvalidOperationException e)
            {
                Log.Error($"Trying to close a closing window {e}");
            }
        }

        /// <summary>
        /// Expects PrepareClose and Close to have run, as RenderWindowService does; after this,
        /// methods that use the render service or the windows cannot be called.
        /// </summary>
        public void Dispose()
        {
            this.renderService?.Dispose();
            this.renderService = null;
            this.primaryWindow = null;
            this.areaElement = null;
            this.renderWindow = null;
        }

        /// <summary>
        /// Returns null when PointToScreen fails because the placeholder has no presentation
        /// source; otherwise the surface is created at the placeholder's top-left corner in render
        /// window pixels.
        /// </summary>
        public RenderSurfaceId AttachVideo(FrameworkElement placeholder)
        {
            var placeholderSize = placeholder.GetPixelSize();

            Point rootPoint;
            try
            {
                rootPoint = placeholder.PointToScreen(new Point(0, 0));
            }
            catch (InvalidOperationException exc)
            {
                Log.Debug(exc);
                return null;
            }

            // For a right-to-left placeholder, local point (0, 0) maps to its right edge, so the
            // point is moved left by its width to reach the left edge.
            if (placeholder.FlowDirection == FlowDirection.RightToLeft)
            {
                rootPoint.Offset(-placeholder.ActualWidth, 0);
            }

            // Converts the screen point to render window device-independent coordinates and then
            // to pixels, matching the pixel size read above.
            rootPoint = renderWindow.PointToPixel(renderWindow.PointFromScreen(rootPoint));
            var id = this.renderService.CreateRenderSurface(rootPoint, placeholderSize);
            Log.Debug("Render Surface Attached: {0}", id);

            // The entry has to exist before SetVisibility, which skips unknown ids; Add throws if
            // the render service ever returns an id already registered here.
            this.renderSurfaceVisibility.Add(id, placeholder.IsVisible);
            SetVisibility(id, placeholder.IsVisible);

            // Activating the render window raises Activated, whose handler passes activation
            // straight back to the host window.
            this.renderWindow.Activate();
            return id;
        }

        public void DetachVideo(RenderSurfaceId id)
        {
            // The render service drops the surface first; the id then leaves the visibility map,
            // so later SetVisibility calls for it do nothing.
            renderService.RemoveRenderSurface(id);
            Log.Debug("Render surface detached: {0}", id);

            renderSurfaceVisibility.Remove(id);
        }

        public void SetVisibility(RenderSurfaceId id, bool visible)
        {
            if (!renderSurfaceVisibility.ContainsKey(id))
            {
                return;
            }

            renderSurfaceVisibility[id] = visible;
            renderService.SetSurfaceVisibility(id, visible);
        }

        public bool GetVisibility(RenderSurfaceId id)
        {
            return renderService.IsSurfaceVisible(id);
        }

        /// <summary>
        /// Computes the placeholder's rectangle in render window pixels right away; a null priority
        /// applies it synchronously, otherwise the already computed position and size are queued on
        /// the placeholder's dispatcher at that priority.
        /// </summary>
        public void UpdatePositionAndSize(
            RenderSurfaceId id,
            FrameworkElement placeholder,
            System.Windows.Threading.DispatcherPriority? dispatcherPriority)
        {
            // PointToScreen needs a presentation source, so placeholders that are unloaded or not
            // in a visual tree are logged and skipped.
            if (placeholder == null ||
                placeholder.IsLoaded == false ||
                PresentationSource.FromVisual(placeholder) == null)
            {
                Log.Debug("Unable to update position and size for {0}, not connected to visual or loaded.", id);
                return;
            }

            var size = placeholder.GetPixelSize();
            Point pos;

            try
            {
                pos = placeholder.PointToScreen(new Point(0, 0));
            }
            catch (InvalidOperationException exc)
            {
                Log.Debug(exc);
                return;
            }

            pos = renderWindow.PointFromScreen(pos);

            if (placeholder.FlowDirection == FlowDirection.RightToLeft)
            {
                pos.Offset(-placeholder.ActualWidth, 0);
            }

            pos = renderWindow.PointToPixel(pos);

            if (dispatcherPriority == null)
            {
                renderService.SetRenderSurfaceGeometry(id, pos, size);
                return;
            }

            placeholder.Dispatcher.BeginInvoke(
                new Action(() => renderService.SetRenderSurfaceGeometry(id, pos, size)),
                dispatcherPriority.Value);
        }

        /// <summary>
        /// Fits the render window to the area element minus its margin; for example, an 800 by 600
        /// area with margins of 10 left and right and 5 top and bottom gives 780 by 590, converted
        /// through the host window and placed at the screen point of the area's (10, 5). The values
        /// are truncated to int for SetWindowPos.
        /// </summary>
        public void UpdatePositionAndSize()
        {
            if (!this.areaElement.IsLoaded)
            {
                return;
            }

            Size size = GetAreaElementSize(areaElement.ActualWidth, areaElement.ActualHeight);
            Point position = GetPosition();

            // Keeps the z-order of the window and its owner and does not activate it.
            uint flags = NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOOWNERZORDER | NativeMethods.SWP_NOACTIVATE;
            NativeMethods.SetWindowPos(renderWindowHandle, IntPtr.Zero, (int)position.X, (int)position.Y, (int)size.Width, (int)size.Height, flags);
        }

        /// <summary>
        /// Sets the native parent of window's handle; when either window has no HwndSource yet, for
        /// example before it is shown, only a warning is logged.
        /// </summary>
        private void SetParentWindow(Window window, Window parentWindow)
        {
            var hwndSource = PresentationSource.FromVisual(window) as HwndSource;
            var parentHwndSource = PresentationSource.FromVisual(parentWindow) as HwndSource;

            if (hwndSource == null || parentHwndSource == null)
            {
                Log.Warn("Unable to set parent for window.");
                return;
            }

            var hwnd = hwndSource.Handle;
            var parentHwnd = parentHwndSource.Handle;

            NativeMethods.SetParent(hwnd, parentHwnd);
        }

        /// <summary>
        /// The null checks let this run after Dispose cleared the fields; PrepareClose and
        /// HandlePrimaryWindowClosed both call it, and removing a handler that is not attached does
        /// nothing.
        /// </summary>
        private void Unsubscribe()
        {
            if (this.renderWindow != null)
            {
                this.renderWindow.Activated -= this.RenderWindowOnActivated;
            }

            if (this.primaryWindow != null)
            {
                this.primaryWindow.Closed -= HandlePrimaryWindowClosed;
                this.primaryWindow.LocationChanged -= HandlePrimaryWindowLocationChanged;
                this.primaryWindow.StateChanged -= this.PrimaryWindowOnStateChanged;
                this.primaryWindow.DpiChanged -= this.OnDpiChanged;
                if (this.primaryWindow is IMediaEngineWindow engineWindow)
                {
                    engineWindow.RequestSizePositionUpdate -= this.OnRequestSizePositionUpdate;
                }
            }

            if (this.areaElement != null)
            {
                areaElement.SizeChanged -= HandleAreaElementSizeChanged;
            }
        }

        /// <summary>
        /// Subtracts the horizontal margins from the width and the vertical margins from the
        /// height, then converts the result through the host window's PointSizeToPixelSize.
        /// </summary>
        private Size GetAreaElementSize(double width, double height)
        {
            var size = new Size(width, height);
            size.Width -= (margin.Left + margin.Right);
            size.Height -= (margin.Top + margin.Bottom);

            return this.primaryWindow.PointSizeToPixelSize(size);
        }

        /// <summary>
        /// Returns the screen point of the area's top-left margin corner; when PointToScreen throws
        /// for lack of a presentation source it returns (0, 0), which moves the render window to
        /// the screen origin.
        /// </summary>
        private Point GetPosition()
        {
            var renderWindowPoint = new Point(0, 0);
            try
            {
                renderWindowPoint = areaElement.PointToScreen(new Point(margin.Left, margin.Top));
            }
            catch (InvalidOperationException exc)
            {
                Log.Debug(exc);
                return renderWindowPoint;
            }
            // The right-to-left shift is skipped when the area element is the host window itself.
            if (areaElement.FlowDirection == FlowDirection.RightToLeft && primaryWindow != areaElement)
            {
                renderWindowPoint.Offset(-areaElement.ActualWidth, 0);
            }

            return renderWindowPoint;
        }

        private void SetRenderWindowStyle()
        {
            var windowInteropHelper = new WindowInteropHelper(renderWindow);
            windowInteropHelper.EnsureHandle();
            var renderHandle = windowInteropHelper.Handle;
            var exStyle = (int)NativeMethods.GetWindowLongPtr(renderHandle, NativeMethods.GWL_EXSTYLE);
            // WS_EX_NOACTIVATE keeps clicks from activating the window, and WS_EX_TOOLWINDOW with
            // WS_EX_APPWINDOW cleared keeps it off the taskbar and the Alt+Tab list.
            exStyle |= NativeMethods.WS_EX_NOACTIVATE;
            exStyle |= NativeMethods.WS_EX_TOOLWINDOW;
            exStyle &= ~NativeMethods.WS_EX_APPWINDOW;
            NativeMethods.SetWindowLongPtr(renderHandle, NativeMethods.GWL_EXSTYLE, new IntPtr(exStyle));
        }

        /// <summary>
        /// Hands activation back to the host whenever the render window is activated, for instance
        /// by the Activate call in AttachVideo.
        /// </summary>
        private void RenderWindowOnActivated(object sender, EventArgs eventArgs)
        {
            this.primaryWindow?.Activate();
        }

        /// <summary>
        /// Queues the geometry update on the host's dispatcher at the default priority, so the
        /// event can be raised from any thread.
        /// </summary>
        private void OnRequestSizePositionUpdate(object sender, EventArgs eventArgs)
        {
            this.primaryWindow.Dispatcher.BeginInvoke(new Action(this.UpdatePositionAndSize));
        }

        /// <summary>
        /// Updates now and again at ContextIdle, after layout for the new state has run and the
        /// area element may have reached its final size.
        /// </summary>
        private void PrimaryWindowOnStateChanged(object sender, EventArgs eventArgs)
        {
            Log.Debug("{0} changed window state to {1}", this.primaryWindow.Title, this.primaryWindow.WindowState);
            UpdatePositionAndSize();
            this.primaryWindow.Dispatcher.BeginInvoke(
                new Action(this.UpdatePositionAndSize),
                System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void OnDpiChanged(object sender, DpiChangedEventArgs e)
        {
            VisualTreeHelper.SetRootDpi(renderWindow, e.NewDpi);
            UpdatePositionAndSize();
        }

        private void HandleAreaElementSizeChanged(object sender, SizeChangedEventArgs args)
        {
            UpdatePositionAndSize();
        }

        /// <summary>
        /// Moves without resizing: SWP_NOSIZE makes SetWindowPos ignore the zero width and height.
        /// </summary>
        private void HandlePrimaryWindowLocationChanged(object sender, EventArgs eventArgs)
        {
            uint flags = NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOSIZE |
                         NativeMethods.SWP_NOOWNERZORDER | NativeMethods.SWP_NOACTIVATE;
            Point position = this.GetPosition();
            NativeMethods.SetWindowPos(renderWindowHandle, IntPtr.Zero, (int)position.X, (int)position.Y, 0, 0, flags);
        }

        /// <summary>
        /// Closes the render window when the host closes, without restoring the background or
        /// disposing the render service.
        /// </summary>
        private void HandlePrimaryWindowClosed(object sender, EventArgs e)
        {
            Log.Debug("ControlEvent - Primary window closed, closing render window");
            this.Unsubscribe();
            this.renderWindow.Close();
        }
    }
}
