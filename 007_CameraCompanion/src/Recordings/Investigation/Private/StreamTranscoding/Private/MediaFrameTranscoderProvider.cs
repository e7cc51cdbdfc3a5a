/*
 * Chooses a transcoder from the stream's video encoding. JPEG streams get a pass-through, and
 * H.264 and H.265 streams get a decoding transcoder that is fully initialized before it is
 * returned. Other encodings raise MediaException. The caller owns the returned transcoder and is
 * responsible for disposing it.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal class MediaFrameTranscoderProvider : IMediaFrameTranscoderProvider
    {
        private readonly IJpegEncoder jpegEncoder;

        public MediaFrameTranscoderProvider(IJpegEncoder jpegEncoder)
        {
            this.jpegEncoder = jpegEncoder;
        }

        public IMediaFrameTranscoder CreateTranscoder(TelvonexMediaType videoMediaType, VideoInformation videoInformation, IWriteFilter<MediaFrame> outputFilter)
        {
            Parameter.RequiresNotNull(videoMediaType, nameof(videoMediaType));

            if (videoMediaType == null)
            {
                throw new MediaException("The media type frame does not contain video");
            }

            switch (videoInformation.VideoEncoding)
            {
                case VideoEncoding.Jpeg:
                    return new JpegMediaFrameTranscoder(outputFilter);
                case VideoEncoding.H264:
                case VideoEncoding.H265:
                    return CreateH26XTranscoder(videoMediaType, videoInformation, outputFilter);
                default:
                    throw new MediaException("Unsupported video encoding: " + videoInformation.VideoEncoding);
            }
        }

        /// <summary>
        /// If the constructor succeeds but Initialize throws, finally disposes the half-built
        /// transcoder. On success the local is set to null, so the returned transcoder is not
        /// disposed and passes to the caller.
        /// </summary>
        private H26XMediaFrameTranscoder CreateH26XTranscoder(TelvonexMediaType videoMediaType, VideoInformation videoInformation, IWriteFilter<MediaFrame> outputFilter)
        {
            H26XMediaFrameTranscoder mediaFrameTranscoder = null;

            try
            {
                mediaFrameTranscoder = new H26XMediaFrameTranscoder(videoMediaType, videoInformation, jpegEncoder, outputFilter);
                mediaFrameTranscoder.Initialize();
                var result = mediaFrameTranscoder;
                mediaFrameTranscoder = null;

                return result;
            }
            finally
            {
                mediaFrameTranscoder?.Dispose();
            }
        }
    }
}
