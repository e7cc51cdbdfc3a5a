/*
 * Motion detection configuration with the installed detector passed in, for reading, writing and
 * configuring devices; configuring reports success, failure or no support.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration
{
    internal interface IVmdConfigurationService
    {
        Task<ServiceResponse<IVmdConfiguration>> GetAsync(Camera camera, InstalledVmd installedVmd, CancellationToken ct);
        Task<VmdConfigureResult> ConfigureAsync(Device device, InstalledVmd installedVmd, CancellationToken ct);
        Task<bool> SetAsync(Camera camera, IVmdConfiguration vmdConfiguration, CancellationToken ct);
    }
}
