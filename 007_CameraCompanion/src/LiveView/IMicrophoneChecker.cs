using NAudio.Wave;

namespace CameraCompanion.LiveView
{
    internal interface IMicrophoneChecker
    {
        bool IsAnyMicrophoneAvailable { get; }
    }
}
