/*
 * Error status for a camera whose recorder is inaccessible. It reports the same reachability and
 * status as ConfigurationError and differs only in its telemetry label, "Inaccessible recorder".
 */
using Telvonex.PublicIntegrations.General;
using CameraCompanion.Configuration.ConfigurationTasks;
using Common.Telemetry;

namespace CameraCompanion.Cameras.ErrorStatus
{
    internal class RecordedVideoProviderError : ICameraError
    {
        public RecordedVideoProviderError(Camera camera)
        {
            this.Camera = camera;
        }
        
        public Camera Camera { get; }
        public bool IsDeviceReachable => true;
        public ConfigurationStatus ConfigurationStatus => ConfigurationStatus.ConfigurationError;
        public string TrackName { get; } = "Inaccessible recorder";
    }
}
