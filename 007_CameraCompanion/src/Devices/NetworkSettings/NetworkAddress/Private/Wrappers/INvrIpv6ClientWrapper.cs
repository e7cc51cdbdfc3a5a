/*
 * Wraps two calls: one reads a device's IPv6 info with an optional, null-defaulted call timeout,
 * and the other enables IPv6 and returns a boolean.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress.Private.Wrappers
{
    internal interface INvrIpv6ClientWrapper
    {
        Task<Ipv6Info> GetIpv6InfoAsync(Device device, CancellationToken ct, TimeSpan? callTimeout = null);

        Task<bool> EnableIpv6Async(Device device, CancellationToken ct);
    }
}
