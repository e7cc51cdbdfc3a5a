/*
 * Turns the recorder devices of product type PritaRo into WizardNvr entries for the setup wizard.
 * Each device is handled concurrently: first its cached basic NVR info is read, then its name,
 * then its credentials. A device that is missing cached info or a name yields null and is filtered
 * out of the result.
 */
using CameraCompanion.Credentials;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Storage.Private
{
    using Log = Telvonex.Core.Logging.Log;

    internal class SiteNvrsToWizardNvrsService : ISiteNvrsToWizardNvrsService
    {
        private readonly IDeviceService deviceService;
        private readonly INvrInfoCacheService nvrInfoCacheService;
        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly CameraCompanion.Devices.Name.INameService nameService;

        public SiteNvrsToWizardNvrsService(
            IDeviceService deviceService,
            INvrInfoCacheService nvrInfoCacheService,
            INetworkCredentialsService networkCredentialsService,
            CameraCompanion.Devices.Name.INameService nameService)
        {
            this.deviceService = deviceService;
            this.nvrInfoCacheService = nvrInfoCacheService;
            this.networkCredentialsService = networkCredentialsService;
            this.nameService = nameService;
        }

        public async Task<IEnumerable<WizardNvr>> GetWizardNvrsAsync()
        {
            // Task.WhenAll starts every lookup before awaiting any of them, and the resulting
            // array keeps the order of the devices.
            var wizardNvrs = await Task.WhenAll(deviceService.GetDevices(ProductType.PritaRo).Select(TryCreateWizardNvrAsync));

            // The result is a deferred filter over the array, so the nulls from skipped devices
            // never reach callers.
            return wizardNvrs.Where(r => r != null);
        }

        private async Task<WizardNvr> TryCreateWizardNvrAsync(CompanionDevice companionDevice)
        {
            var basicNvrInfo = await nvrInfoCacheService.TryGetBasicNvrInfoAsync(companionDevice.SerialNumber);

            if (basicNvrInfo == null)
            {
                // A missing cache entry is skipped without logging, unlike a missing name below.
                return null;
            }

            if (!nameService.TryGetName(companionDevice.SerialNumber, out var name))
            {
                Log.Warn($"Unable to find name of {companionDevice.SerialNumber}.");
                return null;
            }

            var credentialsInfo = networkCredentialsService.GetAuthenticationInfo(companionDevice.SerialNumber);

            // Model name and firmware version are copied out of the cached info, and the entry
            // starts with no firmware deployments.
            return new WizardNvr(
                name,
                companionDevice.SerialNumber,
                credentialsInfo.Credentials,
                basicNvrInfo.ModelName,
                basicNvrInfo.FirmwareVersion,
                ProductType.PritaRo,
                basicNvrInfo,
                ImmutableArray<Devices.Firmware.FirmwareDeployment>.Empty);
        }
    }
}
