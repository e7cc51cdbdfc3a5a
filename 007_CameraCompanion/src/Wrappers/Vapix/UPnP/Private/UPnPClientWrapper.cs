/*
 * Reads and writes a device's UPnP configuration. Each method null-checks its arguments, converts
 * the Device with the injected converter and awaits the UPnP client with the caller's cancellation
 * token.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using Telvonex.Vapix.UPnP;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.UPnP.Private
{
  internal class UPnPClientWrapper : IUPnPClientWrapper
  {
    private readonly IUPnPClient uPnPClient;
    private readonly IToVapixDeviceConverter toVapixDeviceConverter;

    public UPnPClientWrapper(IUPnPClient uPnPClient,
      IToVapixDeviceConverter toVapixDeviceConverter)
    {
      this.uPnPClient = uPnPClient;
      this.toVapixDeviceConverter = toVapixDeviceConverter;
    }

    public async Task<UPnPConfiguration> GetUPnPInfoAsync(Device device, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      // The UPnPConfiguration returned here is the same type that SetUPnPConfigurationAsync
      // accepts, so a read, change and write round trip needs no conversion.
      return await this.uPnPClient.GetUPnPInfoAsync(vapixDevice, ct);
    }

    public async Task SetUPnPConfigurationAsync(Device device, UPnPConfiguration configuration, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Parameter.RequiresNotNull(configuration);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      await this.uPnPClient.SetUPnPConfigurationAsync(vapixDevice, configuration, ct);
    }
  }
}
