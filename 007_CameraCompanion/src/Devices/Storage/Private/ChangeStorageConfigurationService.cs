/*
 * Applies a chosen storage configuration to a list of cameras that share one device. The VMD is
 * installed on the device first. The storage configuration is then written, and that call returns
 * the disk id to use. Next, each camera gets any missing default stream profiles, and its
 * recording action rules are pointed at that disk id. Finally, the device's LED storage status is
 * set for the disk. The steps run one after another, so a failure in any step stops the rest.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;

using CameraCompanion.Cameras;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.LedStatus;
using CameraCompanion.Recordings.MotionDetection;
using CameraCompanion.Recordings.Schedules;
using CameraCompanion.SetupWizard.InstallCameras;

namespace CameraCompanion.Devices.Storage.Private
{
    internal class ChangeStorageConfigurationService : IChangeStorageConfigurationService
    {
        private readonly IStreamProfilesConfigurationService streamProfilesConfigurationService;
        private readonly IActionRuleInstallation actionRuleInstallation;
        private readonly IScheduledRecordingService scheduledRecordingService;
        private readonly IStorageConfigurationService storageConfigurationService;
        private readonly ILedStorageStatusService ledStorageStatusService;
        private readonly IProductTypeService productTypeService;
        private readonly IRecordActionRuleCacheService recordActionRuleCacheService;
        private readonly IVmdService vmdService;

        public ChangeStorageConfigurationService(IStreamProfilesConfigurationService streamProfilesConfigurationService, IActionRuleInstallation actionRuleInstallation,
            IScheduledRecordingService scheduledRecordingService, IStorageConfigurationService storageConfigurationService, ILedStorageStatusService ledStorageStatusService,
            IProductTypeService productTypeService, IRecordActionRuleCacheService recordActionRuleCacheService, IVmdService vmdService)
        {
            this.streamProfilesConfigurationService = streamProfilesConfigurationService;
            this.actionRuleInstallation = actionRuleInstallation;
            this.storageConfigurationService = storageConfigurationService;
            this.ledStorageStatusService = ledStorageStatusService;
            this.productTypeService = productTypeService;
            this.scheduledRecordingService = scheduledRecordingService;
            this.recordActionRuleCacheService = recordActionRuleCacheService;
            this.vmdService = vmdService;
        }

        /// <summary>
        /// Order matters here: the disk id returned by SetStorageConfigurationAsync feeds both the
        /// per-camera rule update and the LED status, so the storage must be set before either of
        /// them.
        /// </summary>
        public async Task ChangeConfigurationAsync(System.Collections.Generic.IList<CameraCompanion.Cameras.Camera> cameras, StorageConfiguration storageConfiguration, System.Threading.CancellationToken ct)
        {
            Parameter.RequiresNotNull(storageConfiguration);
            Parameter.RequiresNotNull(cameras);
            // An empty list is rejected here because the device is read from the first camera just
            // below.
            Parameter.Requires(cameras.Any(), "cameras cannot be empty");

            // Only the first camera's device is used for the VMD, storage and LED calls, and the
            // other cameras' devices are not compared with it; each camera's own Device is still
            // used when its record configurations are written.
            var device = cameras.First().Device;

            await vmdService.InstallVmdAsync(device, ct);

            var newStorageConfiguration = await storageConfigurationService.SetStorageConfigurationAsync(storageConfiguration, device, ct).ConfigureAwait(false);
            
            // Cameras are handled one at a time in list order. If one throws, later cameras are
            // left as they were, while earlier ones keep their new rules and the storage
            // configuration stays set.
            foreach (var currentCamera in cameras)
            {   
                await InstallMissingStreamProfilesAsync(currentCamera, ct);

                await ConfigureActionRulesWithDiskIdAsync(currentCamera, newStorageConfiguration.DiskId, ct).ConfigureAwait(false);
            }

            // A false result is turned into a StorageConfigurationException here; by this point
            // the storage and action rules have already been changed and are not undone.
            if (!await ledStorageStatusService.AddOrUpdateStatusAsync(device, newStorageConfiguration.DiskId, ct))
            {
                throw new StorageConfigurationException($"Failed to configure LED status for '{newStorageConfiguration.DiskId}' on {device}.");
            }
        }

        /// <summary>
        /// Reads the cached record action rules, keeps only entries whose serial number matches
        /// this camera, and flattens their rules into record configurations for the camera's video
        /// source. An empty result means the camera has no record rules yet. A non-empty result
        /// must hold both a motion-or-custom and a continuous configuration; for example, rules
        /// that parse to only a continuous one throw with "Motion: False. Cont: True".
        /// </summary>
        private async Task<System.Collections.Immutable.IImmutableList<ScheduledRecordConfiguration>> GetRecordingConfigurationAsync(Camera camera)
        {
            var actionRuleInfo = (await recordActionRuleCacheService.GetActionRulesAsync(camera).ConfigureAwait(false)).Where(d => d.SerialNumber == camera.SerialNumber).SelectMany(d => d.ActionRules).ToImmutableArray();

            if (actionRuleInfo.Any())
            {
                var recordConfig = scheduledRecordingService.ParseToRecordConfigurations(camera.SerialNumber, actionRuleInfo, camera.VideoSourceIndex).ToImmutableArray();

                var motionRecord = recordConfig.FirstOrDefault(s => s.RecordingType.IsMotionOrCustomType());
                var continuousRecord = recordConfig.FirstOrDefault(s => s.RecordingType == RecordingType.Continuous);

                if (motionRecord == null || continuousRecord == null)
                {
                    throw new RepairableConfigurationException($"Configuration missing. Motion: {motionRecord != null}. Cont: {continuousRecord != null}");
                }

                return recordConfig;
            }

            return System.Collections.Immutable.ImmutableArray<CameraCompanion.Recordings.Schedules.ScheduledRecordConfiguration>.Empty;
        }

        /// <summary>
        /// Looks up the product type by the camera's serial number and asks the stream profile
        /// service to add any default profiles the camera lacks; for each camera this runs before
        /// its action rules are changed.
        /// </summary>
        private async Task InstallMissingStreamProfilesAsync(Camera camera, CancellationToken ct)
        {
            var productType = productTypeService.Get(camera.SerialNumber);
            var parameters = new StreamProfileParameters(camera.Device, productType, camera, productType);

            await streamProfilesConfigurationService.InstallMissingDefaultProfilesAsync(parameters, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Installs the action rules from scratch with the disk id when the camera has no parsed
        /// record configurations; otherwise it rewrites only the configurations stored elsewhere.
        /// </summary>
        private async Task ConfigureActionRulesWithDiskIdAsync(Camera camera, string diskId, System.Threading.CancellationToken ct)
        {
            var actionRuleData = await GetRecordingConfigurationAsync(camera).ConfigureAwait(false);

            if (!actionRuleData.Any())
            {
                await actionRuleInstallation.InstallAsync(camera, diskId, ct).ConfigureAwait(false);
            }
            else
            {
                // Configurations already on diskId are skipped. With storage ids A and B and a
                // diskId of B, only the A configuration is copied via With(diskId). The query is
                // lazy and runs inside the loop below.
                var recordConfigurationsWithAnotherDiskId = actionRuleData.Where(currentRecordConfiguration => currentRecordConfiguration.StorageId != diskId).Select(currentRecordConfiguration => currentRecordConfiguration.With(diskId));

                foreach (var s in recordConfigurationsWithAnotherDiskId)
                {
                    // Each changed configuration is written in its own call, in turn.
                    await scheduledRecordingService.SetRecordConfigurationAsync(camera.Device, camera, s, true, ct).ConfigureAwait(false);
                }
            }
        }
    }
}
