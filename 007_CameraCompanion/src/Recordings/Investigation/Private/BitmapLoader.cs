using System.IO;
using System.Windows.Media.Imaging;

namespace CameraCompanion.Recordings.Investigation.Private
{
  /// <summary>
  ///   Implementation of <see cref="IBitmapLoader" />
  /// </summary>
  internal class BitmapLoader : IBitmapLoader
  {
    /// <summary>
    /// Creates a BitmapImage from a byte array.
    /// </summary>
    /// <param name="image">The image as byte array.</param>
    /// <param name="useMaxQuality">specifies if image should be full quality or height defined by parameter decodePixelHeight.</param>
    /// <param name="decodePixelHeight">specifies the requested pixel height. Only used if useMaxQuality is false.</param>
    /// <returns>The image as bitmap or null on failure.</returns>
    public BitmapImage Load(byte[] image, bool useMaxQuality = true, int decodePixelHeight = 0)
    {
      // The stream is kept in a variable here so the finally block can close it if decoding
      // throws.
      MemoryStream memoryStreamOfImage = null;
      try
      {
        memoryStreamOfImage = new MemoryStream(image);
        var bitmapImage = new BitmapImage();
        bitmapImage.BeginInit();
        // With full quality, no DecodePixelHeight is set and the image decodes at its stored size.
        if (!useMaxQuality)
        {
          // This greatly reduce memory consumption
          bitmapImage.DecodePixelHeight = decodePixelHeight;
        }

        bitmapImage.StreamSource = memoryStreamOfImage;
        bitmapImage.EndInit();
        // Freezing lets the bitmap be used from threads other than the one that loaded it.
        bitmapImage.Freeze();
        // On success, nulling the reference keeps the finally block from closing the stream; any
        // exception still propagates to the caller rather than returning null.
        memoryStreamOfImage = null;
        return bitmapImage;
      }
      finally
      {
        if (memoryStreamOfImage != null)
        {
          memoryStreamOfImage.Close();
        }
      }
    }
  }
}
