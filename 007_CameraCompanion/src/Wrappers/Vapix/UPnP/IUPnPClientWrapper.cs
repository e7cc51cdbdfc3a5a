/*
 * Declares a get and set pair for a device's UPnP configuration. Both directions use the same
 * UPnPConfiguration type, so a value that has been read can be modified and written back.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.UPnP;

namespace CameraCompanion.Wrappers.Vapix.UPnP
{
    public interface IUPnPClientWrapper
    {
        /// <summary> Gets UPnP configuration</summary>
        Task<UPnPConfiguration> GetUPnPInfoAsync(Device device, CancellationToken ct);

        /// <summary> Sets UPnP configuration</summary>
        Task SetUPnPConfigurationAsync(Device device, UPnPConfiguration configuration, CancellationToken ct);
    }
}
