/*
 * Reads and switches PoE port state on a device. Both methods null-check the Device, log the
 * request at info level, convert the Device and forward the call to the PoE client.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Nvr.Poe;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Poe.Private
{
  internal class NvrPoeClientWrapper : INvrPoeClientWrapper
  {
    private readonly IPoeClient poeClient;
    private readonly IToVapixDeviceConverter toVapixDeviceConverter;

    public NvrPoeClientWrapper(IPoeClient poeClient, IToVapixDeviceConverter toVapixDeviceConverter)
    {
      this.poeClient = poeClient;
      this.toVapixDeviceConverter = toVapixDeviceConverter;
    }

    public async Task<System.Collections.Generic.IEnumerable<PortStatus>> GetPortStatusListAsync(Device device,
      System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Log.Info($"Retrieving status and information of ACR {device} PoE ports.");

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      // The PortStatus sequence is returned as the client gives it, with no filtering here.
      return await poeClient.GetPortStatusListAsync(vapixDevice, ct);
    }

    /// <summary>
    /// Neither port nor mode is range-checked. The bool mode is forwarded as given and appears as
    /// True or False in the log line.
    /// </summary>
    public async Task SetPortModeAsync(Device device, uint port, bool mode, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Log.Info($"Setting port mode for {device} on port {port} to {mode}");

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      await poeClient.SetPortModeAsync(vapixDevice, port, mode, ct);
    }
  }
}
