/*
 * Backend for the time dialog: sets an NTP server address, returning an NtpOperationResult, and
 * reads the current NtpSettings, both asynchronously.
 */
using System.Threading.Tasks;
using CameraCompanion.Devices.TimeSettings.Private.Ntp;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog
{
    interface ITimeSettingsDialogService
    {
        Task<NtpOperationResult> SetNtpServerAsync(string ntpServerAddress, System.Threading.CancellationToken ct);
        Task<NtpSettings> GetNtpSettingsAsync(System.Threading.CancellationToken ct);
    }
}
