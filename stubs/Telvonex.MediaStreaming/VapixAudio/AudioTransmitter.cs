// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.VapixAudio): sending audio to a device's speaker. No device is reached: the frames are counted and dropped.
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.HttpConnections;

namespace Telvonex.MediaStreaming.VapixAudio
{
    public class AudioTransmitter : IWriteFilter<MediaFrame>
    {
        public AudioTransmitter(ConnectionBehavior connectionBehavior)
        {
            this.ConnectionBehavior = connectionBehavior;
        }

        public ConnectionBehavior ConnectionBehavior { get; }

        public int FramesSent { get; private set; }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Write(MediaFrame item)
        {
            this.FramesSent++;
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(AudioTransmitter), this.GetHashCode());
        }
    }
}
