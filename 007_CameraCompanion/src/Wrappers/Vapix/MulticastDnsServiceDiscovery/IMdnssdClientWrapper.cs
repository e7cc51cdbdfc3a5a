/*
 * Declares a get and set pair for a device's Mdnssd configuration. Both calls use the same
 * MdnssdConfiguration type, so a value that has been read can be changed and then passed back to
 * the setter.
 */
using Telvonex.Vapix.MulticastDnsServiceDiscovery;
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Wrappers.Vapix.MulticastDnsServiceDiscovery
{
    public interface IMdnssdClientWrapper
    {
        /// <summary> Gets Mdnssd configuration</summary>
        Task<MdnssdConfiguration> GetMdnssdInfoAsync(Device device, CancellationToken ct);

        /// <summary> Sets Mdnssd configuration</summary>
        Task SetMdnssdConfigurationAsync(Device device, MdnssdConfiguration configuration, CancellationToken ct);
    }
}
