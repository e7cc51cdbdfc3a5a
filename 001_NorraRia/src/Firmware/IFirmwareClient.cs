/*
 * Firmware operations: setting a folder's track and schedule policy, reading a list of firmware
 * statuses for a folder, triggering an available upgrade on one device, and listing deployments
 * for a version, hardware id and track.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Firmware
{
    public interface IFirmwareClient
    {
        Task<Response> SetFolderPolicyAsync(string folderId, FirmwareTrack track, ScheduleType scheduleType, 
            CancellationToken ct);

        Task<Response<IReadOnlyList<FirmwareStatusDto>>> GetFirmwareStatusAsync(string folderId, CancellationToken ct);

        Task<Response> TriggerAvailableUpgradeAsync(string deviceId, CancellationToken ct);

        Task<Response<FirmwareDeploymentsDto>> GetFirmwareDeploymentsAsync(string firmwareVersion, string hardwareId,
            FirmwareTrack track, CancellationToken ct);
    }
}
