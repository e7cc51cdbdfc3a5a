/*
 * Removes the action rules that other devices hold for a camera that is being removed.
 * ExecuteAsync reads the cached rule sets for the camera's serial number, one set per device the
 * rules are configured on, and hands each set to RemoveActionRulesAsync in parallel. For each
 * device it first turns off events for the camera when that device's product type is PritaRo, and
 * then deletes the rules tied to the camera's serial number. The step runs for every removal,
 * whatever the options are.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ActionRules;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Recordings.ActionRules;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class ActionRuleRemover: IRemoveCameraOperation
    {
        private readonly IDeviceFactory deviceFactory;
        private readonly IActionRuleService actionRuleService;
        private readonly IRecordActionRuleCacheService recordActionRuleCacheService;
        private readonly INvrExternalDeviceEventApiService nvrExternalDeviceEventApiService;
        private readonly IProductTypeService productTypeService;

        public ActionRuleRemover(
            IDeviceFactory deviceFactory,
            IActionRuleService actionRuleService,
            IRecordActionRuleCacheService recordActionRuleCacheService,
            INvrExternalDeviceEventApiService nvrExternalDeviceEventApiService,
            IProductTypeService productTypeService)
        {
            this.deviceFactory = deviceFactory;
            this.actionRuleService = actionRuleService;
            this.recordActionRuleCacheService = recordActionRuleCacheService;
            this.nvrExternalDeviceEventApiService = nvrExternalDeviceEventApiService;
            this.productTypeService = productTypeService;
        }

        public OperationOrder OperationOrder => OperationOrder.RemoveActionRules;

        public Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
        {
            // Neither the camera nor the options are checked here, so a null argument only fails
            // later, in ExecuteAsync.
            return Task.FromResult(true);
        }

        public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));

            Log.Info($"Removing action rules for camera {camera}");

            // The inner await fetches all rule sets before any removal starts. WhenAll then waits
            // for every per-device removal and rethrows the first failure only after all of them
            // have finished. An empty result completes at once.
            await Task.WhenAll((await recordActionRuleCacheService.GetActionRulesAsync(camera.SerialNumber))
                .Select(deviceActionRules => RemoveActionRulesAsync(camera, deviceActionRules, ct)));

            return RemoveCameraFlow.Continue;
        }

        private async Task RemoveActionRulesAsync(Camera camera, DeviceActionRules deviceActionRules, CancellationToken ct)
        {
            // The device is built from the serial number that the rules are stored under, not from
            // the camera itself, because the rules sit on that other device.
            Device configuredOnDevice = deviceFactory.Create(deviceActionRules.SerialNumber);

            // Events are disabled before the rules are deleted, and only for PritaRo devices. Any
            // other product type goes straight to rule removal.
            if (productTypeService.Get(configuredOnDevice.SerialNumber) == ProductType.PritaRo)
            {
                await nvrExternalDeviceEventApiService.TryDisableEventsAsync(configuredOnDevice, camera.SerialNumber, ct);
            }

            await actionRuleService.RemoveAllAccActionRulesOnDeviceAsync(configuredOnDevice, camera.SerialNumber, ct);
        }
    }
}
