using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Export
{
    internal interface IAsfWriter
    {
        void Start();

        void Stop();

        void Write(MediaFrame mediaFrame);
    }
}
