using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private;

namespace CameraCompanion.Recordings.Private.FrameDecoding
{
    /// <summary>
    /// Runs the frames through the transcoder of their encoding (the DMO decoder for H.264 and
    /// H.265, JPEG passed through) and makes the bitmap from the last picture that comes out.
    /// </summary>
    internal class FrameToBitmapDecoder : IFrameToBitmapDecoder
    {
        private readonly IMediaFrameTranscoderProvider frameTranscoderProvider;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

        public FrameToBitmapDecoder(IMediaFrameTranscoderProvider frameTranscoderProvider, ITelvonexMediaTypeService telvonexMediaTypeService)
        {
            this.frameTranscoderProvider = frameTranscoderProvider;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
        }

        public Bitmap TryDecode(IEnumerable<MediaFrame> mediaFrames, TelvonexMediaType telvonexMediaType)
        {
            var receiver = new MediaFrameReceiver();
            try
            {
                var videoInformation = telvonexMediaTypeService.GetVideoInformation(telvonexMediaType);
                var transcoder = frameTranscoderProvider.CreateTranscoder(telvonexMediaType, videoInformation, receiver);
                try
                {
                    foreach (var mediaFrame in mediaFrames)
                    {
                        transcoder.Transcode(mediaFrame);
                    }

                    transcoder.FlushDecoder();
                }
                finally
                {
                    (transcoder as IDisposable)?.Dispose();
                }

                var picture = receiver.Frames.LastOrDefault();
                if (picture == null)
                {
                    return null;
                }

                // The bitmap is copied so that it does not depend on the stream it was read from.
                using (var stream = new MemoryStream(picture.GetImageData()))
                using (var image = new Bitmap(stream))
                {
                    return new Bitmap(image);
                }
            }
            // GDI+ reports image data that it cannot read as an ArgumentException.
            catch (Exception e) when (e.IsNotFatal() || e is ArgumentException)
            {
                Log.Warn("Could not decode the frames to a bitmap.", exception: e);
                return null;
            }
        }
    }
}
