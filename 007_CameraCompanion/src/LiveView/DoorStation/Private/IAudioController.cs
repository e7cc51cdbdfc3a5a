/*
 * Audio control for the door station: reports availability, turns audio off, restores it, and sets
 * the volume.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    /// <summary>
    /// Implemented by AudioController.
    /// </summary>
    internal interface IAudioController
    {
        bool IsAudioAvailable { get; }

        void TurnOff();

        void Restore();

        void SetVolume(int volume);
    }
}
