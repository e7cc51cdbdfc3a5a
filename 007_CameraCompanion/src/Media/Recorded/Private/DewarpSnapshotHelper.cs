using System;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telvonex.Dewarp;

namespace CameraCompanion.Media.Recorded.Private
{
    /// <summary>
    /// Turns a fisheye frame into the flat view that the dewarp data look at, at the frame's size.
    /// The fisheye image is the circle at the frame's centre that fills its shorter side, 180
    /// degrees across, each angle from the lens axis at an even step of radius. The view turns
    /// tilt away from the lens axis, toward the bottom of the circle at pan 0, and pan turns it
    /// around the axis; the field of view spans the view's width.
    /// </summary>
    internal class DewarpSnapshotHelper : IDewarpSnapshotHelper
    {
        public async Task<BitmapSource> CreateDewarpedSnapshotAsync(DewarpData dewarpData, BitmapSource frame)
        {
            var source = new FormatConvertedBitmap(frame, PixelFormats.Bgra32, null, 0);
            var width = source.PixelWidth;
            var height = source.PixelHeight;
            var pixels = new int[width * height];
            source.CopyPixels(pixels, width * 4, 0);

            var dewarped = await Task.Run(() => Dewarp(pixels, width, height, dewarpData));

            var snapshot = BitmapSource.Create(width, height, frame.DpiX, frame.DpiY, PixelFormats.Bgra32, null, dewarped, width * 4);
            snapshot.Freeze();
            return snapshot;
        }

        /// <summary>
        /// Each pixel of the view takes the fisheye pixel its ray falls on; a ray outside the
        /// circle gives a transparent pixel.
        /// </summary>
        internal static int[] Dewarp(int[] pixels, int width, int height, DewarpData dewarpData)
        {
            var result = new int[width * height];
            double centerX = width / 2.0, centerY = height / 2.0;
            var radius = Math.Min(width, height) / 2.0;
            var focalLength = centerX / Math.Tan(dewarpData.FieldOfView / 2);
            double cosTilt = Math.Cos(dewarpData.Tilt), sinTilt = Math.Sin(dewarpData.Tilt);
            double cosPan = Math.Cos(dewarpData.Pan), sinPan = Math.Sin(dewarpData.Pan);

            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    // The ray of the view pixel, tilted away from the lens axis, then panned
                    // around it.
                    var rayX = x + 0.5 - centerX;
                    var viewY = y + 0.5 - centerY;
                    var rayY = viewY * cosTilt + focalLength * sinTilt;
                    var rayZ = focalLength * cosTilt - viewY * sinTilt;
                    var lensX = rayX * cosPan - rayY * sinPan;
                    var lensY = rayX * sinPan + rayY * cosPan;

                    var angle = Math.Atan2(Math.Sqrt(lensX * lensX + lensY * lensY), rayZ);
                    var direction = Math.Atan2(lensY, lensX);
                    var distance = angle / (Math.PI / 2) * radius;
                    var sourceX = (int)Math.Floor(centerX + distance * Math.Cos(direction));
                    var sourceY = (int)Math.Floor(centerY + distance * Math.Sin(direction));

                    if (distance <= radius && sourceX >= 0 && sourceX < width && sourceY >= 0 && sourceY < height)
                    {
                        result[y * width + x] = pixels[sourceY * width + sourceX];
                    }
                }
            }

            return result;
        }
    }
}
