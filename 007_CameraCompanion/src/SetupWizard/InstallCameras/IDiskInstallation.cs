/*
 * One cancellable disk install step needing the Device, its ProductType, IStorageInformation and
 * DeviceCapabilities together; it returns nothing, so failures surface only through the task.
 */
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.Cache;

namespace CameraCompanion.SetupWizard.InstallCameras
{
    public interface IDiskInstallation
    {
        Task InstallDiskAsync(Device device, ProductType productType, IStorageInformation storageInformation, DeviceCapabilities deviceCapabilities, CancellationToken ct);
    }
}
