/*
 * Adapts Device to the Vapix NVR IPv6 client and translates the client's status into the
 * application's Ipv6Status. Reading IPv6 info also keeps the injected IPv6 address cache in step:
 * an Unknown status removes the cached entry for the device's address.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.SetupWizard.Discovery;
using Telvonex.Vapix;
using Telvonex.Vapix.Nvr.Ipv6;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress.Private.Wrappers
{
    internal class NvrIpv6ClientWrapper : INvrIpv6ClientWrapper
    {
        private readonly IIpv6Client ipv6Client;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;
        private readonly INvrIpv6AddressCache nvrIpv6AddressCache;

        public NvrIpv6ClientWrapper(
            IIpv6Client ipv6Client,
            IToVapixDeviceConverter toVapixDeviceConverter,
            INvrIpv6AddressCache nvrIpv6AddressCache)
        {
            this.ipv6Client = ipv6Client;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
            this.nvrIpv6AddressCache = nvrIpv6AddressCache;
        }

        public async Task<Ipv6Info> GetIpv6InfoAsync(
            Device device,
            CancellationToken ct,
            TimeSpan? callTimeout = default(TimeSpan?))
        {
            Parameter.RequiresNotNull(device);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            var response = await ipv6Client.GetIpv6InfoAsync(vapixDevice, ct, callTimeout);

            // The cache is keyed by the converted device's address. Other statuses leave any entry
            // in place, and the response address is returned even when the status is Unknown.
            if (response.Ipv6Status == NvrIpv6Status.Unknown)
            {
                nvrIpv6AddressCache.RemoveCachedValue(vapixDevice.Address);
            }
            
            return new Ipv6Info(ToIpv6Status(response.Ipv6Status), response.Ipv6Address);
        }

        public async Task<bool> EnableIpv6Async(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            // Passes the client's boolean result through unchanged.
            return await ipv6Client.EnableIpv6Async(vapixDevice, ct);
        }

        /// <summary>
        /// Maps Disabled to SupportedAndDisabled and Enabled to SupportedAndEnabled. Any value
        /// outside the four named cases throws ArgumentOutOfRangeException, which fails the whole
        /// GetIpv6InfoAsync call after the cache step has already run.
        /// </summary>
        private static Ipv6Status ToIpv6Status(NvrIpv6Status status)
        {
            switch (status)
            {
                case NvrIpv6Status.Unknown: return Ipv6Status.Unknown;
                case NvrIpv6Status.Disabled: return Ipv6Status.SupportedAndDisabled;
                case NvrIpv6Status.Enabled: return Ipv6Status.SupportedAndEnabled;
                case NvrIpv6Status.NotSupported: return Ipv6Status.NotSupported;
                default: throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }
    }
}
