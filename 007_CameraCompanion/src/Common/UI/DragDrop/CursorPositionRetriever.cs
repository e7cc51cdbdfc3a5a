using System.Windows;

namespace CameraCompanion.Common.UI.DragDrop
{
    internal static class CursorPositionRetriever
    {
        /// <summary>
        /// Gets the current cursor position, in screen coordinates.
        /// </summary>
        public static Point GetCursorPosition()
        {
            var cursorPoint = default(NativeMethods.Win32Point);
            // The coordinates are physical screen pixels, not DIP. Callers convert them with
            // PixelToDipHelper.
            NativeMethods.GetCursorPos(ref cursorPoint);
            return new Point(cursorPoint.X, cursorPoint.Y);
        }
    }
}
