/*
 * Base for camera errors that stem from configuration. Each subclass supplies only a track name,
 * while the device always counts as reachable and the status is fixed to ConfigurationError.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Configuration.ConfigurationTasks;

namespace CameraCompanion.Cameras.ErrorStatus.ConfigurableError
{
    public abstract class ConfigurableCameraErrorBase : IConfigurableCameraError
    {
        protected ConfigurableCameraErrorBase(Camera camera)
        {
            Parameter.RequiresNotNull(camera);

            Camera = camera;
        }

        public abstract string TrackName { get; }
        public Camera Camera { get; }
        public bool IsDeviceReachable => true;
        public ConfigurationStatus ConfigurationStatus => ConfigurationStatus.ConfigurationError;
    }
}
