/*
 * Builds a camera's door station commands: an asynchronous open-door command and a relay
 * ignore-calls command, both tied to one camera id.
 */
using CameraCompanion.Cameras;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationCommandsFactory
    {
        IAsyncCommand CreateOpenDoorCommand(CameraId cameraId);

        IRelayCommand CreateIgnoreCallsCommand(CameraId cameraId);
    }
}
