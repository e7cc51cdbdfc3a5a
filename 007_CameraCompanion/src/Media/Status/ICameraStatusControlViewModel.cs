/*
 * Status view model for live video. It listens on a live connection point between StartListening
 * and StopListening, and takes reports of connecting, camera removal, no contact, invalid
 * credentials, video control state and disallowed streaming.
 */
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Video;

namespace CameraCompanion.Media.Status
{
    internal interface ICameraStatusControlViewModel
    {
        bool IsShowingVideo { get; }

        bool IsWaiting { get; }

        CameraStatusBase Status { get; }

        void StartListening(LiveConnectionPoint connectionPoint);

        void StopListening();

        void ReportConnecting();

        void ReportCameraRemoved();

        void ReportNoContact();

        void ReportInvalidCredentials();

        void ReportVideoControlStatus(ActualState videoControlState);

        void ReportNoStreamingAllowed();
    }
}
