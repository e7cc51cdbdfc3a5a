/*
 * Storage install step for a Camera that needs its ProductType, IStorageInformation,
 * DeviceCapabilities and a camera name string in one cancellable call.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.Cache;

namespace CameraCompanion.SetupWizard.InstallCameras
{
    public interface IStorageInstallation
    {
        Task InstallAsync(Camera camera, ProductType productType, IStorageInformation storageInformation, DeviceCapabilities deviceCapabilities, string cameraName, CancellationToken ct);
    }
}
