/*
 * Adapts Device to the Vapix NVR DNS client. Each method rejects a null device through
 * Parameter.RequiresNotNull, and writes also reject a null configuration. The device is then
 * converted to its Vapix form and the call is forwarded with the cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using Telvonex.Vapix;
using Telvonex.Vapix.Nvr.Dns;

namespace CameraCompanion.Devices.NetworkSettings.Dns.Private.Wrappers
{
    internal class NvrDnsClientWrapper : INvrDnsClientWrapper
    {
        private readonly IDnsClient dnsClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public NvrDnsClientWrapper(IDnsClient dnsClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.dnsClient = dnsClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task<DnsConfiguration> GetDnsConfigurationAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return await dnsClient.GetDnsConfigurationAsync(vapixDevice, ct);
        }

        public async Task SetDnsConfigurationAsync(Device device, SetDnsConfiguration configuration, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(configuration);

            // The configuration is passed through unchanged. Null servers in it are the form
            // NvrDnsService uses for blank entries.
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            await dnsClient.SetDnsConfigurationAsync(vapixDevice, configuration, ct);
        }
    }
}
