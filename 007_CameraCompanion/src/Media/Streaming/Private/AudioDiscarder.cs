/*
 * Removes audio from a media frame stream before passing the stream on to the single downstream
 * filter set through Output. Write routes each frame by its major format. Samples and unknown
 * formats pass through unchanged. Audio frames are dropped. Media-type frames are rebuilt through
 * the media type service so that only the video type is announced downstream. Start and Stop are
 * passed on to Output, so Output must be set before either is called.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Media.Streaming.Private
{
    internal class AudioDiscarder : IAudioDiscarder
    {
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly ILog log = Log.Create();
        private IWriteFilter<MediaFrame> output;

        public AudioDiscarder(ITelvonexMediaTypeService telvonexMediaTypeService)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
        }

        public IWriteFilter<MediaFrame> Output
        {
            get { return output; }
            set
            {
                // Output can be assigned only once; a second assignment throws, even when the new
                // value is the same object.
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                output = value;
            }
        }

        public void Start()
        {
            log.Debug("Start");
            output.Start();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("AudioDiscarder", GetHashCode());
        }

        public void Stop()
        {
            log.Debug("Stop");
            output.Stop();
        }

        public void Write(MediaFrame mediaFrame)
        {
            log.Trace(mediaFrame);

            switch (mediaFrame.MajorFormat)
            {
                case MajorFormat.MediaSample:
                    output.Write(mediaFrame);
                    break;
                case MajorFormat.MediaTypes:
                {
                    // The incoming type description is reduced to its video type and wrapped in a
                    // new frame, which replaces the original frame downstream.
                    var newMediaTypeInfo = telvonexMediaTypeService.GetMediaTypes(mediaFrame);
                    var newVideoType = telvonexMediaTypeService.TryGetVideoType(newMediaTypeInfo);
                    var mediaTypeFrame = telvonexMediaTypeService.CreateMediaTypeFrame(newVideoType);
                    output.Write(mediaTypeFrame);
                    break;
                }

                case MajorFormat.MediaAudio:
                    return;
                default:
                    output.Write(mediaFrame);
                    break;
            }
        }
    }
}
