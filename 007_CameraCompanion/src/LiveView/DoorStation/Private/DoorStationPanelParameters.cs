/*
 * Bundles what a door station panel needs: the camera id, its audio controller, its video control
 * view model and the action that closes the door station window.
 */
#region Namespaces

namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using Telvonex.Core.Contracts;
    using CameraCompanion.Cameras;
    using CameraCompanion.Media.Video;

    #endregion

    internal class DoorStationPanelParameters
    {
        public DoorStationPanelParameters(
            CameraId cameraId,
            IAudioController audioController,
            IVideoControlViewModel videoControlViewModel,
            Action closeDoorStationWindowAction)
        {
            // The three reference arguments are checked for null when the object is built, while
            // the camera id is stored without any check.
            Parameter.RequiresNotNull(audioController);
            Parameter.RequiresNotNull(videoControlViewModel);
            Parameter.RequiresNotNull(closeDoorStationWindowAction);

            CameraId = cameraId;
            AudioController = audioController;
            VideoControlViewModel = videoControlViewModel;
            CloseDoorStationWindowAction = closeDoorStationWindowAction;
        }

        public CameraId CameraId { get; }

        public IAudioController AudioController { get; }

        public Action CloseDoorStationWindowAction { get; }

        public IVideoControlViewModel VideoControlViewModel { get; }
    }
}
