using System.Collections.Generic;
using System.Drawing;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Private.FrameDecoding
{
    /// <summary>
    /// Turns encoded media frames into a still image.
    /// </summary>
    internal interface IFrameToBitmapDecoder
    {
        /// <summary>
        ///     Try decoding one or more <see cref="MediaFrame" />s to one <see cref="Bitmap" />.
        /// </summary>
        /// <param name="mediaFrames">The frames, in order, to decode the bitmap from.</param>
        /// <param name="telvonexMediaType">The media type of the frames.</param>
        /// <returns>A <see cref="Bitmap" />, or null if unsuccessful.</returns>
        Bitmap TryDecode(IEnumerable<MediaFrame> mediaFrames, TelvonexMediaType telvonexMediaType);
    }
}
