/*
 * A borderless WPF window base that applies a ShowBorders flag to its frame and resize border,
 * centres itself on its owner or the owner's screen when loaded, and pulls itself back when moved
 * off every screen. The constructor subscribes to lifetime events. Once the native handle exists,
 * a message hook is attached that sets maximised size through WM_GETMINMAXINFO and checks the
 * position on each position change, and closing removes that hook again. Turning ShowBorders off
 * zeroes the WindowChrome caption height and saves it so that turning it back on restores it.
 * DpiExtension converts between device-independent units and pixels using the visual's DPI scale,
 * and NativeMethods holds the user32 calls and message ids the window uses.
 */
namespace CameraCompanion.Video.RenderWindow
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;
    using System.Windows.Shell;
    using Cursors = System.Windows.Input.Cursors;
    using Point = System.Windows.Point;
    using Screen = System.Windows.Forms.Screen;
    using Size = System.Windows.Size;

    public class ChromeWindow : Window
    {
        public static readonly DependencyProperty ShowBordersProperty;
        public static readonly DependencyProperty WindowTitleBarForegroundProperty;
        /// <summary>
        /// WindowRectangle subtracts this from Left/Top and adds twice it to Width/Height, so -5
        /// insets the rectangle by 5 on each side: Left 100 and Width 300 become x 105 and width
        /// 290 before DPI scaling. A window must therefore overlap a working area by more than its
        /// outer 5 units to count as on screen.
        /// </summary>
        private const int WindowOutOfBoundsMargin = -5;

        private readonly Thickness defaultThickness = new Thickness(4);
        /// <summary>
        /// Caption height saved when borders are hidden and restored when they are shown; it stays
        /// 0 until borders have been hidden once.
        /// </summary>
        private double oldCaptionHeight;
        /// <summary>
        /// Last position recorded by the hook, used to step back when a move leaves the window off
        /// every screen.
        /// </summary>
        private double oldLeft;
        private double oldTop;
        /// <summary>
        /// True between WMENTERSIZEMOVE and WMEXITSIZEMOVE, while the user drags or resizes, so the
        /// hook does not snap the window back mid-drag.
        /// </summary>
        private bool manuallyMovingWindow;

        static ChromeWindow()
        {
            // Defaults to true, and each change reapplies the chrome through OnShowBordersChanged.
            ShowBordersProperty =
                DependencyProperty.Register(
                    nameof(ShowBorders),
                    typeof(bool),
                    typeof(ChromeWindow),
                    new PropertyMetadata(true, OnShowBordersChanged));
            WindowTitleBarForegroundProperty =
                DependencyProperty.Register(
                    nameof(WindowTitleBarForeground),
                    typeof(System.Windows.Media.Brush),
                    typeof(ChromeWindow),
                    new FrameworkPropertyMetadata(System.Windows.Media.Brushes.HotPink));

            // Makes WPF look up a theme style keyed on ChromeWindow instead of the Window style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ChromeWindow),
                new FrameworkPropertyMetadata(typeof(ChromeWindow)));
        }

        public ChromeWindow()
        {
            // AllowsTransparency requires WindowStyle None, and both must be set before the window
            // is shown, which is why they are set here.
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            this.ContentRendered += this.Window_OnContentRendered;
            SourceInitialized += this.OnSourceInitialized;
            BorderThickness = this.defaultThickness;
            Loaded += this.OnLoaded;
            this.manuallyMovingWindow = false;
        }

        public bool ShowBorders
        {
            get => (bool)this.GetValue(ShowBordersProperty);
            set => this.SetValue(ShowBordersProperty, value);
        }

        public System.Windows.Media.Brush WindowTitleBarForeground
        {
            get => (System.Windows.Media.Brush)this.GetValue(WindowTitleBarForegroundProperty);
            set => this.SetValue(WindowTitleBarForegroundProperty, value);
        }

        private Rectangle WindowRectangle
        {
            // Left/Top/Width/Height are truncated to int and scaled by DPI, because the rectangle
            // is compared against Screen working areas, which are in pixels.
            get => new Rectangle(
                    this.PointToPixel((int)Left - WindowOutOfBoundsMargin),
                    this.PointToPixel((int)Top - WindowOutOfBoundsMargin),
                    this.PointToPixel((int)Width + (2 * WindowOutOfBoundsMargin)),
                    this.PointToPixel((int)Height + (2 * WindowOutOfBoundsMargin)));
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // If another handler cancelled the close, the hook and Loaded handler are kept so the
            // window keeps working.
            if (e.Cancel)
            {
                return;
            }

            this.Loaded -= this.OnLoaded;

            var hwnd = new WindowInteropHelper(this).Handle;
            // A zero handle means no native window was created, so no hook was ever added.
            if (hwnd == IntPtr.Zero)
            {
                return;
            }

            var source = HwndSource.FromHwnd(hwnd);
            source?.RemoveHook(this.WindowProc);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // OnShowBordersChanged ignores calls made before IsLoaded, so the current value is
            // replayed here as a change to apply anything set earlier.
            OnShowBordersChanged(this, new DependencyPropertyChangedEventArgs(ShowBordersProperty, !this.ShowBorders, this.ShowBorders));
            this.SetWindowStartupLocation();
        }

        private void SetWindowStartupLocation()
        {
            // Only owned windows are placed here; otherwise WPF's own startup placement stands.
            if (!(this.Owner is { } owner))
            {
                return;
            }

            // ActualWidth/Height times DPI scale, since SetWindowPos takes pixels.
            var windowSize = this.GetPixelSize();
            double left, top;
            switch (WindowStartupLocation)
            {
                case WindowStartupLocation.CenterOwner:
                    {
                        var ownerCoordinates =
                            owner.PointToScreen(new Point(0, 0));
                        var ownerSize = owner.GetPixelSize();
                        // Example: owner at screen x 200, owner 800 px wide, window 400 px wide
                        // gives left = 200 + 400 - 200 = 400.
                        left = ownerCoordinates.X + (ownerSize.Width / 2) - (windowSize.Width / 2);
                        top = ownerCoordinates.Y + (ownerSize.Height / 2) - (windowSize.Height / 2);
                        break;
                    }

                case WindowStartupLocation.CenterScreen:
                    {
                        // Centres on the screen that holds the owner, which need not be the
                        // primary screen.
                        var workingArea = Screen.FromHandle(new WindowInteropHelper(owner).Handle).WorkingArea;
                        left = workingArea.Left + (workingArea.Width / 2) - (windowSize.Width / 2);
                        top = workingArea.Top + (workingArea.Height / 2) - (windowSize.Height / 2);
                        break;
                    }

                case WindowStartupLocation.Manual:
                    return;
                default:
                    return;
            }
            // SWP_NOSIZE makes the zero width and height arguments ignored, and the two z-order
            // flags keep the stacking order unchanged.
            NativeMethods.SetWindowPos(
                new WindowInteropHelper(this).Handle,
                IntPtr.Zero,
                (int)left,
                (int)top,
                0,
                0,
                NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOOWNERZORDER);
        }

        private void OnSourceInitialized(object sender, EventArgs eventArgs)
        {
            // Unsubscribes first so the hook is added only once.
            this.SourceInitialized -= this.OnSourceInitialized;
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source?.AddHook(this.WindowProc);
        }

        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // handled stays false for every message, so WPF's default processing still runs after
            // this hook.
            handled = false;
            switch (msg)
            {
                case NativeMethods.WMGETMINMAXINFO:
                    this.WmGetMinMaxInfo(hwnd, lParam);
                    break;
                case NativeMethods.WMWINDOWPOSCHANGED:
                    // During a user drag the check waits for WMEXITSIZEMOVE. Otherwise a move that
                    // leaves the window off every working area is undone by restoring the last
                    // recorded position.
                    if (!this.manuallyMovingWindow && this.IsWindowOutOfBounds())
                    {
                        this.Left = this.oldLeft;
                        this.Top = this.oldTop;
                        if (this.IsWindowOutOfBounds())
                        {
                            // Fallback when the recorded position is off every screen as well.
                            this.Left = this.Top = 0;
                        }
                    }

                    // Recorded after any correction, so the next bad move reverts to a position
                    // already accepted here.
                    this.oldLeft = this.Left;
                    this.oldTop = this.Top;
                    break;
                case NativeMethods.WMENTERSIZEMOVE:
                    this.manuallyMovingWindow = true;
                    break;
                case NativeMethods.WMEXITSIZEMOVE:
                    this.OnLocationChangedManually();
                    // Checks once after the drag ends, then clears the flag so later programmatic
                    // moves are checked by the hook again.
                    this.manuallyMovingWindow = false;
                    break;
            }

            return IntPtr.Zero;
        }

        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            if (!(HwndSource.FromHwnd(hwnd)?.RootVisual is ChromeWindow window))
            {
                return;
            }

            var screen = Screen.FromHandle(new WindowInteropHelper(window).Handle);
            var monitorWorkingArea = screen.WorkingArea;
            var monitorBoundaries = screen.Bounds;

            // Copies the native MINMAXINFO into the managed struct, edits it, and writes it back
            // with StructureToPtr.
            var mmi = (NativeMethods.MinMaxInfo)Marshal.PtrToStructure(lParam, typeof(NativeMethods.MinMaxInfo));
            // ptMaxPosition is relative to the monitor, so the maximised position is the working
            // area's offset from the monitor edge; a 40 px taskbar along the top gives y 40.
            mmi.ptMaxPosition.x = Math.Abs(monitorWorkingArea.Left - monitorBoundaries.Left);
            mmi.ptMaxPosition.y = Math.Abs(monitorWorkingArea.Top - monitorBoundaries.Top);
            // With borders the maximised window fills the working area and leaves the taskbar
            // visible; without them it covers the whole monitor.
            if (this.ShowBorders)
            {
                mmi.ptMaxSize.x = monitorWorkingArea.Width;
                mmi.ptMaxSize.y = monitorWorkingArea.Height;
            }
            else
            {
                mmi.ptMaxSize.x = monitorBoundaries.Width;
                mmi.ptMaxSize.y = monitorBoundaries.Height;
            }

            // Equal tracking size means a drag resize cannot exceed the maximised size.
            mmi.ptMaxTrackSize.x = mmi.ptMaxSize.x;
            mmi.ptMaxTrackSize.y = mmi.ptMaxSize.y;

            Marshal.StructureToPtr(mmi, lParam, true);
        }

        private static void OnShowBordersChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Changes before load are ignored here and applied by OnLoaded instead.
            if (!(dependencyObject is ChromeWindow window) || !window.IsLoaded)
            {
                return;
            }

            var windowChrome = WindowChrome.GetWindowChrome(window);
            if (windowChrome == null)
            {
                return;
            }

            if ((bool)args.NewValue)
            {
                // Restores only when the caption is currently zero, so setting true twice does
                // nothing; the 0.001 tolerance avoids exact double comparison.
                if (Math.Abs(windowChrome.CaptionHeight) < 0.001)
                {
                    window.BorderThickness = window.defaultThickness;
                    windowChrome.ResizeBorderThickness = window.defaultThickness;
                    windowChrome.CaptionHeight = window.oldCaptionHeight;
                }
            }
            else
            {
                if (Math.Abs(windowChrome.CaptionHeight) > 0.001)
                {
                    window.BorderThickness = new Thickness(0);
                    windowChrome.ResizeBorderThickness = new Thickness(0);
                    // Saved before zeroing so that a later true value can restore it.
                    window.oldCaptionHeight = windowChrome.CaptionHeight;
                    windowChrome.CaptionHeight = 0;
                }
            }
        }

        private static Screen GetScreenWithPoint(System.Drawing.Point point)
        {
            // Returns null when the point lies on no screen.
            return Screen.AllScreens.FirstOrDefault(screen => screen.Bounds.Contains(point.X, point.Y));
        }

        private int PointToPixel(int point)
        {
            // Converts one coordinate along X with the horizontal DPI scale and truncates: 101
            // units at scale 1.5 gives 151.5, returned as 151.
            var pixel = this.PointToPixel(new System.Windows.Point(point, 0));
            return (int)pixel.X;
        }

        private int PixelToPoint(int pixel)
        {
            var point = this.PixelToPoint(new System.Windows.Point(pixel, 0));
            return (int)point.X;
        }

        private bool IsWindowOutOfBounds()
        {
            // Width or Height is NaN when not set explicitly; such a window counts as in bounds.
            if (double.IsNaN(Width) || double.IsNaN(Height))
            {
                // Window haven't been properly initialized.
                return false;
            }
            var windowRectangle = this.WindowRectangle;
            var isOutOfBounds = true;
            // Out of bounds only when the rectangle meets no screen's working area.
            foreach (var screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.IntersectsWith(windowRectangle))
                {
                    isOutOfBounds = false;
                }
            }

            return isOutOfBounds;
        }

        private void OnLocationChangedManually()
        {
            // After a user drag, moves a window that is off every screen back onto the screen
            // under the cursor.
            if (!this.IsWindowOutOfBounds())
            {
                return;
            }

            var rectangle = this.WindowRectangle;
            var cursorScreen = GetScreenWithPoint(System.Windows.Forms.Cursor.Position);
            // Nothing is done when the cursor is on no screen or the window already touches the
            // cursor's screen.
            if (cursorScreen == null || cursorScreen.WorkingArea.IntersectsWith(rectangle))
            {
                return;
            }

            // Keeps the window's X and width but spans the screen's full height, so missing it
            // means the window lies beside the working area horizontally; horizontalDimensions
            // tests the vertical axis the same way.
            var verticalDimensions = new Rectangle(
                rectangle.X,
                this.PointToPixel(cursorScreen.WorkingArea.Top),
                rectangle.Width,
                this.PointToPixel((int)cursorScreen.WorkingArea.Height));
            var horizontalDimensions = new Rectangle(
                this.PointToPixel(cursorScreen.WorkingArea.Left),
                rectangle.Top,
                this.PointToPixel((int)cursorScreen.WorkingArea.Width),
                rectangle.Height);

            if (!cursorScreen.WorkingArea.IntersectsWith(verticalDimensions))
            {
                // A window to the right gets its right edge aligned with the screen's right edge;
                // otherwise its left edge goes to the screen's left edge.
                if (this.Left > cursorScreen.WorkingArea.Left)
                {
                    this.Left = cursorScreen.WorkingArea.Left + this.PixelToPoint(cursorScreen.WorkingArea.Width) -
                                this.Width;
                }
                else
                {
                    this.Left = cursorScreen.WorkingArea.Left;
                }
            }

            if (cursorScreen.WorkingArea.IntersectsWith(horizontalDimensions))
            {
                return;
            }

            // Same alignment on the vertical axis: a window below goes to the bottom edge,
            // otherwise to the top edge.
            if (this.Top > cursorScreen.WorkingArea.Top)
            {
                this.Top = cursorScreen.WorkingArea.Top + this.PixelToPoint(cursorScreen.WorkingArea.Height) -
                           this.Height;
            }
            else
            {
                this.Top = cursorScreen.WorkingArea.Top;
            }
        }

        private void Window_OnContentRendered(object sender, EventArgs e)
        {
            // Runs once, on first render, and requests a new render of the window.
            this.ContentRendered -= this.Window_OnContentRendered;

            this.InvalidateVisual();
        }
    }

    public static partial class DpiExtension
    {
        /// <summary>
        /// DpiScaleX/Y are factors of 96 DPI (1.5 at 144 DPI), returned as Width = X scale and
        /// Height = Y scale.
        /// </summary>
        public static Size GetDpi(this System.Windows.Media.Visual visual)
        {
            var source = System.Windows.Media.VisualTreeHelper.GetDpi(visual);
            return new Size(source.DpiScaleX, source.DpiScaleY);
        }

        /// <summary>
        /// Divides by the scale, so 150 px at 1.5 gives 100 units; Point is a struct, so the
        /// caller's value is not changed.
        /// </summary>
        public static Point PixelToPoint(this System.Windows.Media.Visual visual, Point pixel)
        {
            var dpi = GetDpi(visual);
            pixel.X /= dpi.Width;
            pixel.Y /= dpi.Height;
            return pixel;
        }

        public static Point PixelToScreen(this System.Windows.Media.Visual visual, Point point)
        {
            return visual.PointToScreen(point);
        }

        /// <summary>
        /// Multiplies by the scale, so 100 units at 1.5 gives 150 px.
        /// </summary>
        public static Point PointToPixel(this System.Windows.Media.Visual visual, Point point)
        {
            var dpi = GetDpi(visual);
            point.X *= dpi.Width;
            point.Y *= dpi.Height;
            return point;
        }

        /// <summary>
        /// ActualWidth/Height are 0 before layout, which yields a zero pixel size.
        /// </summary>
        public static Size GetPixelSize(this FrameworkElement element)
        {
            var size = new Size(element.ActualWidth, element.ActualHeight);
            return PointSizeToPixelSize(element, size);
        }

        public static Size PointSizeToPixelSize(this System.Windows.Media.Visual element, Size pointSize)
        {
            var dpi = GetDpi(element);
            return new Size(pointSize.Width * dpi.Width, pointSize.Height * dpi.Height);
        }

        public static BitmapSource Scale(this BitmapSource source, Size dpi)
        {
            // Passes Size.Empty together with dpi to the three-argument Scale overload.
            return Scale(source, Size.Empty, dpi);
        }
    }

    internal static class NativeMethods
    {
        /// <summary>
        /// Flags are ORed together into the SetWindowPos flags argument.
        /// </summary>
        internal const UInt32 SWP_NOSIZE = 0x0001;
        internal const UInt32 SWP_NOOWNERZORDER = 0x0200;
        internal const UInt32 SWP_NOZORDER = 0x0004;
        /// <summary>
        /// Message ids compared in ChromeWindow.WindowProc.
        /// </summary>
        internal const int WMGETMINMAXINFO = 0x0024;
        internal const int WMWINDOWPOSCHANGED = 0x0047;
        internal const int WMENTERSIZEMOVE = 0x0231;
        internal const int WMEXITSIZEMOVE = 0x0232;
        /// <summary>
        /// Index passed to SetWindowLong(Ptr) by SetOwner to set a window's owner handle.
        /// </summary>
        private const int GwlpHwndparent = -8;

        [DllImport("user32.dll")]
        internal static extern IntPtr SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint wFlags);

        /// <summary>
        /// Sequential layout makes the two ints match a native POINT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct Point
        {
            public int x;
            public int y;

            public Point(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Field order must match native MINMAXINFO, because Marshal copies the fields by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct MinMaxInfo
        {
            public Point ptReserved;
            public Point ptMaxSize;
            public Point ptMaxPosition;
            public Point ptMinTrackSize;
            public Point ptMaxTrackSize;
        }

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        internal static void SetOwner(IntPtr windowHandle, IntPtr owner)
        {
            SetWindowLongPtr(windowHandle, GwlpHwndparent, owner);
        }

        internal static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            // The SetWindowLongPtr entry is used only in 64-bit processes; a 32-bit process calls
            // SetWindowLong with the value as an int and wraps the int result back into an IntPtr.
            if (IntPtr.Size == 8)
            {
                return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
            }

            return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
        }
    }
}
