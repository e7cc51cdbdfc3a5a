using Telvonex.MediaStreaming;
using System.Collections.Immutable;

namespace CameraCompanion.Recordings.Scrubbing
{
    /// <summary>
    /// Class for holding a list of media frames, along with media type data.
    /// </summary>
    internal sealed class MediaFrameInfo
    {
        /// <summary>
        /// Creates an instance of the <see cref="MediaFrameInfo"/> class.
        /// </summary>
        /// <param name="mediaFrames">The frames.</param>
        /// <param name="mediaTypeData">The media type data corresponding to the frames.</param>
        public MediaFrameInfo(IImmutableList<MediaFrame> mediaFrames, IImmutableList<byte> mediaTypeData)
        {
            MediaFrames = mediaFrames;
            MediaTypeData = mediaTypeData;
        }

        /// <summary>
        /// Gets the frames.
        /// </summary>
        public IImmutableList<MediaFrame> MediaFrames { get; }

        /// <summary>
        /// Gets the media type data corresponding to the frames.
        /// </summary>
        public IImmutableList<byte> MediaTypeData { get; }
    }
}
