/*
 * Checks a camera's recording setup and returns a result at RecordingConfiguration priority, which
 * carries a ConfigurationError when the check fails. A camera with no selected storage passes at
 * once. Otherwise the camera's valid recording infos must include both a continuous and a motion
 * entry. If any of them references a recording group, the groups fetched through the cache for the
 * camera's recorder device must also pass the recording group service check.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Recordings;
using CameraCompanion.Devices.Storage;
using System.Collections.Immutable;
using CameraCompanion.Devices;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.Info;
using CameraCompanion.Recordings.RecordedVideoProvider;

namespace CameraCompanion.Configuration.Validators.Private.Plugins;

internal class RecordConfigurationValidator : IConfigurationValidatorPlugin
{
    private readonly IRecordingInfoService recordingInfoService;
    private readonly ISelectedStorageService selectedStorageService;
    private readonly IRecordingGroupService recordingGroupService;
    private readonly IRecordedVideoProviderService recordedVideoProviderService;
    private readonly IRecordingGroupCache recordingGroupCache;

    public RecordConfigurationValidator(IRecordingInfoService recordingInfoService,
        ISelectedStorageService selectedStorageService,
        IRecordingGroupService recordingGroupService,
        IRecordedVideoProviderService recordedVideoProviderService,
        IRecordingGroupCache recordingGroupCache)
    {
        this.recordingInfoService = recordingInfoService;
        this.selectedStorageService = selectedStorageService;
        this.recordingGroupService = recordingGroupService;
        this.recordedVideoProviderService = recordedVideoProviderService;
        this.recordingGroupCache = recordingGroupCache;
    }

    public async Task<ValidationResult> ValidateAsync(Camera camera)
    {
        Parameter.RequiresNotNull(camera);

        // Without storage nothing can be recorded, so missing recording profiles are not treated
        // as an error.
        if (await selectedStorageService.GetSelectedStorageAsync(camera.Id) is null)
        {
            Log.Info($"No storage selected for {camera}. No record configuration validation required.");
            return CreateValidResult();
        }

        // OfType drops every entry that is not a ValidRecordingInfo, so invalid entries count as
        // absent. For example, one valid continuous entry plus one invalid motion entry gives
        // hasMotionProfile false, and the check fails.
        var recordingInfoList = (await recordingInfoService.GetRecordingInfoListAsync(camera.Id)).OfType<ValidRecordingInfo>().ToImmutableArray();
        var hasContinuousProfile = recordingInfoList.Any(info => info.RecordingMode == RecordingMode.Continuous);
        var hasMotionProfile = recordingInfoList.Any(info => info.RecordingMode == RecordingMode.Motion);

        // Both modes are required, so having either one alone still fails.
        if (!hasContinuousProfile || !hasMotionProfile)
        {
            Log.Warn($"Validation failed, continuous: '{hasContinuousProfile}', motion '{hasMotionProfile}'. {camera}.");
            return new ValidationResult(Priority.RecordingConfiguration, new ConfigurationError(camera));
        }

        // Recording groups are checked only when at least one valid entry has a RecordingGroupId.
        // If none has one, the camera passes without any device lookup.
        if (recordingInfoList.FirstOrDefault(info => info.RecordingGroupId.HasValue) is null)
        {
            return CreateValidResult();
        }

        // CancellationToken.None means this lookup cannot be cancelled from here.
        var device = await recordedVideoProviderService.GetDeviceAsync(camera.SerialNumber, CancellationToken.None);
        var recordingGroups = await recordingGroupCache.GetAsync(device, camera).ConfigureAwait(false);
        var isValidRecordingGroups = await recordingGroupService.HasValidRecordingGroupsAsync(camera, recordingGroups).ConfigureAwait(false);

        if (isValidRecordingGroups)
        {
            return CreateValidResult();
        }

        Log.Warn($"Validation failed, recording groups are missing or not valid. {camera}.");
        return new ValidationResult(Priority.RecordingConfiguration, new ConfigurationError(camera));
    }

    /// <summary>
    /// A result with no error attached means the check passed.
    /// </summary>
    private static ValidationResult CreateValidResult()
    {
        return new ValidationResult(Priority.RecordingConfiguration);
    }
}
