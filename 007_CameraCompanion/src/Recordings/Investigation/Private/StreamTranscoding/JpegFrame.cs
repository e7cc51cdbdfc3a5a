/*
 * Holds one JPEG picture's bytes with its timestamp; GetImageData returns the stored array itself,
 * not a copy.
 */
using System;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding
{
    internal class JpegFrame
    {
        private readonly byte[] imageData;

        public JpegFrame(byte[] imageData, DateTime timestamp)
        {
            this.imageData = imageData;
            Timestamp = timestamp;
        }

        public DateTime Timestamp { get; private set; }

        public byte[] GetImageData()
        {
            return imageData;
        }
    }
}
