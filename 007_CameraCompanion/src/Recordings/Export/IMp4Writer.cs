using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Export
{
    internal interface IMp4Writer
    {
        void Start();

        void Stop();

        void Write(MediaFrame mediaFrame);
    }
}
