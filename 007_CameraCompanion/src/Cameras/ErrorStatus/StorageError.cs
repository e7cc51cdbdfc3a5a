/*
 * Storage error for a camera; it takes all other error behaviour from ConfigurableCameraErrorBase
 * and only overrides the telemetry label with "Storage error".
 */
using Telvonex.PublicIntegrations.General;
using CameraCompanion.Cameras.ErrorStatus.ConfigurableError;
using CameraCompanion.Configuration.ConfigurationTasks;
using Common.Telemetry;

namespace CameraCompanion.Cameras.ErrorStatus
{
    public class StorageError : ConfigurableCameraErrorBase
    {
        public StorageError(Camera camera)
            : base(camera)
        {
        }

        public override string TrackName { get; } = "Storage error";
    }
}
