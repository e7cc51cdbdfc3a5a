/*
 * Reads a camera device's NTP configuration and sets its NTP server address; setting returns a
 * bool.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp.CameraDevice
{
    interface ICameraDeviceNtpService
    {
        Task<DeviceNtpConfig> GetNtpSettingsAsync(Device device, CancellationToken ct);
        Task<bool> SetNtpServerAsync(Device device, string address, CancellationToken ct);
    }
}
