/*
 * Runs cloud storage operations for a camera: counting recordings, finding the earliest one,
 * reading the status, and activating or deactivating storage. Every public method first looks up
 * the serial of the device that stores the camera's video. It then looks up the name of that
 * device's first motion action rule. It stops early with a failed response, false or Unknown when
 * no rule name is found. The status read also checks that this rule is among those the service
 * reports as applied, then maps the service's status text onto the CloudStorageStatus enum.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.VideoSourceProvider;
using CameraCompanion.Recordings.ActionRules;
using Common;
using CameraCompanion.Common.Service;
using CameraCompanion.Wrappers.Connect.CloudStorage;

namespace CameraCompanion.NorraRia.CloudStorage.Private;

internal class CloudStorageService : ICloudStorageService
{
    private readonly IRecordActionRuleCacheService recordActionRuleCacheService;
    private readonly ICloudStorageClientWrapper cloudStorageClientWrapper;
    private readonly IVideoSourceProviderService videoSourceProviderService;

    public CloudStorageService(
        ICloudStorageClientWrapper cloudStorageClientWrapper,
        IRecordActionRuleCacheService recordActionRuleCacheService,
        IVideoSourceProviderService videoSourceProviderService)
    {
        this.cloudStorageClientWrapper = cloudStorageClientWrapper;
        this.recordActionRuleCacheService = recordActionRuleCacheService;
        this.videoSourceProviderService = videoSourceProviderService;
    }

    public async Task<ServiceResponse<int>> GetNumberOfRecordingsAsync(Camera camera, CancellationToken ct)
    {
        // All cloud storage calls below use the serial returned here, not camera.SerialNumber, and
        // the rule lookup matches on the same value.
        string storedOnDeviceSerial = await videoSourceProviderService.GetAsync(camera.SerialNumber, ct);
        var (success, actionRuleName) = await TryGetActionRuleNameAsync(camera, storedOnDeviceSerial);
        if (!success)
        {
            return ServiceResponse<int>.FailedResponse;
        }

        var response = await cloudStorageClientWrapper.GetNumberOfRecordingsAsync(storedOnDeviceSerial, actionRuleName, ct);
        // A failure from the wrapper and a missing rule both become the same FailedResponse, so
        // callers cannot tell the two apart.
        if (response.TryGetResult(out var result))
        {
            return new ServiceResponse<int>(result);
        }
        return ServiceResponse<int>.FailedResponse;
    }

    public async Task<ServiceResponse<DateTime?>> TryGetEarliestRecordingAsync(Camera camera, CancellationToken ct)
    {
        string storedOnDeviceSerial = await videoSourceProviderService.GetAsync(camera.SerialNumber, ct);
        var (success, actionRuleName) = await TryGetActionRuleNameAsync(camera, storedOnDeviceSerial);
        if (!success)
        {
            return ServiceResponse<DateTime?>.FailedResponse;
        }

        var response = await cloudStorageClientWrapper.TryGetEarliestRecordingAsync(storedOnDeviceSerial, actionRuleName, ct);
        if (response.TryGetResult(out var result))
        {
            return new ServiceResponse<DateTime?>(result);
        }
        return ServiceResponse<DateTime?>.FailedResponse;
    }

    public async Task<CloudStorageStatus> GetCloudStorageStatusAsync(Camera camera, CancellationToken ct)
    {
        string storedOnDeviceSerial = await videoSourceProviderService.GetAsync(camera.SerialNumber, ct);
        var (success, actionRuleName) = await TryGetActionRuleNameAsync(camera, storedOnDeviceSerial);

        if (!success)
        {
            Log.Warn($"Error when getting cloud storage status for {camera}.");
            return CloudStorageStatus.Unknown;
        }

        // The status call takes only the serial; whether the motion rule is applied is checked
        // locally against the returned rule list.
        var response = await cloudStorageClientWrapper.GetStatusAsync(storedOnDeviceSerial, ct);

        // If the status call fails, this stays "Unknown", which ParseStatus sends to its default
        // branch and so returns CloudStorageStatus.Unknown.
        var serviceStatus = "Unknown";
        if(response.TryGetResult(out var result))
        {
            var (status, actionRules) = result;
            // Example: rule name "Motion1" with applied rules ["Other"] returns Missing even when
            // the service reports "Running".
            var isActionRulesApplied = actionRules.Contains(actionRuleName);
            if (!isActionRulesApplied)
            {
                return CloudStorageStatus.Missing;
            }
            serviceStatus = status;
        }

        return ParseStatus(serviceStatus);
    }

    public async Task<bool> ActivateCloudStorageAsync(Camera camera, CancellationToken ct)
    {
        string storedOnDeviceSerial = await videoSourceProviderService.GetAsync(camera.SerialNumber, ct);
        var (success, actionRuleName) = await TryGetActionRuleNameAsync(camera, storedOnDeviceSerial);
        if (!success)
        {
            Log.Warn($"Error when activating cloud storage for {camera}.");
            return false;
        }

        // The wrapper's boolean is passed through unchanged; only the missing-rule case is logged
        // here.
        return await cloudStorageClientWrapper.ActivateCloudStorageAsync(storedOnDeviceSerial, actionRuleName, ct);
    }

    public async Task<bool> DeactivateCloudStorageAsync(Camera camera, CancellationToken ct)
    {
        string storedOnDeviceSerial = await videoSourceProviderService.GetAsync(camera.SerialNumber, ct);
        var (success, actionRuleName) = await TryGetActionRuleNameAsync(camera, storedOnDeviceSerial);
        if (!success)
        {
            Log.Warn($"Error when deactivating cloud storage for {camera}.");
            return false;
        }

        return await cloudStorageClientWrapper.DeactivateCloudStorageAsync(storedOnDeviceSerial, actionRuleName, ct);
    }

    /// <summary>
    /// Takes the first rule set whose serial equals the storage device's serial, then the name of
    /// that set's first action rule. Three cases give (false, null) and a warning: no matching set,
    /// a set with no rules, or a blank name. No cancellation token reaches the cache lookup.
    /// </summary>
    private async Task<(bool Success, string ActionRuleName)> TryGetActionRuleNameAsync(Camera camera, string storedOnDeviceSerial)
    {
        var motionRules = await recordActionRuleCacheService.GetMotionActionRulesAsync(camera);
        // Only the first matching set is used; later sets with the same serial are ignored.
        var matchingRules = motionRules.FirstOrDefault(d => d.SerialNumber == storedOnDeviceSerial);
        var name = matchingRules?.ActionRules.FirstOrDefault()?.Name;

        if (string.IsNullOrWhiteSpace(name))
        {
            Log.Warn($"Could not cast find any motion action rule for {camera}.");
            return (false, null);
        }
        return (true, name);
    }

    /// <summary>
    /// Matches exact, case-sensitive text. Several service states share one enum value:
    /// PreparingApp counts as Configuring, PreparingUpgrade as Installing, and RemovingActionRule
    /// as Removing. Anything unlisted, including null, becomes Unknown.
    /// </summary>
    private static CloudStorageStatus ParseStatus(string statusString)
    {
        switch (statusString)
        {
            case "Running":
                return CloudStorageStatus.Running;
            case "Provisioning":
                return CloudStorageStatus.Provisioning;
            case "Configuring":
            case "PreparingApp":
                return CloudStorageStatus.Configuring;
            case "Installing":
            case "PreparingUpgrade":
                return CloudStorageStatus.Installing;
            case "Preparing":
                return CloudStorageStatus.Preparing;
            case "TimedOut":
                return CloudStorageStatus.TimedOut;
            case "Failed":
                return CloudStorageStatus.Failed;
            case "Missing":
                return CloudStorageStatus.Missing;
            case "RemovingActionRule":
            case "Uninstalling":
                return CloudStorageStatus.Removing;
            case "Requires registration in CloudStorage Beta Program":
                return CloudStorageStatus.RequiresRegistration;
            default:
                return CloudStorageStatus.Unknown;
        }
    }
}
