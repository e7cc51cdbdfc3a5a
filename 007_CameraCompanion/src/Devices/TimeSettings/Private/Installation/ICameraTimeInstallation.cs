/*
 * Internal camera-side time installation, with the same parameters and bool result as the public
 * ITimeInstallation.
 */
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings.Private.Installation
{
    interface ICameraTimeInstallation
    {
        Task<bool> InstallTimeAsync(Device device, ProductType productType, IStorageInformation storageInformation, CancellationToken ct);
    }
}
