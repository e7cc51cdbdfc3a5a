/*
 * Gives the app access to a device's network settings: one read returning a NetworkInfoDto and two
 * writes for the resolver and IPv6 address configuration. Every method checks its arguments for
 * null, converts the Device through the injected converter and awaits the network settings client
 * with the same cancellation token.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using Telvonex.Vapix.NetworkSettings;
using Telvonex.Vapix.NetworkSettings.Parameters;
using Telvonex.Vapix.NetworkSettings.Responses;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.NetworkSettings.Private
{
  internal class NetworkSettingsClientWrapper : INetworkSettingsClientWrapper
  {
    private readonly INetworkSettingsClient networkSettingsClient;
    private readonly IToVapixDeviceConverter toVapixDeviceConverter;

    public NetworkSettingsClientWrapper(INetworkSettingsClient networkSettingsClient, IToVapixDeviceConverter toVapixDeviceConverter)
    {
      this.networkSettingsClient = networkSettingsClient;
      this.toVapixDeviceConverter = toVapixDeviceConverter;
    }

    public async Task<NetworkInfoDto> GetNetworkInfoAsync(Device device, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      return await this.networkSettingsClient.GetNetworkInfoAsync(vapixDevice, ct);
    }

    public async Task SetResolverConfigurationAsync(Device device, SetResolverConfigurationParameters parameters, 
      System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      // Only null is rejected here; the parameter contents are forwarded without inspection.
      Parameter.RequiresNotNull(parameters);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      await this.networkSettingsClient.SetResolverConfigurationAsync(vapixDevice, parameters, ct);
    }

    public async Task SetIPv6ConfigurationAsync(Device device, SetIPv6AddressConfigurationParameters parameters,
      System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNull(parameters);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      // The wrapper method SetIPv6ConfigurationAsync maps to the client's
      // SetIPv6AddressConfigurationAsync, so a search for one name will not find the other.
      await this.networkSettingsClient.SetIPv6AddressConfigurationAsync(vapixDevice, parameters, ct);
    }
  }
}
