/*
 * Mirrors a point's X coordinate for right-to-left elements so that positions are measured from
 * the left edge. For example, with ActualWidth 200, an X of 30 becomes 170; Y is unchanged.
 */
using System.Windows;

namespace CameraCompanion.Video.VideoViewModels.Private.Behaviors.Helpers
{
    internal static class AbsolutePositionExtension
    {
        public static Point ConvertToAbsolutePosition(this FrameworkElement element, Point pos)
        {
            var absolutePos = pos;
            if (element.FlowDirection == FlowDirection.RightToLeft)
            {
                absolutePos = new Point(element.ActualWidth - pos.X, pos.Y);
            }

            return absolutePos;
        }
    }
}
