using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CameraCompanion.Video.RenderWindow
{
    public static partial class DpiExtension
    {
        /// <summary>
        /// Scales the bitmap to the given size in pixels (Empty keeps its pixel size), times the
        /// scale factors in dpi (1.0 at 96 DPI, as GetDpi gives them).
        /// </summary>
        public static BitmapSource Scale(this BitmapSource source, Size size, Size dpi)
        {
            double width = size.IsEmpty ? source.PixelWidth : size.Width;
            double height = size.IsEmpty ? source.PixelHeight : size.Height;
            var scaled = new TransformedBitmap(source, new ScaleTransform(width * dpi.Width / source.PixelWidth, height * dpi.Height / source.PixelHeight));
            scaled.Freeze();
            return scaled;
        }
    }
}
