/*
 * Error status for a reachable camera whose configuration failed; it reports the
 * ConfigurationError status and the telemetry label "Configuration error".
 */
using Telvonex.PublicIntegrations.General;
using CameraCompanion.Configuration.ConfigurationTasks;
using Common.Telemetry;

namespace CameraCompanion.Cameras.ErrorStatus
{
    public class ConfigurationError : ICameraError
    {
        public ConfigurationError(Camera camera)
        {
            Camera = camera;
        }

        public Camera Camera { get; }

        public bool IsDeviceReachable => true;
        public ConfigurationStatus ConfigurationStatus => ConfigurationStatus.ConfigurationError;
        public string TrackName => "Configuration error";
    }
}
