/*
 * Manages applications on a device: listing installed or running ones, uploading from a file path,
 * and starting or uninstalling one by name. Every call accepts a cancellation token.
 */
using Telvonex.Vapix.Applications;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Applications.Acaps
{
    internal interface IAcapService
    {
        /// <summary>
        /// Installed applications come back as an IEnumerable, while running ones come back as an
        /// immutable list.
        /// </summary>
        Task<IEnumerable<CameraApplicationV2>> GetInstalledApplicationsAsync(Device device, CancellationToken ct);

        Task<IImmutableList<CameraApplicationV2>> GetRunningApplicationsAsync(Device device, CancellationToken ct);

        Task<bool> UploadAcapFromFileAsync(Device device, string filePath, CancellationToken ct);

        Task<AcapStatus> StartAcapAsync(Device device, string applicationName, CancellationToken ct);

        Task<AcapStatus> UninstallAcapAsync(Device device, string applicationName, CancellationToken ct);
    }
}
