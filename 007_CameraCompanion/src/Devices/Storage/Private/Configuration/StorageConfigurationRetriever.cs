/*
 * Maps each storage configuration read from a camera's device to the cameras with that camera's
 * serial number whose motion recording rule records to that configuration's disk.
 * GetStorageConfigurationsAsync fetches the configurations and cameras, and
 * BuildConfigurationsAsync loops over the configurations. For each one,
 * GetCamerasConnectedToDiskAsync loads the device's cached action rules, keeps only the recording
 * rules and tests each camera with IsCameraConnectedToDisk. A configuration whose disk no camera
 * uses still appears, with an empty list.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration
{
    using System.Collections.Immutable;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Vapix.ActionRules;

    using CameraCompanion.Cameras;
    using CameraCompanion.Recordings.ActionRules;

    using static Telvonex.Core.Contracts.Parameter;

    internal class StorageConfigurationRetriever : IStorageConfigurationRetriever
    {
        private readonly IStorageConfigurationService storageConfigurationService;
        private readonly IActionRuleCache actionRuleCache;
        private readonly IActionRuleFilterer actionRuleFilterer;

        private readonly ICameraService cameraService;
        private readonly IRecordActionRuleNameBuilder recordActionRuleNameBuilder;

        public StorageConfigurationRetriever(IStorageConfigurationService storageConfigurationService, IActionRuleCache actionRuleCache,
            ICameraService cameraService, IRecordActionRuleNameBuilder recordActionRuleNameBuilder, IActionRuleFilterer actionRuleFilterer)
        {
            this.storageConfigurationService = storageConfigurationService;
            this.actionRuleCache = actionRuleCache;
            this.cameraService = cameraService;
            this.recordActionRuleNameBuilder = recordActionRuleNameBuilder;
            this.actionRuleFilterer = actionRuleFilterer;
        }

        public async Task<IImmutableDictionary<StorageConfiguration, IImmutableList<Camera>>> GetStorageConfigurationsAsync(Camera camera)
        {
            RequiresNotNull(camera, nameof(camera));

            // CancellationToken.None is passed, so the caller cannot cancel this retrieval.
            IImmutableList<StorageConfiguration> storageConfigurations =
                await this.storageConfigurationService.RetrieveStorageConfigurationsAsync(camera.Device, CancellationToken.None);
            // This includes every camera the camera service lists with this serial, not only the
            // passed one. Each camera is matched later by its own rule name, built from its serial
            // and video source index.
            IImmutableList<Camera> camerasSameSerial = this.cameraService.Cameras.Where(c => c.SerialNumber == camera.SerialNumber)
                                                           .ToImmutableArray();

            return await this.BuildConfigurationsAsync(storageConfigurations, camerasSameSerial);
        }

        private async Task<IImmutableDictionary<StorageConfiguration, IImmutableList<Camera>>> BuildConfigurationsAsync(
            IImmutableList<StorageConfiguration> storageConfigurations, IImmutableList<Camera> camerasSameSerial)
        {
            ImmutableDictionary<StorageConfiguration, IImmutableList<Camera>>.Builder storageConfigurationBuilder =
                ImmutableDictionary.CreateBuilder<StorageConfiguration, IImmutableList<Camera>>();

            // For each storage configuration check which cameras are connected
            foreach (StorageConfiguration configuration in storageConfigurations)
            {
                IImmutableList<Camera> storageConfigurationCameras =
                    await this.GetCamerasConnectedToDiskAsync(camerasSameSerial, configuration.DiskId);
                // Add throws ArgumentException if two configurations compare equal as keys.
                storageConfigurationBuilder.Add(configuration, storageConfigurationCameras);
            }

            return storageConfigurationBuilder.ToImmutable();
        }

        /// <summary>
        /// This is called once per configuration, so the device's rules are read from the cache
        /// again for every disk. The device is taken from the first camera, which throws if the
        /// list is empty; every camera in the list shares that serial.
        /// </summary>
        private async Task<IImmutableList<Camera>> GetCamerasConnectedToDiskAsync(IImmutableList<Camera> camerasSameSerial, string diskId)
        {
            // Retrieve recording action rules on a device, it's cheaper to do for everyone on the device than for each seperately
            Device device = camerasSameSerial.First()
                                             .Device;
            // Rules are loaded once for the whole device per call and shared by every camera test
            // below.
            IImmutableList<ActionRule> actionRules = await this.actionRuleCache.GetActionRulesAsync(device.SerialNumber);
            IImmutableList<ActionRule> recordingActionRules =
                this.actionRuleFilterer.FilterOnRecordingActionRules(actionRules, device.SerialNumber);

            // Check each camera
            return camerasSameSerial
                  .Where(camera => this.IsCameraConnectedToDisk(camera, recordingActionRules, diskId))
                  .ToImmutableArray();
        }

        /// <summary>
        /// A camera counts as connected when any rule with its motion recording rule name has a V1
        /// RecordToLocalStorage or V2 RecordToLocalStorageUnlimited action whose StorageId equals
        /// diskId. Other action types, and rules with other names, are ignored. A camera that
        /// records to the disk only through a differently named rule is therefore not counted.
        /// </summary>
        private bool IsCameraConnectedToDisk(Camera camera, IImmutableList<ActionRule> actionRules, string diskId)
        {
            string actionRuleName = this.recordActionRuleNameBuilder.GetMotionActionRuleName(camera.SerialNumber, camera.VideoSourceIndex);
            IImmutableList<Telvonex.Vapix.ActionRules.Actions.Action> actions = actionRules.Where(actionRule => actionRule.Name == actionRuleName)
                                                                                       .Select(actionRule => actionRule.Action)
                                                                                       .ToImmutableArray();

            // Both action generations are checked, so either form of local recording links the
            // camera to the disk.
            bool isUsed = actions.OfType<Telvonex.Vapix.ActionRules.Actions.V1.RecordToLocalStorage>()
                                 .Any(action => action.StorageId == diskId) ||
                          actions.OfType<Telvonex.Vapix.ActionRules.Actions.V2.RecordToLocalStorageUnlimited>()
                                 .Any(action => action.StorageId == diskId);
            return isUsed;
        }
    }
}
