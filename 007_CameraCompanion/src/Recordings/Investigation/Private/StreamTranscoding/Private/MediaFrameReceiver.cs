/*
 * Collects every written frame's bytes and start time as JpegFrame items in an in-memory list.
 * Start clears the list, so each run begins empty. Stop does nothing, so the frames can still be
 * read after the run ends.
 */
using System.Collections.Generic;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal class MediaFrameReceiver : IMediaFrameReceiver
    {
        private readonly IList<JpegFrame> frames;

        public MediaFrameReceiver()
        {
            frames = new List<JpegFrame>();
        }

        public IList<JpegFrame> Frames => frames;

        public void Start()
        {
            frames.Clear();
        }

        public FilterInfo GetFilterInfo()
        {
            // The hash code serves as this instance's identifier in the filter info.
            return new FilterInfo("MediaFrameReceiver", GetHashCode());
        }

        public void Stop()
        {
        }

        public void Write(MediaFrame mediaFrame)
        {
            var imageData = mediaFrame.GetData();
            var timestamp = mediaFrame.StartTime;
            frames.Add(new JpegFrame(imageData, timestamp));
        }
    }
}
