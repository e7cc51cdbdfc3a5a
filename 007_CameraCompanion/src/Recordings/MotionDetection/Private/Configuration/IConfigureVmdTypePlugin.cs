/*
 * Contract for one motion detection type: callers test IsSupported against an installed detector
 * or a configuration, then read or write a camera's configuration or configure a device through
 * it.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration
{
    internal interface IConfigureVmdTypePlugin
    {
        bool IsSupported(InstalledVmd installedVmd);
        bool IsSupported(IVmdConfiguration vmdConfiguration);
        Task<ServiceResponse<IVmdConfiguration>> GetAsync(Camera camera, CancellationToken ct);
        Task<bool> SetAsync(Camera camera, IVmdConfiguration vmdConfiguration, CancellationToken ct);
        Task<bool> ConfigureAsync(Device device, CancellationToken ct);
    }
}
