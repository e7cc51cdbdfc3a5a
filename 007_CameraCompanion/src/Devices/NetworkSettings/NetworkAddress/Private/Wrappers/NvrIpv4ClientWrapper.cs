/*
 * Adapts Device to the Vapix NVR IPv4 client by converting it and forwarding the request.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using CameraCompanion.Cameras;
using Telvonex.Vapix;
using Telvonex.Vapix.Nvr.Ipv4;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress.Private.Wrappers
{
    internal class NvrIpv4ClientWrapper : INvrIpv4ClientWrapper
    {
        private readonly IIpv4Client ipv4Client;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public NvrIpv4ClientWrapper(IIpv4Client ipv4Client, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.ipv4Client = ipv4Client;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <summary>
        /// The optional timeout defaults to null and is forwarded as given with the cancellation
        /// token. The client's configuration is returned unchanged.
        /// </summary>
        public async Task<Ipv4Configuration> GetIpv4ConfigurationAsync(
            Device device,
            CancellationToken ct,
            TimeSpan? timeout = default(TimeSpan?))
        {
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return await ipv4Client.GetIpv4ConfigurationAsync(vapixDevice, ct, timeout);
        }
    }
}
