/*
 * Public entry for installing time settings on a device, given its product type and storage
 * information, with a bool result.
 */
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.TimeSettings.Private.Installation;
using Common.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.TimeSettings
{
    public interface ITimeInstallation
    {
        Task<bool> InstallTimeAsync(Device device, ProductType productType, IStorageInformation storageInformation, CancellationToken ct);
    }
}
