using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress
{
    /// <summary>
    /// For a device with stream access (not base access) to retrieve information on that devices network settings. 
    /// </summary>
    public interface IIpAddressDeviceClient
    {
        /// <summary>
        /// Check this before EnableIpv6StorageAsync.
        /// </summary>
        Task<bool> IsIpv6StorageSupportedAsync(Device device, CancellationToken ct);
        
        Task<Ipv6Status> GetIpv6StatusAsync(Device device, CancellationToken ct);

        /// <summary>
        /// The bool result reports whether enabling succeeded.
        /// </summary>
        Task<bool> EnableIpv6StorageAsync(Device device, CancellationToken ct);

        /// <summary>
        /// Returns the mask as text for the device's current address.
        /// </summary>
        Task<string> GetSubnetMaskForIpAddressAsync(Device device, CancellationToken ct);
        
        Task<string> GetIpv6AddressAsync(Device device, CancellationToken ct);

        Task<string> GetIpv4LinkLocalAddressAsync(Device device, CancellationToken ct);
    }
}
