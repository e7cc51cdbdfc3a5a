using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress
{
    /// <summary>
    /// Used for working with Nvr Network Settings installed on the device.
    /// </summary>
    public interface INvrNetworkSettingsService
    {
        /// <summary>
        /// Recorder-side network settings, read and written through the installed recorder API.
        /// </summary>
        Task<Ipv6Info> GetIpv6InfoAsync(Device device, CancellationToken ct);

        /// <summary>
        /// The bool result reports whether IPv6 could be enabled.
        /// </summary>
        Task<bool> EnableIpv6Async(Device device, CancellationToken ct);

        Task<Ipv4Info> GetIpv4ConfigurationAsync(Device device, CancellationToken ct);
    }
}
