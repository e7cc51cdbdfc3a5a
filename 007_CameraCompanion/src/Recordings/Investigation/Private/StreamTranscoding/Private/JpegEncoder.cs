/*
 * Wraps a decoded 32-bit pixel buffer in a Bitmap that uses the caller's memory, flips it
 * vertically, and saves it as JPEG bytes. The buffer must stay valid until Encode returns.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal class JpegEncoder : IJpegEncoder
    {
        public byte[] Encode(IntPtr buffer, int bufferLength, int imageWidth, int imageHeight)
        {
            // The stride is derived from the total length, so a 1920x1080 picture in 8,294,400
            // bytes gives 7,680 bytes per row.
            var imageStride = bufferLength / imageHeight;
            using (var image = new Bitmap(imageWidth, imageHeight, imageStride, PixelFormat.Format32bppArgb, buffer))
            {
                // Rotate180FlipX equals a vertical flip, which turns bottom-up rows into a
                // top-down image.
                image.RotateFlip(RotateFlipType.Rotate180FlipX);

                using (var memoryStream = new MemoryStream())
                {
                    image.Save(memoryStream, ImageFormat.Jpeg);
                    return memoryStream.ToArray();
                }
            }
        }
    }
}
