using System;

namespace CameraCompanion.Common.UI.DragDrop
{
    /// <summary>
    /// Converts screen-pixel distances into WPF device-independent units using the screen's logical
    /// DPI.
    /// </summary>
    internal static class PixelToDipHelper
    {
        // NOTE: These constants are defined in the Windows API, for more information
        // see "GetDeviceCaps function (wingdi.h)" in Microsoft's documentation.
        private const int LogPixelsX = 88;
        private const int LogPixelsY = 90;

        public static void TransformPixelToDip(
            double pixelX,
            double pixelY,
            out double dipX,
            out double dipY)
        {
            // A null window handle gives the device context of the whole screen. Both failure
            // paths throw rather than guessing a scale.
            IntPtr screenPointer = NativeMethods.GetDC(IntPtr.Zero);
            if (screenPointer != IntPtr.Zero)
            {
                // At 144 dpi, a 30 px offset becomes 96 / 144 * 30 = 20 DIP. At 96 dpi, values
                // pass through unchanged.
                int hDpi = NativeMethods.GetDeviceCaps(screenPointer, LogPixelsX);
                int wDpi = NativeMethods.GetDeviceCaps(screenPointer, LogPixelsY);

                // NOTE: According to the documentation of ReleaseDC, we should call this
                // after GetDC before releasing control of the any CC code.
                // The DevicePointer must belong to a window, we therefore set the param
                // to NULL (0) to represent that it belongs to the entire screen.
                if (NativeMethods.ReleaseDC(IntPtr.Zero, screenPointer) != 1)
                {
                    throw new InvalidOperationException("Failed to release device context.");
                }

                // NOTE: The values in the parameters of this method have been converted
                // to pixels using the current DIP scale factor. They therefore need to
                // be converted to DIP again before they can be used in different contexts.
                // Converting from pixels to DIP involves dividing the pixel-value by the
                // scale factor and multiplying it with 96 (DIP-dpi). The scale factor can
                // be found by dividing the device capability measurement "LOGPIXELSX" or
                // "LOGPIXELSY" with 96 (DIP-dpi).
                dipX = 96.0 / hDpi * pixelX;
                dipY = 96.0 / wDpi * pixelY;
            }
            else
            {
                throw new InvalidOperationException("Failed to get device context.");
            }
        }
    }
}
