/*
 * Computes the largest area a dialog may use: the working area of the screen showing the given
 * window, with width and height converted from device pixels to WPF units.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Drawing;

namespace CameraCompanion.Common.UI.ConsistentDialogs
{
    public static class DialogSizeHelper
    {
        public static Rectangle GetMaxDialogSize(Window window)
        {
            // The scale comes from the application's main window, not the window argument; without
            // a presentation source the factors stay 1 and sizes are left unscaled.
            var presentationSource = PresentationSource.FromVisual(Application.Current.MainWindow);
            double dpiWidthFactor = 1;
            double dpiHeightFactor = 1;

            if (presentationSource != null)
            {
                var matrix = presentationSource.CompositionTarget.TransformToDevice;
                dpiWidthFactor = matrix.M11;
                dpiHeightFactor = matrix.M22;
            }

            var currentScreenSize = GetCurrentScreenSize(window);

            // X and Y pass through unscaled. Example: a 2880-pixel-wide area at factor 1.5 gives
            // 1920, and any fraction is floored.
            return new System.Drawing.Rectangle(currentScreenSize.X,
                                                currentScreenSize.Y,
                                                (int)(Math.Floor(currentScreenSize.Width / dpiWidthFactor)),
                                                (int)(Math.Floor(currentScreenSize.Height / dpiHeightFactor)));
        }

        private static Rectangle GetCurrentScreenSize(Window window)
        {
            var helper = new WindowInteropHelper(window);
            return System.Windows.Forms.Screen.FromHandle(helper.Handle).WorkingArea;
        }
    }
}
