using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation
{
    internal interface INvrTunnelStorageInstallationService
    {
        Task<bool> InstallStorageAsync(Device device, StreamStorageInfo info, IEnumerable<NvrStorageVolumeInfo> storageVolumes, CancellationToken ct);
    }
}
