/*
 * Encodes a raw image buffer, given by pointer, length, width and height, into JPEG bytes.
 */
using System;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal interface IJpegEncoder
    {
        byte[] Encode(IntPtr buffer, int bufferLength, int imageWidth, int imageHeight);
    }
}
