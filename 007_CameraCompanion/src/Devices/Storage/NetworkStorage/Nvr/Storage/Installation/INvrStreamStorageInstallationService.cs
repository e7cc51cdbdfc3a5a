/*
 * Installs stream storage for one device in a single asynchronous call. The call takes the
 * device's StreamStorageInfo and the candidate NVR storage volumes, and reports its outcome as a
 * bool.
 */
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using System.Collections.Generic;
using CameraCompanion.Cameras;
using System.Threading.Tasks;
using Common;
using Telvonex.Vapix.Recordings.Storage;
using Common.Logging;
using System.Threading;
using Autofac.Features.AttributeFilters;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation
{
    public interface INvrStreamStorageInstallationService
    {
        /// <summary>
        /// Installs stream storage on camera and nvr
        /// </summary>
        Task<bool> InstallStorageAsync(Device device, StreamStorageInfo info, IEnumerable<NvrStorageVolumeInfo> storageVolumes, CancellationToken ct);
    }
}
