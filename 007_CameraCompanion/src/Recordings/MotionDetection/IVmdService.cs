/*
 * Installs Vmd on a device and reports which Vmd variant is installed. The install result
 * separates a failure to install from a failure to configure, and the Safe getter wraps its answer
 * in a ServiceResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.MotionDetection
{
    public enum InstallVmdResult
    {
        Success,
        FailedToInstall,
        FailedToConfigure
    }

    public enum InstalledVmd
    {
        /// <summary>
        /// None is the first member, which makes it the default value.
        /// </summary>
        None,
        Lite,
        Vmd2,
        Vmd3,
        Vmd4
    }

    public interface IVmdService
    {
        Task<InstallVmdResult> InstallVmdAsync(Device device, CancellationToken ct);
        Task<InstalledVmd> GetInstalledVmdAsync(Device device, CancellationToken ct);
        Task<ServiceResponse<InstalledVmd>> SafeGetInstalledVmdAsync(Device device, CancellationToken ct);
    }
}
