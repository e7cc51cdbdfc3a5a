/*
 * Maps positions between an element's DIP space and a stream controller's destination rectangle,
 * which is given in device pixels. Each method converts the rectangle's corners through
 * PixelToPoint with the element's DPI scale, and returns its input unchanged, or false, when the
 * controller or the element is null.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.UI.Private;

namespace Telvonex.MediaEngine.UI
{
    public static class VideoSurfaceGeometry
    {
        /// <summary>
        /// Clamps the position into the converted rectangle. With corners (0,0) and (640,360) DIPs,
        /// the position (700,-5) becomes (640,0).
        /// </summary>
        public static Point ClampToVideo(this IStreamController streamController, Point desiredPosition, Visual element)
        {
            if (streamController == null || element == null)
            {
                return desiredPosition;
            }

            var destinationRect = streamController.DestinationRectangle;
            var startPoint = element.PixelToPoint(destinationRect.TopLeft);
            var endPoint = element.PixelToPoint(destinationRect.BottomRight);
            return new Point
            {
                X = Math.Max(startPoint.X, Math.Min(endPoint.X, desiredPosition.X)),
                Y = Math.Max(startPoint.Y, Math.Min(endPoint.Y, desiredPosition.Y))
            };
        }

        /// <summary>
        /// The padding is applied in pixels before conversion, moving the top-left corner in and
        /// the bottom-right corner back, so positions stay that far inside the video's edges.
        /// </summary>
        public static Point ClampToVideo(this IStreamController streamController, Point desiredPosition, Visual element, Vector padding)
        {
            if (streamController == null || element == null)
            {
                return desiredPosition;
            }

            var destinationRect = streamController.DestinationRectangle;
            var startPoint = element.PixelToPoint(destinationRect.TopLeft + padding);
            var endPoint = element.PixelToPoint(destinationRect.BottomRight - padding);
            return new Point
            {
                X = Math.Max(startPoint.X, Math.Min(endPoint.X, desiredPosition.X)),
                Y = Math.Max(startPoint.Y, Math.Min(endPoint.Y, desiredPosition.Y))
            };
        }

        public static bool ContainsPoint(this IStreamController streamController, Point point, Visual element)
        {
            if (streamController == null || element == null)
            {
                return false;
            }

            var destinationRect = streamController.DestinationRectangle;

            // Building the Rect from two points orders the corners, and Rect.Contains includes
            // points that lie on the edges.
            var rect = new Rect(element.PixelToPoint(destinationRect.TopLeft), element.PixelToPoint(destinationRect.BottomRight));
            return rect.Contains(point);
        }

        /// <summary>
        /// Not an extension method. The point is converted to pixels, passed to the controller's
        /// GetImageCoordinates, and the result is multiplied by the element's ActualWidth and
        /// ActualHeight.
        /// </summary>
        public static Point ToVideoCoordinates(IStreamController streamController, Point point, FrameworkElement element)
        {
            if (streamController == null || element == null)
            {
                return point;
            }

            var imagePoint = streamController.GetImageCoordinates(element.PointToPixel(point));
            imagePoint.X *= element.ActualWidth;
            imagePoint.Y *= element.ActualHeight;
            return imagePoint;
        }
    }
}
