/*
 * Error status for a camera that is still reachable; it reports the generic Error configuration
 * status and the telemetry label "Camera error".
 */
using CameraCompanion.Configuration.ConfigurationTasks;
using Common.Telemetry;

namespace CameraCompanion.Cameras.ErrorStatus
{
    public class CameraError : ICameraError
    {
        public CameraError(Camera camera)
        {
            Camera = camera;
        }

        public Camera Camera { get; }

        public bool IsDeviceReachable => true;
        public ConfigurationStatus ConfigurationStatus => ConfigurationStatus.Error;
        public string TrackName => "Camera error";
    }
}
