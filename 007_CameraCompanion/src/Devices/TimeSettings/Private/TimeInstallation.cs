/*
 * Starts time installation on a device by handing it to one of two installers. PritaRo products go
 * to the NVR installer, which receives only the device and token. All other product types go to
 * the camera installer, which also receives the product type and storage information.
 */
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.TimeSettings.Private.Installation;
using System.Threading;
using System.Threading.Tasks;

using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Devices.TimeSettings.Private
{
    internal class TimeInstallation : ITimeInstallation
    {
        public TimeInstallation(ICameraTimeInstallation cameraTimeInstallation, INvrTimeInstallation nvrDateTimeInstallationService)
        {
            this.cameraTimeInstallation = cameraTimeInstallation;
            this.nvrDateTimeInstallationService = nvrDateTimeInstallationService;
        }

        public async Task<bool> InstallTimeAsync(Device device, ProductType productType, IStorageInformation storageInformation, CancellationToken ct)
        {
            RequiresNotNull(device, nameof(device));
            // storageInformation must be non-null even on the PritaRo path, which never uses it.
            RequiresNotNull(storageInformation, nameof(storageInformation));

            // Anything that is not PritaRo, including Unknown, goes to the camera installer.
            if (productType == ProductType.PritaRo)
                return await nvrDateTimeInstallationService.SetDateTimeAsync(device, ct);
            
            // productType is passed through unchanged, Unknown included.
            return await cameraTimeInstallation.InstallTimeAsync(device, productType, storageInformation, ct);
        }

        private readonly ICameraTimeInstallation cameraTimeInstallation;
        private readonly INvrTimeInstallation nvrDateTimeInstallationService;
    }
}
