/*
 * Error status for a camera that answered but rejected the credentials; the device counts as
 * reachable, with InvalidCredentials status and its own telemetry label.
 */
using CameraCompanion.Configuration.ConfigurationTasks;
using Common.Telemetry;

namespace CameraCompanion.Cameras.ErrorStatus
{
    public class InvalidCredentialsError : ICameraError
    {
        public InvalidCredentialsError(Camera camera)
        {
            Camera = camera;
        }

        public Camera Camera { get; }

        public bool IsDeviceReachable => true;
        public ConfigurationStatus ConfigurationStatus => ConfigurationStatus.InvalidCredentials;
        public string TrackName => "Invalid credentials";
    }
}
