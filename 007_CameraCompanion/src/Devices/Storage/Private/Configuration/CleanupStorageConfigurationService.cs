/*
 * Tears down a camera's storage setup: it first removes the camera's action rules on the device,
 * then undoes the setup that matches the runtime type of the current storage, and finally
 * refreshes the camera's caches. For stream storage it uninstalls the storage, re-registers the
 * recorded-video provider entry and refreshes the NVR's caches. For a network share it unmounts
 * and unbinds the share, using the product type looked up by serial number.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.ActionRules;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Storage.Private.Configuration.Recorder;
    using CameraCompanion.Recordings.RecordedVideoProvider;

    using static Telvonex.Core.Contracts.Parameter;

    internal class CleanupStorageConfigurationService : ICleanUpStorageConfigurationService
    {
        private readonly IActionRuleService actionRuleService;
        private readonly ICacheRefreshService cacheRefreshService;
        private readonly IProductTypeService productTypeService;
        private readonly IPrepareStorageService prepareStorageService;
        private readonly IStreamStorageService streamStorageService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;

        public CleanupStorageConfigurationService(IActionRuleService actionRuleService,
            ICacheRefreshService cacheRefreshService,
            IProductTypeService productTypeService,
            IPrepareStorageService prepareStorageService,
            IStreamStorageService streamStorageService,
            IRecordedVideoProviderService recordedVideoProviderService)
        {
            this.actionRuleService = actionRuleService;
            this.cacheRefreshService = cacheRefreshService;
            this.productTypeService = productTypeService;
            this.prepareStorageService = prepareStorageService;
            this.streamStorageService = streamStorageService;
            this.recordedVideoProviderService = recordedVideoProviderService;
        }

        public async Task CleanUpAsync(Camera camera, IStorage currentStorage, CancellationToken ct)
        {
            RequiresNotNull(camera, nameof(camera));

            // This runs before the storage-specific steps for every storage kind, including when
            // currentStorage is null.
            await this.actionRuleService.RemoveAllAccActionRulesOnDeviceAsync(camera.Device, camera.SerialNumber, ct);

            // Type patterns never match null, so a null or unlisted storage type skips both cases
            // and only the rule removal and the final cache refresh happen.
            switch (currentStorage)
            {
                case StreamStorage streamStorage:
                    await this.streamStorageService.UninstallAsync(camera, streamStorage, ct);
                    await this.recordedVideoProviderService.AddOrUpdateAsync(camera.SerialNumber, camera.SerialNumber, ct);
                    // This refreshes the caches keyed by the NVR's serial, separately from the
                    // camera's own refresh at the end.
                    await this.cacheRefreshService.RefreshCachesAsync(streamStorage.NvrSerial, false);
                    break;
                case NetworkShareStorage _:
                    ProductType productType = this.productTypeService.Get(camera.SerialNumber);
                    await this.prepareStorageService.UnmountAndUnbindExistingNetworkShareAsync(camera.Device, productType, ct);
                    break;
            }

            await this.cacheRefreshService.RefreshCachesAsync(camera, false);
        }
    }
}
