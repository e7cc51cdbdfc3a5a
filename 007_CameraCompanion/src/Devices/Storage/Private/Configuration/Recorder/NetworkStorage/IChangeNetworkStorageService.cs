/*
 * Installs network share storage for a camera on a chosen NVR in one asynchronous call, given the
 * current configuration and a day limit.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Common;
using Common;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.NetworkStorage
{
    internal interface IChangeNetworkStorageService
    {
        Task InstallNetworkShareStorageAsync(Camera camera, SerialNumber selectedNvrSerialNumber, StorageConfiguration currentStorageConfiguration, int maxNumberOfDays, CancellationToken ct);
    }
}
