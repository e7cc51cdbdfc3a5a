using CameraCompanion.Common.CustomUI.TimeSelection;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IAudioController
    {
        bool IsAudioAvailable { get; }

        void TurnOff();

        void Restore();

        void SetVolume(int volume);
    }
}
