/*
 * Reads and writes a device's DNS name servers, each as a cancellable asynchronous call on a given
 * device.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.NetworkSettings.Dns
{
    public interface INvrDnsService
    {
        Task<NameServers> GetDnsNameServersAsync(Device device, CancellationToken ct);

        Task SetDnsConfigurationAsync(Device device, NameServers nameServers, CancellationToken ct);
    }
}
