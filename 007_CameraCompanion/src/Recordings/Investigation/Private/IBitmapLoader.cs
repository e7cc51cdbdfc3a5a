/*
 * Turns encoded image bytes into a BitmapImage, with quality defaulting to max and
 * decodePixelHeight to 0.
 */
using System.Windows.Media.Imaging;

namespace CameraCompanion.Recordings.Investigation.Private
{
    internal interface IBitmapLoader
    {
        BitmapImage Load(byte[] image, bool useMaxQuality = true, int decodePixelHeight = 0);
    }
}
