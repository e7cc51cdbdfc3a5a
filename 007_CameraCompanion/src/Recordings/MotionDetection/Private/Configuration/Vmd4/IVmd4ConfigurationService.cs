/*
 * VMD4 configuration access: reads the configurations for a whole device or for one camera, writes
 * a camera's configuration, and adds default configuration to a device.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;

namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4
{
    internal interface IVmd4ConfigurationService
    {
        Task<ServiceResponse<IImmutableList<Vmd4Configuration>>> GetConfigurationForDeviceAsync(Device device, CancellationToken ct);
        Task<ServiceResponse<Vmd4Configuration>> GetConfigurationForCameraAsync(Camera camera, CancellationToken ct);
        Task<bool> AddDefaultConfigurationAsync(Device device, CancellationToken ct);
        Task<bool> SetConfigurationAsync(Camera camera, Vmd4Configuration configurationToAdd, CancellationToken ct);
        /// <summary>
        /// Takes the device's current configuration list as an argument, which
        /// GetConfigurationForDeviceAsync can supply.
        /// </summary>
        Task<bool> SetDefaultXInternalEventDurationAsync(Device device, IImmutableList<Vmd4Configuration> currentDeviceConfiguration, CancellationToken ct);
    }
}
