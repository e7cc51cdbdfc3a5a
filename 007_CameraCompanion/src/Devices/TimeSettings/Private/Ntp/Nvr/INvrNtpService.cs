/*
 * Sets an NVR's NTP server address and reads back its NTP configuration.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp.Nvr
{
    interface INvrNtpService
    {
        Task<bool> SetNtpServerAsync(Device device, string ntpAddress, CancellationToken ct);
        Task<DeviceNtpConfig> GetNtpConfigurationAsync(Device device, CancellationToken ct);
    }
}
