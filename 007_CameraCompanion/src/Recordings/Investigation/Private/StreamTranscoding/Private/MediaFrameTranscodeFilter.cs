/*
 * Routes a frame stream through the transcoder that suits its encoding. A media type frame creates
 * the transcoder, and visual frames are then transcoded into the output filter. Frames of other
 * major formats are ignored. Output must be set, and set only once, before Start, Stop or the
 * media type frame. Stop flushes the transcoder before stopping the output, then disposes the
 * transcoder and clears it, so that after a restart a new media type frame can create a fresh one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal class MediaFrameTranscodeFilter : IMediaFrameTranscodeFilter
    {
        private readonly IMediaFrameTranscoderProvider frameTranscoderProvider;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

        // SuppressMessage: The frame transcoder is disposed in the Stop method
        [SuppressMessage("Microsoft.Reliability", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "The frame transcoder is disposed in the Stop method.")]
        private IMediaFrameTranscoder frameTranscoder;

        private IWriteFilter<MediaFrame> output;

        public MediaFrameTranscodeFilter(IMediaFrameTranscoderProvider frameTranscoderProvider, ITelvonexMediaTypeService telvonexMediaTypeService)
        {
            this.frameTranscoderProvider = frameTranscoderProvider;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
        }

        /// <summary>
        /// The setter throws once a value has been set, so the output cannot be replaced.
        /// </summary>
        public IWriteFilter<MediaFrame> Output
        {
            get
            {
                return output;
            }

            set
            {
                if (output != null)
                {
                    throw new InvalidOperationException("Output already set");
                }

                output = value;
            }
        }

        public void Start()
        {
            if (output == null)
            {
                throw new InvalidOperationException("Output not set");
            }

            output.Start();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("MediaFrameTranscodeFilter", GetHashCode());
        }

        public void Stop()
        {
            if (output == null)
            {
                throw new InvalidOperationException("Output not set");
            }

            // Flushing before output.Stop lets the pictures still inside the decoder reach the
            // output while it is running. If no media type frame has arrived, there is nothing to
            // flush.
            frameTranscoder?.FlushDecoder();

            output.Stop();

            var disposable = frameTranscoder as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }

            // Clearing the transcoder is what allows the next media type frame after a restart.
            frameTranscoder = null;
        }

        public void Write(MediaFrame mediaFrame)
        {
            Parameter.RequiresNotNull(mediaFrame, "mediaFrame");

            // Only one media type frame is accepted per run. It must come before any visual frame,
            // because visual frames without a transcoder throw.
            if (mediaFrame.MajorFormat == MajorFormat.MediaTypeFrame)
            {
                if (frameTranscoder != null)
                {
                    throw new MediaException("The transcoder filter does not allow more than one Media Type Frame without restart");
                }

                var mediaTypes = telvonexMediaTypeService.GetMediaTypes(mediaFrame);
                var videoMediaType = telvonexMediaTypeService.TryGetVideoType(mediaTypes);

                var videoInformation = telvonexMediaTypeService.GetVideoInformation(videoMediaType);
               
                // The transcoder writes straight to the current output, so Output must be set
                // before this frame arrives.
                frameTranscoder = frameTranscoderProvider.CreateTranscoder(videoMediaType, videoInformation, output);
            }
            else if (mediaFrame.MajorFormat == MajorFormat.Visual)
            {
                if (frameTranscoder == null)
                {
                    throw new MediaException("Transcoder not initialized");
                }

                frameTranscoder.Transcode(mediaFrame);
            }
        }
    }
}
