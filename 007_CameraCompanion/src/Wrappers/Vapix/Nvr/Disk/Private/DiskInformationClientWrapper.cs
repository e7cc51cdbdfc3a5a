/*
 * Fetches disk information for a device: the Device is null-checked and converted to its Vapix
 * form, and the client's DiskInformation result is returned unchanged. The class is sealed and
 * keeps only its two injected dependencies.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using Telvonex.Vapix.Nvr.Disk;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Disk.Private
{
  internal sealed class DiskInformationClientWrapper : IDiskInformationClientWrapper
  {
    private readonly IDiskInformationClient diskInformationClient;
    private readonly IToVapixDeviceConverter toVapixDeviceConverter;

    public DiskInformationClientWrapper(IDiskInformationClient diskInformationClient, IToVapixDeviceConverter toVapixDeviceConverter)
    {
      this.diskInformationClient = diskInformationClient;
      this.toVapixDeviceConverter = toVapixDeviceConverter;
    }

    public async Task<DiskInformation> GetDiskInformationAsync(Device device, System.Threading.CancellationToken ct)
    {
      Parameter.RequiresNotNull(device);

      var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
      // No mapping or filtering happens here, and errors from the client propagate to the caller.
      return await diskInformationClient.GetDiskInformationAsync(vapixDevice, ct);
    }
  }
}
