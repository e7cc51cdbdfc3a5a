/*
 * Toggles the microphone asynchronously with an optional parameter; ongoing transmissions can be
 * cancelled by a separate call.
 */
using System.Threading.Tasks;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    /// <summary>
    /// Implemented by ToggleMicrophoneCommand.
    /// </summary>
    internal interface IToggleMicrophoneCommand
    {
        void CancelAnyOngoingTransmissions();

        Task ExecuteAsync(object parameter = null);
    }
}
