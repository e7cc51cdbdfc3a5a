/*
 * A Track that shows its thumb as a needle turning about the thumb's bottom centre, instead of
 * sliding it along a line.
 */
namespace CameraCompanion.Recordings.ToolBar.Private
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    internal class SpeedSliderTrack : Track
    {
        private const double StartAngle = 225 * (Math.PI / 180); // Total rotation offset, set to 225 degrees.
        private const double EndAngleOffset = 90 * (Math.PI / 180); // Allowed rotation, set to 90 degrees.
        private const double RotationOffset = 90; // Rotation adjustment needed to fit to correct image angle.
        private readonly Point transformOrigin = new Point(0.5, 1);
        /// <summary>
        /// Value is scaled by the range and not offset by Minimum; with Minimum 0 and Maximum 6, a
        /// value of 3 gives 225 + 45 = 270 degrees.
        /// </summary>
        private double ValueAngle => StartAngle + (EndAngleOffset * Value / (Maximum - Minimum));

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            base.ArrangeOverride(arrangeSize);

            if (Thumb != null)
            {
                // The thumb keeps its desired size and is centred horizontally at the top of the
                // track.
                Thumb.Arrange(new Rect(
                    new Point((arrangeSize.Width - Thumb.DesiredSize.Width) / 2, 0),
                    Thumb.DesiredSize));

                Thumb.RenderTransformOrigin = transformOrigin;
                // Adding 90 turns 270 into 360, an upright needle. A value of 0 gives 315, tilted
                // 45 degrees left, and 6 gives 405, tilted 45 degrees right.
                Thumb.RenderTransform = new RotateTransform { Angle = ToDegrees(ValueAngle) + RotationOffset};
            }

            return arrangeSize;
        }

        private static double ToDegrees(double radians)
        {
            return radians * (180 / Math.PI);
        }
    }
}
