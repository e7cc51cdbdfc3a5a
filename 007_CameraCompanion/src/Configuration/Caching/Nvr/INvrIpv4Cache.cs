/*
 * Tries to get a device's IPv4 info from a cache, keyed by serial number.
 */
using System.Threading.Tasks;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrIpv4Cache
    {
        Task<Ipv4Info> TryGetAsync(SerialNumber serialNumber);
    }
}
