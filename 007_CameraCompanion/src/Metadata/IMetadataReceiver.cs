using Telvonex.MediaStreaming;

namespace CameraCompanion.Metadata
{
    internal interface IMetadataReceiver
    {
        void Start();

        void Stop();

        void Write(MediaFrame mediaFrame);
    }
}
