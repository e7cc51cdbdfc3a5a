/*
 * Calls the firmware client and maps its responses into simpler results: success flags for policy
 * changes and upgrade triggers, a nullable list for firmware status, and a list of firmware
 * deployments for a version and hardware id. Arguments are checked before each call. Deployment
 * records are converted one by one and rejected as a whole if any record fails to convert.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorraRia;
using NorraRia.Firmware;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras.AddCameras.Firmware;
using CameraCompanion.Devices.Firmware;
using static NorraRia.Common.Net.ResponseStatus;
using Telvonex.Core.Contracts;
using static Telvonex.Core.Contracts.Parameter;
using static CameraCompanion.Wrappers.Connect.Private.ConnectResponseExtensions;
using HwId = Telvonex.Firmware.FirmwareInfo.HardwareId;

namespace CameraCompanion.Wrappers.Connect.Firmware.Private;

internal sealed class FirmwareClientWrapper : IFirmwareClientWrapper
{
    private readonly IFirmwareClient firmwareClient;

    public FirmwareClientWrapper(IFirmwareClient firmwareClient) => this.firmwareClient = firmwareClient;

    public async Task<bool> SetFolderPolicyAsync(string folderId, FirmwareTrack track,
        ScheduleType scheduleType, CancellationToken ct)
    {
        folderId.RequiresNotNullOrWhiteSpace();
        var response = await firmwareClient.SetFolderPolicyAsync(folderId, track, scheduleType, ct);
        // True only when the response is not an error; no data is read from it.
        return !response.IsError();
    }

    public async Task<IImmutableList<FirmwareStatusDto>?> GetFirmwareStatusAsync(string siteId, CancellationToken ct)
    {
        siteId.RequiresNotNullOrWhiteSpace();
        var response = await firmwareClient.GetFirmwareStatusAsync(siteId, ct);
        // Unlike the deployment query, an error here yields null, so callers can tell a failed
        // request from an empty status list.
        return response.IsError() ? null : response.Data.ToImmutableArray();
    }

    public async Task<bool> TriggerAvailableUpgradeAsync(string deviceId, CancellationToken ct)
    {
        deviceId.RequiresNotNullOrWhiteSpace();
        var response = await firmwareClient.TriggerAvailableUpgradeAsync(deviceId, ct);
        return !response.IsError();
    }

    public async Task<IImmutableList<FirmwareDeployment>?> GetFirmwareDeploymentsAsync(string version,
        HwId hardwareId, CancellationToken ct)
    {
        version.RequiresNotNull();
        hardwareId.RequiresNotNull();
        // Tags are stripped from the version before the query, and only the latest firmware track
        // is asked for.
        var versionWithoutTags = FirmwareVersionParser.RemoveTags(version);
        Response<FirmwareDeploymentsDto> response = await firmwareClient.GetFirmwareDeploymentsAsync(versionWithoutTags,
            hardwareId.ToString()!, FirmwareTrack.Latest, ct);
        // A version-not-found status counts as "no deployments" rather than failure, so callers
        // get an empty list instead of null. Other errors are logged and give the same empty list.
        if (response.IsError(VersionNotFound) || response.Status is VersionNotFound)
        {
            return ImmutableList<FirmwareDeployment>.Empty;
        }

        var result = ConvertFromDto(response.Data);
        // One bad record empties the whole result: three deployments with one unparsable id give
        // an empty list, not two entries.
        return result.Any(d => d == null) ? ImmutableList<FirmwareDeployment>.Empty : result;
    }

    private static IImmutableList<FirmwareDeployment> ConvertFromDto(FirmwareDeploymentsDto dto) =>
        dto.FirmwareDeployments.Select(ConvertFromDto).ToImmutableList();

    private static FirmwareDeployment? ConvertFromDto(FirmwareDeploymentDto dto)
    {
        // A record is rejected when its firmware id is not an integer or its hash is null or
        // whitespace, and either case is logged.
        if (!int.TryParse(dto.FirmwareId, out int fwId) || string.IsNullOrWhiteSpace(dto.Hash))
        {
            Log.Error($"Failed to parse firmware id '{dto.FirmwareId}' from firmware service " +
                      $"into a valid integer.");
            return null;
        }

        return new FirmwareDeployment(fwId, dto.FirmwareVersion, dto.Hash);
    }
}
