/*
 * Retrieves a device's S.M.A.R.T. disk status through the disk status client. Each request is
 * logged at info level before the Device is converted and the call is forwarded.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Nvr.Disk;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.Nvr.DiskSmartStatus.Private
{
  internal class NvrDiskSmartStatusClientWrapper : INvrDiskSmartStatusClientWrapper
  {
    private readonly IDiskSmartStatusClient diskSmartStatusClient;
    private readonly IToVapixDeviceConverter toVapixDeviceConverter;

    public NvrDiskSmartStatusClientWrapper(IDiskSmartStatusClient diskSmartStatusClient, IToVapixDeviceConverter toVapixDeviceConverter)
    {
      this.diskSmartStatusClient = diskSmartStatusClient;
      this.toVapixDeviceConverter = toVapixDeviceConverter;
    }

    /// <summary>
    /// The return type carries its full name because the enclosing namespace
    /// CameraCompanion.Wrappers.Vapix.Nvr contains a namespace named DiskSmartStatus. Without the
    /// full name, the simple name DiskSmartStatus would resolve to that namespace before the using
    /// directives are consulted.
    /// </summary>
    public async Task<Telvonex.Vapix.Nvr.Disk.DiskSmartStatus> GetDiskSmartStatusAsync(Device device, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);
      Log.Info($"Retrieving S.M.A.R.T disk status of the NVR {device}");

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      return await diskSmartStatusClient.GetDiskSmartStatusAsync(vapixDevice, ct);
    }
  }
}
