namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay
{
    using System;
    using System.Drawing;
    using System.Windows;

    /// <summary>
    /// Methods for calculating rectangle dimensions.
    /// </summary>
    internal static class RectangleMath
    {
        // The visualBrush coordinates are inverted.
        public const int InvertCoordinatesValue = -1;

        /// <summary>
        /// Offset that moves the [-1, +1] range onto [0, 2] before scaling, and back again on the
        /// way out.
        /// </summary>
        private const int ShiftCoordinatesValue = 1;

        // The max value of width and height in camera coordinate system is 9999.
        private const int CameraMaxValue = 9999;

        // The max value of width and height in the [-1, +1] coordinate system is 2.
        private const int NormalizedMaxValue = 2;

        /// <summary>
        /// Checks if a double value is between 0 and the maximum size of the container dimensions.
        /// If the test value is outside that range, the outer boundary value is returned.
        /// If it is inside the range, the test value is returned.
        /// </summary>
        /// <param name="testValue">The value to check if within range.</param>
        /// <param name="maxValue">The maximum value of the range.</param>
        /// <returns>Maximum, minimum or testValue.</returns>
        public static double GetValueWithinRange(double testValue, double maxValue)
        {
            // Clamps to [0, maxValue]; if maxValue is negative the result is maxValue, because
            // Math.Min is applied last.
            return Math.Min(Math.Max(0, testValue), maxValue);
        }

        /// <summary>
        /// Transforms an area relative to the camera view into the same area relative to the computer window.
        /// </summary>
        /// <param name="window">The window to be transformed.</param>
        /// <param name="totalHeight">Total height of computer window.</param>
        /// <param name="totalWidth">Total width of computer window.</param>
        /// <returns>Transformed rectangle.</returns>
        public static Rect TransformToComputerWindowCoordinates(Rectangle window, double totalHeight, double totalWidth)
        {
            // Camera coordinates run 0..9999 on each telvonex, so 4999.5 maps to the middle of the
            // window; for example, a left of 4999.5 with a width of 800 gives 400.
            double left = (window.Left / (double)CameraMaxValue) * totalWidth;
            double top = (window.Top / (double)CameraMaxValue) * totalHeight;
            // Width and height come from Right minus Left and Bottom minus Top, with the operands
            // widened to double before the division so no integer truncation occurs.
            double width = ((window.Right - (double)window.Left) / (double)CameraMaxValue) * totalWidth;
            double height = ((window.Bottom - (double)window.Top) / (double)CameraMaxValue) * totalHeight;

            return new Rect(left, top, width, height);
        }

        /// <summary>
        /// Transforms an area relative to the computer window into the same area relative to the camera view.
        /// </summary>
        /// <param name="x">Relative X coordinate of upper left corner of rectangle.</param>
        /// <param name="y">Relative Y coordinate of upper left corner of rectangle.</param>
        /// <param name="height">Height of rectangle.</param>
        /// <param name="width">Width of rectangle.</param>
        /// <param name="totalWidth">Total width of computer window.</param>
        /// <param name="totalHeight">Total height of computer window.</param>
        /// <returns>Transformed rectangle.</returns>
        public static Rectangle TransformToCameraCoordinates(double x, double y, double height, double width, double totalWidth, double totalHeight)
        {
            // The casts truncate toward zero, so a round trip through
            // TransformToComputerWindowCoordinates can lose up to one camera unit per value.
            int left = (int)((x / totalWidth) * CameraMaxValue);
            int top = (int)((y / totalHeight) * CameraMaxValue);
            // A zero totalWidth or totalHeight gives a double infinity or NaN here, and casting
            // that to int gives an unspecified value rather than throwing.
            int newWidth = (int)((width / totalWidth) * CameraMaxValue);
            int newHeight = (int)((height / totalHeight) * CameraMaxValue);

            return new Rectangle(left, top, newWidth, newHeight);
        }

        /// <summary>
        /// Transforms an area relative to the camera view into the same area relative to the computer window.
        /// </summary>
        /// <param name="window">The window to be transformed.</param>
        /// <param name="totalWidth">Total width of computer window.</param>
        /// <param name="totalHeight">Total height of computer window.</param>
        /// <returns>Transformed Rect.</returns>
        public static Rect TransformToComputerWindowCoordinatesForVmdLite(Rect window, double totalWidth, double totalHeight)
        {
            // Each half of the window spans one normalized unit, so the full [-1, +1] range covers
            // totalWidth.
            var middleWidthCoordinate = totalWidth / 2;
            var middleHeightCoordinate = totalHeight / 2;

            // For example, with totalWidth 800, X = -1 maps to 0, X = 0 maps to 400, and a width
            // of 0.4 maps to 160.
            var x = (window.X + ShiftCoordinatesValue) * middleWidthCoordinate;
            var y = (window.Y + ShiftCoordinatesValue) * middleHeightCoordinate;
            var width = window.Width * middleWidthCoordinate;
            var height = window.Height * middleHeightCoordinate;

            return new Rect(x, y, width, height);
        }

        /// <summary>
        /// Transforms an area relative to the computer window into the same area relative to the camera view.
        /// </summary>
        /// <param name="window">The window to be transformed.</param>
        /// <param name="totalWidth">Total width of computer window.</param>
        /// <param name="totalHeight">Total height of computer window.</param>
        /// <returns>Transformed Rect.</returns>
        public static Rect TransformToCameraCoordinatesForVmdLite(Rect window, double totalWidth, double totalHeight)
        {
            // This is the exact inverse of TransformToComputerWindowCoordinatesForVmdLite;
            // dividing by NormalizedMaxValue gives the same half-size as the / 2 used there.
            var middleWidthCoordinate = totalWidth / NormalizedMaxValue;
            var middleHeightCoordinate = totalHeight / NormalizedMaxValue;

            // For example, with totalWidth 800, X = 400 maps to 0 and a width of 160 maps to 0.4;
            // a zero total gives infinity or NaN.
            var x = (window.X / middleWidthCoordinate) - ShiftCoordinatesValue;
            var y = (window.Y / middleHeightCoordinate) - ShiftCoordinatesValue;
            var width = window.Width / middleWidthCoordinate;
            var height = window.Height / middleHeightCoordinate;

            return new Rect(x, y, width, height);
        }
    }
}
