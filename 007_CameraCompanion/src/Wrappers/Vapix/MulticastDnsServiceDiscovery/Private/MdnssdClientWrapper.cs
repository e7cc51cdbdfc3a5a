/*
 * Reads and writes a device's multicast DNS service discovery configuration by converting the
 * Device to its Vapix form and forwarding to the discovery client. The read returns the same
 * MdnssdConfiguration type that the write accepts, so a caller can fetch it, change it and send it
 * back.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using Telvonex.Vapix.MulticastDnsServiceDiscovery;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.MulticastDnsServiceDiscovery.Private
{
  internal class MdnssdClientWrapper : IMdnssdClientWrapper
  {
    private readonly IMulticastDnsServiceDiscoveryClient multicastDnsServiceDiscoveryClient;
    private readonly IToVapixDeviceConverter toVapixDeviceConverter;

    public MdnssdClientWrapper(IMulticastDnsServiceDiscoveryClient multicastDnsServiceDiscoveryClient,
      IToVapixDeviceConverter toVapixDeviceConverter)
    {
      this.multicastDnsServiceDiscoveryClient = multicastDnsServiceDiscoveryClient;
      this.toVapixDeviceConverter = toVapixDeviceConverter;
    }

    public async Task<MdnssdConfiguration> GetMdnssdInfoAsync(Device device, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      return await this.multicastDnsServiceDiscoveryClient.GetMdnssdInfoAsync(vapixDevice, ct);
    }

    public async Task SetMdnssdConfigurationAsync(Device device, MdnssdConfiguration configuration, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      // Both arguments are checked before conversion, so a null configuration fails before any
      // call reaches the device.
      Parameter.RequiresNotNull(configuration);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      await this.multicastDnsServiceDiscoveryClient.SetMdnssdConfigurationAsync(vapixDevice, configuration, ct);
    }
  }
}
