/*
 * Repairs the recording configuration that a camera depends on, first on the camera itself and
 * then on the separate recorder device, if one is set for it. RepairAsync installs the VMD
 * component and then runs two passes on each affected device. The first pass removes stream
 * profiles and reinstalls missing defaults. The second pass fixes recording groups, the continuous
 * and motion recording action rules, and the storage-status LED rule. Each action-rule step reads
 * the same list of rules fetched once at the start of that pass. Any non-fatal failure stops the
 * repair and is only logged, and the camera's caches are refreshed afterwards whether or not the
 * repair succeeded.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ActionRules;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.LedStatus;
using CameraCompanion.Recordings.MotionDetection;
using CameraCompanion.Recordings.RecordedVideoProvider;
using Common;

namespace CameraCompanion.Configuration.ConfigurationTasks.Private
{
    internal sealed class ConfigurationErrorRepairService : IConfigurationErrorRepairService
    {
        /// <summary>
        /// Injected collaborators, all assigned once in the constructor; the class holds no other
        /// state, so one instance can serve many cameras.
        /// </summary>
        private readonly IRecordActionRuleNameBuilder recordActionRuleNameBuilder;
        private readonly IActionRuleService actionRuleService;
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly IStreamProfileValidator streamProfileValidator;
        private readonly IDefaultRecordConfigurationService defaultRecordConfigurationService;
        private readonly IRecordActionRuleBuilder recordActionRuleBuilder;
        private readonly IProductTypeService productTypeService;
        private readonly IDeviceFactory deviceFactory;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly ICacheRefreshService cacheRefreshService;
        private readonly IStreamProfilesConfigurationService streamProfilesConfigurationService;
        private readonly ILedStorageStatusService ledStorageStatusService;
        private readonly IRecordingGroupService recordingGroupService;
        private readonly IActionRuleParser actionRuleParser;
        private readonly IRecordingsRestarter recordingsRestarter;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly IVmdService vmdService;

        public ConfigurationErrorRepairService(IRecordActionRuleNameBuilder recordActionRuleNameBuilder, IActionRuleService actionRuleService, IDefaultStreamProfileService defaultStreamProfileService, IStreamProfileValidator streamProfileValidator, IDefaultRecordConfigurationService defaultRecordConfigurationService, IRecordActionRuleBuilder recordActionRuleBuilder, IProductTypeService productTypeService, IDeviceFactory deviceFactory, ISelectedStorageService selectedStorageService, ICacheRefreshService cacheRefreshService, IStreamProfilesConfigurationService streamProfilesConfigurationService, ILedStorageStatusService ledStorageStatusService, IRecordingGroupService recordingGroupService, IActionRuleParser actionRuleParser, IRecordingsRestarter recordingsRestarter, IRecordedVideoProviderService recordedVideoProviderService, IVmdService vmdService)
        {
            this.recordActionRuleNameBuilder = recordActionRuleNameBuilder;
            this.actionRuleService = actionRuleService;
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.streamProfileValidator = streamProfileValidator;
            this.defaultRecordConfigurationService = defaultRecordConfigurationService;
            this.recordActionRuleBuilder = recordActionRuleBuilder;
            this.productTypeService = productTypeService;
            this.deviceFactory = deviceFactory;
            this.selectedStorageService = selectedStorageService;
            this.cacheRefreshService = cacheRefreshService;
            this.streamProfilesConfigurationService = streamProfilesConfigurationService;
            this.ledStorageStatusService = ledStorageStatusService;
            this.recordingGroupService = recordingGroupService;
            this.actionRuleParser = actionRuleParser;
            this.recordingsRestarter = recordingsRestarter;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.vmdService = vmdService;
        }

        /// <summary>
        /// Runs every repair step in order inside one try block, so the first non-fatal exception
        /// skips all later steps, including the recordings restart. That includes a
        /// ConfigurationRepairException from the storage helpers if IsNotFatal accepts it. The
        /// final camera cache refresh sits outside the try, so it runs after both success and a
        /// caught failure.
        /// </summary>
        public async Task RepairAsync(Camera camera, CancellationToken ct)
        {
            using (Log.CreateDisposableContext())
            {
                Log.Info($"Repairing configuration error on {camera}");

                try
                {
                    // Runs before any profile or rule repair; if it throws, nothing else on the
                    // camera or recorder is touched.
                    await this.vmdService.InstallVmdAsync(camera.Device, ct);

                    // Repair stream profiles and action rules on the camera
                    await this.RepairStreamProfilesAsync(camera.Device, camera, ct).ConfigureAwait(false);
                    // Action rules are repaired after stream profiles on the same device.
                    await this.RepairActionRulesAsync(camera.Device, camera, ct).ConfigureAwait(false);

                    // Repair stream profiles and action rules on the recorder (if it isn't the camera)
                    SerialNumber recorderSerialNumber = await this.recordedVideoProviderService.GetAsync(camera.SerialNumber, ct).ConfigureAwait(false);
                    // Equal serial numbers mean the camera records to itself, so the second pass
                    // is skipped and only the camera-side repair above applies.
                    if (recorderSerialNumber != camera.SerialNumber)
                    {
                        Log.Info($"Repairing stream storage configuration on {recorderSerialNumber}.");
                        Device recorder = this.deviceFactory.Create(recorderSerialNumber);
                        await this.RepairStreamProfilesAsync(recorder, camera, ct).ConfigureAwait(false);
                        await this.RepairActionRulesAsync(recorder, camera, ct).ConfigureAwait(false);
                        // The recorder's caches are refreshed here because the refresh at the end
                        // of RepairAsync covers only the camera.
                        await this.cacheRefreshService.RefreshCachesAsync(recorder.SerialNumber).ConfigureAwait(false);
                    }

                    await this.recordingsRestarter.RestartRecordingsAsync(camera, ct).ConfigureAwait(false);
                    Log.Info($"Configuration error repaired for {camera}.");
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Failed to repair configuration error for {camera}. {ex}.");
                }
                
                await this.cacheRefreshService.RefreshCachesAsync(camera).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Looks up the product type of both the target device and the camera, since the target may
        /// be a recorder of a different type. Both are packed into the parameters for reinstalling
        /// default profiles.
        /// </summary>
        private async Task RepairStreamProfilesAsync(Device onDevice, Camera camera, CancellationToken ct)
        {
            ProductType deviceProductType = this.productTypeService.Get(onDevice.SerialNumber);
            ProductType cameraProductType = this.productTypeService.Get(camera.SerialNumber);
            var parameter = new StreamProfileParameters(onDevice, deviceProductType, camera, cameraProductType);

            // Removal happens before the install step, so the install sees the device after
            // removal when it decides which defaults are missing.
            await this.streamProfilesConfigurationService
                .RemoveStreamProfilesAsync(onDevice, camera, ct)
                .ConfigureAwait(false);

            await this.streamProfilesConfigurationService
                .InstallMissingDefaultProfilesAsync(parameter, ct)
                .ConfigureAwait(false);
        }

        private async Task RepairActionRulesAsync(Device onDevice, Camera camera, CancellationToken ct)
        {
            var actionRules = await this.actionRuleService
                .ListAllRecordingActionRulesOnDeviceAsync(onDevice, camera.SerialNumber, ct)
                .ConfigureAwait(false);
            // An empty rule list on the camera itself ends the pass with no changes. On a
            // recorder, an empty list goes on, so both recording rules are created and the storage
            // id comes from the selected storage.
            if (!actionRules.Any() && onDevice.SerialNumber == camera.SerialNumber)
            {
                // Both recording action rules were altered maliciously or something else equally unexpected.
                return;
            }

            // All four steps receive the same snapshot, so rules created or updated by one step
            // are not visible to the next.
            await this.RepairRecordingGroupsAsync(onDevice, camera, actionRules, ct).ConfigureAwait(false);
            await this.RepairActionRuleAsync(RecordingMode.Continuous, StreamProfileQuality.High, onDevice, camera, actionRules, ct).ConfigureAwait(false);
            await this.RepairActionRuleAsync(RecordingMode.Motion, StreamProfileQuality.High, onDevice, camera, actionRules, ct).ConfigureAwait(false);
            await this.RepairStorageStatusActionRuleAsync(onDevice, camera, actionRules, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Recording groups are rebuilt only if some rule uses a RecordWithRecordingGroup action;
        /// otherwise this step does nothing.
        /// </summary>
        private async Task RepairRecordingGroupsAsync(Device onDevice, Camera camera, System.Collections.Immutable.IImmutableList<Telvonex.Vapix.ActionRules.ActionRule> actionRules, CancellationToken ct)
        {
            if (HasRecordingGroupActionRule(actionRules))
            {
                await this.recordingGroupService.AddOrUpdateRecordingGroupsAsync(onDevice, camera, null, ct).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Any mode other than Continuous uses the motion rule name. A missing rule is recreated
        /// from the default configuration. An existing rule whose stream profile fails validation
        /// is rewritten to use the default profile of the given quality. An existing rule with a
        /// valid profile is left alone.
        /// </summary>
        private async Task RepairActionRuleAsync(RecordingMode recordingMode, StreamProfileQuality quality, Device onDevice, Camera camera, System.Collections.Immutable.IImmutableList<Telvonex.Vapix.ActionRules.ActionRule> actionRules, CancellationToken ct)
        {
            var actionRuleName = recordingMode == RecordingMode.Continuous
                ? this.recordActionRuleNameBuilder.GetContinuousActionRuleName(camera)
                : this.recordActionRuleNameBuilder.GetMotionActionRuleName(camera);
            // Matching is by exact name; if names repeat, only the first match is checked or
            // repaired.
            var actionRule = actionRules.FirstOrDefault(rule => rule.Name == actionRuleName);
            if (actionRule is null)
            {
                // Recording action rule was accidentally deleted
                Log.Info($"Creating {recordingMode} action rule for {camera}");
                // For example, if the motion rule still exists but the continuous one is gone, the
                // storage id is parsed from the remaining rules rather than taken from the
                // selected storage.
                var storageName = await this.GetStorageIdAsync(camera.Id, actionRules).ConfigureAwait(false);
                await this.defaultRecordConfigurationService
                    .SetConfigurationAsync(onDevice, camera, storageName, false, quality, recordingMode, ct)
                    .ConfigureAwait(false);
            }
            else if (!this.streamProfileValidator.IsUsingValidStreamProfile(camera.SerialNumber, camera.VideoSourceIndex, actionRule))
            {
                // Recording stream profile was accidentally changed
                Log.Info($"Repairing {recordingMode} action rule for {camera}");
                var newProfileName = this.defaultStreamProfileService.GetDefaultProfileName(quality, camera.SerialNumber, camera.VideoSourceIndex);
                var updatedActionRule = this.recordActionRuleBuilder.UpdateActionRuleWithStreamProfile(camera, actionRule, newProfileName);
                // A null result from the builder means no update is sent, and the rule stays as it
                // is.
                if (updatedActionRule is not null)
                {
                    await this.actionRuleService
                        .UpdateActionRulesAsync(onDevice, System.Collections.Immutable.ImmutableArray.Create(updatedActionRule), ct)
                        .ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// A non-empty rule list gives the storage id from the parser, which looks at the whole
        /// list. An empty list falls back to the camera's selected storage. If that storage is null
        /// or its disk id is null or empty, a ConfigurationRepairException is thrown and ends the
        /// current repair.
        /// </summary>
        private async Task<string> GetStorageIdAsync(Cameras.CameraId cameraId, System.Collections.Immutable.IImmutableList<Telvonex.Vapix.ActionRules.ActionRule> actionRules)
        {
            if (actionRules.Any())
            {
                return this.actionRuleParser.ParseActionRuleStorageId(actionRules);
            }

            // Take selected storage on device, it should fit 99% of use cases.
            var storage = await this.selectedStorageService.GetSelectedStorageAsync(cameraId).ConfigureAwait(false);
            ThrowNonFatalOnNull(storage, $"Selected storage for camera {cameraId} is null  or empty.");
            var storageName = storage.VapixDiskId;
            ThrowNonFatalOnNullOrEmpty(storageName, $"Selected storage disk id for camera {cameraId} is null or empty.");
            return storageName;
        }

        /// <summary>
        /// Runs whenever the action-rule pass is not cut short, even if both recording rules were
        /// already valid; the LED rule is added or updated for the resolved storage.
        /// </summary>
        private async Task RepairStorageStatusActionRuleAsync(Device onDevice, Camera camera, System.Collections.Immutable.IImmutableList<Telvonex.Vapix.ActionRules.ActionRule> actionRules, CancellationToken ct)
        {
            Log.Info($"Repairing storage status (LED) action rule for {camera}");
            var storageName = await this.GetStorageIdAsync(camera.Id, actionRules).ConfigureAwait(false);
            await this.ledStorageStatusService
                .AddOrUpdateStatusAsync(onDevice, storageName, ct)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Checks only the runtime type of each rule's action, not its name or which camera it
        /// belongs to.
        /// </summary>
        private static bool HasRecordingGroupActionRule(System.Collections.Immutable.IImmutableList<Telvonex.Vapix.ActionRules.ActionRule> actionRules)
        {
            return actionRules.Any(ar => ar.Action is Telvonex.Vapix.ActionRules.Actions.V2.RecordWithRecordingGroup);
        }

        /// <summary>
        /// Throws a ConfigurationRepairException carrying the given message when obj is null.
        /// </summary>
        private static void ThrowNonFatalOnNull(object obj, string message)
        {
            if (obj is not null)
            {
                return;
            }

            throw new ConfigurationRepairException(message);
        }

        /// <summary>
        /// Rejects both null and the empty string, since a missing disk id cannot name a storage.
        /// </summary>
        private static void ThrowNonFatalOnNullOrEmpty(string str, string message)
        {
            if (!string.IsNullOrEmpty(str))
            {
                return;
            }

            throw new ConfigurationRepairException(message);
        }
    }
}
