/*
 * Sets the action rules behind a recording to enabled or disabled and then refreshes the affected
 * devices. When the rules live on the camera itself, one configuration run on the camera applies
 * the change and refreshes it. When they live on another device, the device and the camera are
 * configured in parallel inside scopes for both serial numbers, tied together by one shared
 * synchronize operation. In that case the camera run waits for the device run before refreshing.
 * Once the camera is found, a refresh of the companion storage configuration is started whatever
 * the outcome.
 */
using Telvonex.Core.Contracts;
using Telvonex.Vapix.ActionRules;
using CameraCompanion.Cameras;
using CameraCompanion.Common;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Info;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings {
    internal class EnableDisableRecordingService : IEnableDisableRecordingService {
        private readonly Devices.ActionRules.IActionRuleService actionRuleService;
        private readonly ICameraService cameraService;
        private readonly IConfigurationService configurationService;
        private readonly Devices.Refresh.IRefreshCameraOperation refreshCameraOperation;
        private readonly Devices.IDeviceFactory deviceFactory;
        private readonly Devices.Refresh.IRefreshDeviceOperation refreshDeviceOperation;
        private readonly IConfigurationScope configurationScope;
        private readonly Func<SynchronizeOperationParameters, ISynchronizeOperation> synchronizeOperationProvider;
        private readonly Devices.Storage.CompanionStorageService.ICompanionStorageConfigurationService companionStorageConfigurationService;

        public EnableDisableRecordingService(Devices.ActionRules.IActionRuleService actionRuleService, ICameraService cameraService, IConfigurationService configurationService, Devices.Refresh.IRefreshCameraOperation refreshCameraOperation, Devices.IDeviceFactory deviceFactory, Devices.Refresh.IRefreshDeviceOperation refreshDeviceOperation, IConfigurationScope configurationScope, Func<SynchronizeOperationParameters, ISynchronizeOperation> synchronizeOperationProvider, Devices.Storage.CompanionStorageService.ICompanionStorageConfigurationService companionStorageConfigurationService) {
            this.actionRuleService = actionRuleService;
            this.cameraService = cameraService;
            this.configurationService = configurationService;
            this.refreshCameraOperation = refreshCameraOperation;
            this.deviceFactory = deviceFactory;
            this.refreshDeviceOperation = refreshDeviceOperation;
            this.configurationScope = configurationScope;
            this.synchronizeOperationProvider = synchronizeOperationProvider;
            this.companionStorageConfigurationService = companionStorageConfigurationService;
        }

        /// <summary>
        /// Returns false without configuring anything when the camera id is unknown; otherwise the
        /// result comes from the configuration run that changes the rules.
        /// </summary>
        public async Task<bool> SetRecordingStateAsync(ValidRecordingInfo recordingInfo, bool enable) {
            if (!cameraService.TryGetCamera(recordingInfo.CameraId, out var camera)) {
                return false;
            }

            try {
                // The rules sit on a separate device when their serial number differs from the
                // camera's.
                if (recordingInfo.DeviceActionRules.SerialNumber != camera.SerialNumber) {
                    var sn = recordingInfo.DeviceActionRules.SerialNumber;

                    // Scopes are opened for both serial numbers, the rules' device first, and stay
                    // open until both configuration runs have finished.
                    using (configurationScope.Begin(sn)) {
                        using (configurationScope.Begin(camera.SerialNumber)) {
                            // One synchronize operation built for both serial numbers is run by
                            // both sequences below, once in the device run and once against the
                            // camera's device.
                            var synchronizeOperation = synchronizeOperationProvider(new SynchronizeOperationParameters(new[] { (string)sn, (string)camera.SerialNumber }));

                            var configureTask = configurationService.ConfigureDeviceAsync(sn, new IDeviceOperation[] {
                                synchronizeOperation,
                                CreateDeviceOperation(camera, recordingInfo, enable),
                                refreshDeviceOperation
                            });

                            // The camera sequence waits on configureTask before its refresh, so
                            // the camera is refreshed only after the rules were changed and the
                            // other device refreshed.
                            var cameraTask = configurationService.ConfigureCameraAsync(camera, new ICameraOperation[] {
                                new CameraOperation((c, ct) => synchronizeOperation.RunAsync(c.Device, ct)),
                                new WaitOperation(() => configureTask, ""),
                                refreshCameraOperation
                            });

                            // Awaiting both lets a fault in either run surface here; the value
                            // returned is the device run's result, not the camera run's.
                            await Task.WhenAll(configureTask, cameraTask);

                            return await configureTask;
                        }
                    }
                } else {
                    using (configurationScope.Begin(camera.SerialNumber)) {
                        return await configurationService.ConfigureCameraAsync(camera, new ICameraOperation[] {
                        CreateCameraOperation(camera, recordingInfo, enable),
                        refreshCameraOperation
                    });
                    }
                }
            } finally {
                // Started but not awaited, so the method returns without waiting for it; it runs
                // after either branch and after exceptions, but not when the camera was not found,
                // since that return comes before the try.
                companionStorageConfigurationService.RefreshConfigurationAsync(camera.SerialNumber, CancellationToken.None).FailOnFaulted();
            }
        }

        /// <summary>
        /// Both operation factories ignore the device and token handed to the operation and act on
        /// the device named by the rules' serial number.
        /// </summary>
        private ICameraOperation CreateCameraOperation(Camera camera, ValidRecordingInfo recordingInfo, bool enable) {
            return new CameraOperation((_, __) => EnableDisableActionRulesAsync(camera, enable, recordingInfo.DeviceActionRules));
        }

        private DeviceOperation CreateDeviceOperation(Camera camera, ValidRecordingInfo recordingInfo, bool enable) {
            return new DeviceOperation((_, __) => EnableDisableActionRulesAsync(camera, enable, recordingInfo.DeviceActionRules), "");
        }

        private async Task EnableDisableActionRulesAsync(Camera camera, bool enable, DeviceActionRules deviceActionRules) {
            var device = deviceFactory.Create(deviceActionRules.SerialNumber);
            // Every rule of the device gets the same enabled state; the rules are copied with With
            // and written back as a whole array.
            var actionRules = deviceActionRules.ActionRules.Select(rule => rule.With(isEnabled: enable)).ToImmutableArray();
            await actionRuleService.UpdateActionRulesAsync(device, actionRules);
            // Optimized rules are updated only after the plain rules have been written.
            await actionRuleService.UpdateOptimizedActionRulesIfPresentAsync(device, camera);
        }
    }
}
