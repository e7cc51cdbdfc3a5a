/*
 * Error status for a camera that could not be contacted, so it reports the device as unreachable,
 * with NoContact status and a matching telemetry label.
 */
using CameraCompanion.Configuration.ConfigurationTasks;
using Common.Telemetry;

namespace CameraCompanion.Cameras.ErrorStatus
{
    public class NoContactError : ICameraError
    {
        public NoContactError(Camera camera)
        {
            Camera = camera;
        }

        public Camera Camera { get; }
        public bool IsDeviceReachable => false;
        public ConfigurationStatus ConfigurationStatus => ConfigurationStatus.NoContact;
        public string TrackName => "No contact";
    }
}
