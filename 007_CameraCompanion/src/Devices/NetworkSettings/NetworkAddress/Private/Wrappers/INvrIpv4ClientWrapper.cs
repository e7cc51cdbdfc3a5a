/*
 * Wraps the call that fetches a device's IPv4 configuration. The timeout is optional and is null
 * when omitted.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Nvr.Ipv4;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress.Private.Wrappers
{
    internal interface INvrIpv4ClientWrapper
    {
        Task<Ipv4Configuration> GetIpv4ConfigurationAsync(Device device, CancellationToken ct, TimeSpan? timeout = null);
    }
}
