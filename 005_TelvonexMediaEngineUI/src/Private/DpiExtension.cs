/*
 * Converts between device pixels and DIPs using a visual's DPI scale factors, and scales or crops
 * bitmaps into frozen results. GetDpi returns DpiScaleX and DpiScaleY in a Size, where 1.0 means
 * 96 dpi, and each conversion method multiplies or divides by those factors.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telvonex.MediaEngine.UI.Private
{
    public static class DpiExtension
    {
        /// <summary>
        /// The returned Size holds scale factors, not dots per inch; for example, 144 dpi yields
        /// 1.5 on each axis.
        /// </summary>
        public static Size GetDpi(this Visual visual)
        {
            var dpiScale = VisualTreeHelper.GetDpi(visual);
            return new Size(dpiScale.DpiScaleX, dpiScale.DpiScaleY);
        }

        /// <summary>
        /// Point is a value type, so the caller's point is not changed. Pixel (300,150) at scale
        /// 1.5 becomes (200,100) DIPs.
        /// </summary>
        public static Point PixelToPoint(this Visual visual, Point pixel)
        {
            var dpi = GetDpi(visual);
            pixel.X /= dpi.Width;
            pixel.Y /= dpi.Height;
            return pixel;
        }

        public static Point PixelToScreen(this Visual visual, Point point)
        {
            return visual.PointToScreen(point);
        }

        /// <summary>
        /// Inverse of PixelToPoint: DIPs (200,100) at scale 1.5 become (300,150) pixels.
        /// </summary>
        public static Point PointToPixel(this Visual visual, Point point)
        {
            var dpi = GetDpi(visual);
            point.X *= dpi.Width;
            point.Y *= dpi.Height;
            return point;
        }

        public static Size GetPixelSize(this FrameworkElement element)
        {
            // In WPF, Size unit is DIPs by default.
            var pointSize = new Size(element.ActualWidth, element.ActualHeight);
            return PointSizeToPixelSize(element, pointSize);
        }

        public static Size PointSizeToPixelSize(this Visual element, Size pointSize)
        {
            var dpi = GetDpi(element);
            return new Size(pointSize.Width * dpi.Width, pointSize.Height * dpi.Height);
        }

        /// <summary>
        /// With no requested size, the bitmap is shrunk by 1/dpi on each telvonex.
        /// </summary>
        public static BitmapSource Scale(this BitmapSource source, Size dpi)
        {
            return Scale(source, Size.Empty, dpi);
        }

        /// <summary>
        /// With a requested size, the scale maps source.Width times dpi onto it: a 100 DIP wide
        /// source with dpi 2 and a requested width of 100 gives 0.5. Without one, the scale is
        /// 1/dpi on each axis.
        /// </summary>
        public static BitmapSource Scale(this BitmapSource source, Size requestedSize, Size dpi)
        {
            if (requestedSize == Size.Empty && dpi == new Size(1, 1))
            {
                return source;
            }

            double scaleX;
            double scaleY;
            if (requestedSize != Size.Empty)
            {
                scaleX = requestedSize.Width / (source.Width * dpi.Width);
                scaleY = requestedSize.Height / (source.Height * dpi.Height);
            }
            else
            {
                scaleX = 1 / dpi.Width;
                scaleY = 1 / dpi.Height;
            }

            // A computed scale of exactly 1 on both axes returns the original bitmap, with no
            // transform and no freeze.
            if (scaleY == 1 && scaleX == 1)
            {
                return source;
            }

            var transformed = new TransformedBitmap();
            transformed.BeginInit();
            transformed.Source = source;
            transformed.Transform = new ScaleTransform(scaleX, scaleY);
            transformed.EndInit();
            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // created it.
            transformed.Freeze();
            return transformed;
        }

        public static BitmapSource Crop(this BitmapSource source, Rect cropRectangle)
        {
            var transformed = new TransformedBitmap();
            transformed.BeginInit();
            // Each crop coordinate is truncated toward zero by the int cast, so (10.7, 4.9) starts
            // at (10, 4).
            transformed.Source = new CroppedBitmap(source, new Int32Rect((int)cropRectangle.X, (int)cropRectangle.Y, (int)cropRectangle.Width, (int)cropRectangle.Height));
            transformed.EndInit();
            transformed.Freeze();
            return transformed;
        }
    }
}
