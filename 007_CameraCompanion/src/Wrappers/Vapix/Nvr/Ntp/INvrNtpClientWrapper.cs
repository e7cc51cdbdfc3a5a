/*
 * Declares a setter and a getter for a device's NTP server. Both pass the server as a plain
 * address string rather than as a structured type.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Ntp
{
    public interface INvrNtpClientWrapper
    {
        /// <summary> Sets ntp server</summary>
        Task SetNtpServerAsync(Device device, string ntpAddress, CancellationToken ct);

        /// <summary> Gets ntp server</summary>
        Task<string> GetNtpServerAsync(Device device, CancellationToken ct);
    }
}
