/*
 * Reads and changes whether a camera carries audio. Reading combines a cached status with the
 * audio settings of every stream profile that belongs to the camera, across all devices holding
 * them. Writing first sets the target status in the cache. It then builds an operation list for
 * the camera and another for each external device holding its profiles, runs these lists through
 * the configuration service, and lists any failing serial numbers in an error dialog. All lists
 * share one synchronize operation. The camera's list ends by waiting on the external device tasks,
 * so its configuration completes only after theirs.
 */
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Vapix.ActionRules;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration;
using CameraCompanion.Configuration.Caching.CacheService;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ActionRules;
using CameraCompanion.Devices.Refresh;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules;
using Common;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Media.Audio.Configuration.Private
{
    /// <summary>
    /// Every public call catches its own errors or reports failure as false, so callers get a
    /// status or a boolean rather than an exception from the device updates.
    /// </summary>
    internal class AudioConfigurationService : IAudioConfigurationService
    {
        private readonly IAudioConfigurationCache audioConfigurationCache;
        private readonly IConfigurationService configurationService;
        private readonly IRefreshCameraOperation refreshCameraOperation;
        private readonly IRefreshDeviceOperation refreshDeviceOperation;
        private readonly ICameraService cameraService;
        private readonly IConfigurationScope configurationScope;
        private readonly IStreamProfilesCacheService streamProfilesCacheService;
        private readonly IStreamProfileService streamProfileService;
        private readonly IActionRuleService actionRuleService;
        private readonly IActionRuleFilterer actionRuleFilterer;
        private readonly IEnableAudioParameterService enableAudioParameterService;
        private readonly IConfigurationErrorHandler configurationErrorHandler;
        /// <summary>
        /// Called once per audio update with the camera's serial number. The single operation it
        /// returns is placed in the camera's list and in every external device's list.
        /// </summary>
        private readonly Func<SynchronizeOperationParameters, ISynchronizeOperation> synchronizeOperationProvider;

        public AudioConfigurationService(
            IAudioConfigurationCache audioConfigurationCache,
            IConfigurationService configurationService,
            IRefreshCameraOperation refreshCameraOperation,
            IRefreshDeviceOperation refreshDeviceOperation,
            ICameraService cameraService,
            IConfigurationScope configurationScope,
            IStreamProfilesCacheService streamProfilesCacheService,
            IStreamProfileService streamProfileService,
            IActionRuleService actionRuleService,
            IActionRuleFilterer actionRuleFilterer,
            IEnableAudioParameterService enableAudioParameterService,
            IConfigurationErrorHandler configurationErrorHandler,
            Func<SynchronizeOperationParameters, ISynchronizeOperation> synchronizeOperationProvider)
        {
            this.audioConfigurationCache = audioConfigurationCache;
            this.configurationService = configurationService;
            this.refreshCameraOperation = refreshCameraOperation;
            this.refreshDeviceOperation = refreshDeviceOperation;
            this.cameraService = cameraService;
            this.configurationScope = configurationScope;
            this.streamProfilesCacheService = streamProfilesCacheService;
            this.streamProfileService = streamProfileService;
            this.actionRuleService = actionRuleService;
            this.actionRuleFilterer = actionRuleFilterer;
            this.enableAudioParameterService = enableAudioParameterService;
            this.configurationErrorHandler = configurationErrorHandler;
            this.synchronizeOperationProvider = synchronizeOperationProvider;
        }

        #region IAudioConfigurationService

        /// <summary>
        /// Returns the cached status unchanged when it marks the camera as unable to do audio.
        /// Otherwise the profile settings decide the result, falling back to the cache when no
        /// profile reports a setting.
        /// </summary>
        public async Task<CameraAudioStatus> GetAudioStatusAsync(CameraId cameraId, CancellationToken ct)
        {
            try
            {
                CameraAudioStatus cachedCameraAudioStatus = await audioConfigurationCache.GetAudioStatusAsync(cameraId);

                // These two statuses say the camera cannot carry audio, so its profiles are not
                // consulted.
                if (cachedCameraAudioStatus == CameraAudioStatus.NotSupported || cachedCameraAudioStatus == CameraAudioStatus.OldFirmware)
                {
                    return cachedCameraAudioStatus;
                }

                // Flattens the profiles from every device into one list, so profiles stored on
                // external devices count as well.
                IImmutableList<StreamProfile> profiles = (await streamProfilesCacheService.GetStreamProfilesAsync(cameraId))
                                                       .SelectMany(p => p.StreamProfiles)
                                                       .ToImmutableArray();

                // A profile with Missing does not trigger this branch, but it still counts in the
                // All check below. For example, profiles {Enabled, Missing} give Disabled,
                // {Enabled, Enabled} give Enabled, and {Missing, Missing} skip to the cached
                // status.
                if (profiles.Any(p => p.AudioSetting != AudioSetting.Missing))
                {
                    return profiles.All(p => p.AudioSetting == AudioSetting.Enabled)
                        ? CameraAudioStatus.Enabled
                        : CameraAudioStatus.Disabled;
                }

                return cachedCameraAudioStatus;
            }
            catch (CameraRemovedException)
            {
                // A camera removed between the request and the cache lookup is logged and reported
                // as Unknown rather than as an error.
                Log.Info("Camera {0} removed while trying to obtain audio status form cache", cameraId);
                return CameraAudioStatus.Unknown;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Any other non-fatal failure also yields Unknown. Fatal exceptions propagate.
                return CameraAudioStatus.Unknown;
            }
        }

        /// <summary>
        /// Returns false without touching the cache when the camera id is not known to the camera
        /// service.
        /// </summary>
        public async Task<bool> SetAudioAsync(CameraId cameraId, bool enableAudio, CancellationToken ct)
        {
            if (!cameraService.TryGetCamera(cameraId, out Camera camera))
            {
                return false;
            }

            using IDisposable _ = configurationScope.Begin(camera.SerialNumber);

            // The configuration scope opened above stays open until the chosen branch has
            // finished, because the using declaration is disposed only when this method returns.
            return enableAudio
                ? await EnableAudioAsync(camera, ct)
                : await DisableAudioAsync(camera, ct);
        }

        #endregion

        private async Task<bool> EnableAudioAsync(Camera camera, CancellationToken ct)
        {
            Log.Info("Enabling audio on camera {0}", camera);

            // The cache takes the target status before any device is touched, so readers see the
            // requested value while the update runs.
            audioConfigurationCache.UpdateAudioStatus(camera.Id, CameraAudioStatus.Enabled);

            if (!await UpdateAudioSettingAsync(camera, AudioSetting.Enabled, ct))
            {
                // On failure the cache is set to the opposite status, Disabled here, rather than
                // restored to the value it held before the call.
                audioConfigurationCache.UpdateAudioStatus(camera.Id, CameraAudioStatus.Disabled);

                return false;
            }

            Log.Info("Audio enabled on camera {0}", camera);

            return true;
        }

        private async Task<bool> DisableAudioAsync(Camera camera, CancellationToken ct)
        {
            Log.Info("Disabling audio on camera {0}", camera);

            audioConfigurationCache.UpdateAudioStatus(camera.Id, CameraAudioStatus.Disabled);

            if (!await UpdateAudioSettingAsync(camera, AudioSetting.Disabled, ct))
            {
                // Mirror of the enable path: a failed disable leaves the cache at Enabled.
                audioConfigurationCache.UpdateAudioStatus(camera.Id, CameraAudioStatus.Enabled);

                return false;
            }

            Log.Info("Audio disabled on camera {0}", camera);

            return true;
        }

        /// <summary>
        /// Returns true only when the camera and every external device holding its profiles all
        /// report success.
        /// </summary>
        private async Task<bool> UpdateAudioSettingAsync(Camera camera, AudioSetting newAudioSetting, CancellationToken ct)
        {
            using IDisposable _ = Log.CreateDisposableContext();

            IImmutableList<CameraStreamProfile> deviceProfiles = await streamProfilesCacheService.GetStreamProfilesAsync(camera.Id);

            Log.Info($"Performing audio configuration update on {string.Join(", ", deviceProfiles.Select(d => d.OnDevice))} for {camera}.");

            // The same synchronize instance goes to the camera and to every external device, so
            // they can coordinate through it.
            ISynchronizeOperation synchronizeAudioEnabledOperation = synchronizeOperationProvider(
                new SynchronizeOperationParameters(camera.SerialNumber));

            // ToList enumerates the query at once, so every external device update starts here and
            // runs alongside the camera update below.
            Task<UpdateResult[]> updateExternalDevicesTask = Task.WhenAll(deviceProfiles
                .Where(deviceProfile => deviceProfile.OnDevice != camera.Device)
                .Select(deviceStreamProfile => UpdateExternalDeviceConfigurationAsync(camera,
                                                                                      deviceStreamProfile,
                                                                                      newAudioSetting,
                                                                                      synchronizeAudioEnabledOperation,
                                                                                      ct))
                .ToList());

            // Wraps the combined external task as the last camera operation, so the camera's
            // configuration does not complete before the external devices finish.
            WaitOperation allOperationsFinished = new WaitOperation(() => updateExternalDevicesTask, "");

            // Single throws unless exactly one profile group sits on the camera's own device.
            var updateResults = await UpdateCameraConfigurationAsync(camera,
                                                                     deviceProfiles.Single(profile => profile.OnDevice == camera.Device),
                                                                     allOperationsFinished,
                                                                     newAudioSetting,
                                                                     synchronizeAudioEnabledOperation,
                                                                     ct);

            // The task has already been waited on inside the camera operations. Awaiting it here
            // collects the per-device results.
            var allResults = (await updateExternalDevicesTask).ToList();
            allResults.Add(updateResults);

            // Every failure is kept, the camera's included. One failing device makes the whole
            // update fail.
            var failedOnSerialNumbers = allResults.Where(r => !r.Success)
                                                  .Select(r => r.SerialNumber)
                                                  .ToImmutableArray();

            if (failedOnSerialNumbers.Any())
            {
                configurationErrorHandler.ShowErrorDialog(failedOnSerialNumbers);
                return false;
            }

            return true;
        }

        private async Task<UpdateResult> UpdateExternalDeviceConfigurationAsync(
            Camera camera,
            CameraStreamProfile cameraStreamProfile,
            AudioSetting audioSetting,
            ISynchronizeOperation synchronizeAudioEnabledOperation,
            CancellationToken ct)
        {
            using IDisposable _ = Log.CreateDisposableContext();

            Device onDevice = cameraStreamProfile.OnDevice;

            Log.Info($"Updating external audio configuration for {camera} on {onDevice}.");

            // Copies of the device's profiles with only the audio setting replaced.
            IImmutableList<StreamProfile> profiles =
                cameraStreamProfile.StreamProfiles
                                   .Select(profile => profile.With(audioSetting: audioSetting))
                                   .ToImmutableArray();

            // Runs in order: synchronize, write the profiles, update the action rules, then
            // refresh the device.
            var operations = new IDeviceOperation[]
            {
                synchronizeAudioEnabledOperation,
                new DeviceOperation((_, __) => UpdateStreamProfileAsync(onDevice, profiles, ct), ""),
                new DeviceOperation((_, __) => UpdateActionRulesAsync(onDevice, camera, ct), ""),
                refreshDeviceOperation
            };

            bool success = await configurationService.ConfigureDeviceAsync(onDevice.SerialNumber, Actions.DoNothing, operations);

            return new UpdateResult(success, onDevice.SerialNumber);
        }

        private async Task<UpdateResult> UpdateCameraConfigurationAsync(
            Camera camera,
            CameraStreamProfile cameraStreamProfile,
            WaitOperation allOperationsFinished,
            AudioSetting audioSetting,
            ISynchronizeOperation synchronizeExternalDevices,
            CancellationToken ct)
        {
            using IDisposable _ = Log.CreateDisposableContext();

            Log.Info($"Updating audio configuration on {camera}.");

            IImmutableList<StreamProfile> cameraProfiles =
                cameraStreamProfile.StreamProfiles
                                   .Select(profile => profile.With(audioSetting: audioSetting))
                                   .ToImmutableArray();

            // The audio parameter is enabled only when turning audio on. Disabling skips straight
            // to the synchronize step, which receives the camera's device.
            var operations = new ICameraOperation[]
            {
                new CameraOperation((c, __) => audioSetting == AudioSetting.Enabled
                                                   ? this.enableAudioParameterService.EnableAsync(camera, ct)
                                                   : Task.CompletedTask),
                new CameraOperation((c, __) => synchronizeExternalDevices.RunAsync(c.Device, ct)),
                new CameraOperation((c, __) => UpdateStreamProfileAsync(camera.Device, cameraProfiles, ct)),
                new CameraOperation((c, __) => UpdateActionRulesAsync(camera.Device, camera, ct)),
                refreshCameraOperation,
                allOperationsFinished
            };

            bool success = await configurationService.ConfigureCameraAsync(camera, Actions.DoNothing, operations);

            return new UpdateResult(success, camera.SerialNumber);
        }

        /// <summary>
        /// Sends every profile update to the device concurrently and finishes when all of them have
        /// finished. One failed update faults the returned task.
        /// </summary>
        private async Task UpdateStreamProfileAsync(Device onDevice, IImmutableList<StreamProfile> profiles, CancellationToken ct)
        {
            Log.Info($"Updating profiles {string.Join(", ", profiles.Select(g => g.Name))} on {onDevice}.");

            await Task.WhenAll(profiles.Select(profile => streamProfileService.UpdateStreamProfileAsync(onDevice, profile, ct)));
        }

        private async Task UpdateActionRulesAsync(Device onDevice, Camera camera, CancellationToken ct)
        {
            // Fetches the recording rules on this device for the camera's serial number. The
            // filter below narrows them by serial number and video source index, and only those
            // rules are passed back for updating.
            IImmutableList<ActionRule> actionRules = await actionRuleService.ListAllRecordingActionRulesOnDeviceAsync(onDevice, camera.SerialNumber, ct);

            ImmutableArray<ActionRule> affectedActionRules =
                actionRuleFilterer.FilterOnRecordingActionRules(actionRules, camera.SerialNumber, camera.VideoSourceIndex)
                                  .ToImmutableArray();

            Log.Info($"{onDevice} has profiles and {affectedActionRules.Length} action rules that need restarting.");

            await actionRuleService.UpdateActionRulesAsync(onDevice, affectedActionRules, ct);
        }

        /// <summary>
        /// Pairs each device's outcome with its serial number, so the error dialog can name exactly
        /// the devices that failed.
        /// </summary>
        private class UpdateResult
        {
            public UpdateResult(bool success, SerialNumber serialNumber)
            {
                Success = success;
                SerialNumber = serialNumber;
            }

            public bool Success { get; }

            public SerialNumber SerialNumber { get; }
        }
    }
}
