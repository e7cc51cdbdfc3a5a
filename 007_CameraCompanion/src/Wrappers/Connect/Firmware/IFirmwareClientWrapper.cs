/*
 * Wraps firmware calls: setting a folder's policy from a FirmwareTrack and ScheduleType, reading
 * the firmware status for a site, triggering an upgrade on one device, and listing deployments for
 * a version and hardware id. FirmwareInfo is aliased, so its nested HardwareId type can be named
 * directly.
 */
namespace CameraCompanion.Wrappers.Connect.Firmware
{
    using global::NorraRia.Firmware;
    using Telvonex.Firmware;
    using FirmwareInfo = Telvonex.Firmware.FirmwareInfo;
    using CameraCompanion.Devices.Firmware;
    using System.Collections.Immutable;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IFirmwareClientWrapper
    {
        Task<bool> SetFolderPolicyAsync(string folderId, FirmwareTrack track, ScheduleType scheduleType, CancellationToken ct);
        Task<IImmutableList<FirmwareStatusDto>> GetFirmwareStatusAsync(string siteId, CancellationToken ct);
        Task<bool> TriggerAvailableUpgradeAsync(string deviceId, CancellationToken ct);
        Task<IImmutableList<FirmwareDeployment>> GetFirmwareDeploymentsAsync(string version, FirmwareInfo.HardwareId hardwareId, CancellationToken ct);
    }
}
