/*
 * Tries to get a device's IPv6 info from a cache, keyed by serial number.
 */
using System.Threading.Tasks;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrIpv6Cache
    {
        Task<Ipv6Info> TryGetAsync(SerialNumber serialNumber);
    }
}
