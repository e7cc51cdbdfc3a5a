/*
 * Pulls video info frames out of a media frame stream. Each one is converted to video information
 * and raised through VideoInfoReceived, and it is not forwarded. Every other frame is passed to
 * the single output. Start and Stop are passed on to the output, so Output must be set before
 * either is called.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.ServerClientConnection;

namespace CameraCompanion.Media.Streaming.Private
{
    internal class VideoInfoReceiver : IWriteFilter<MediaFrame>
    {
        private IWriteFilter<MediaFrame> output;

        public IWriteFilter<MediaFrame> Output
        {
            get { return output; }
            set
            {
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                output = value;
            }
        }

        /// <summary>
        /// Raised on the thread that calls Write; with no subscribers, video info frames are
        /// consumed without any further effect.
        /// </summary>
        public event EventHandler<VideoInfoEventArgs> VideoInfoReceived;

        public void Start()
        {
            Log.Debug("Start");
            output.Start();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("VideoInfoReceiver", GetHashCode());
        }

        public void Stop()
        {
            Log.Debug("Stop");
            output.Stop();
        }

        public void Write(MediaFrame mediaFrame)
        {
            if (mediaFrame.MajorFormat == MajorFormat.VideoInfo)
            {
                Log.Debug("Video info frame received.");
                this.OnVideoInfoReceivedEvent(new VideoInfoEventArgs(VideoInfo.FromMediaFrame(mediaFrame)));
            }
            else
            {
                this.output.Write(mediaFrame);
            }
        }

        /// <summary>
        /// Being virtual, this method lets a derived class change how the event is raised.
        /// </summary>
        protected virtual void OnVideoInfoReceivedEvent(VideoInfoEventArgs e)
        {
            this.RaiseEvent(this.VideoInfoReceived, e);
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e)
            where T : EventArgs
        {
            handler?.Invoke(this, e);
        }
    }
}
