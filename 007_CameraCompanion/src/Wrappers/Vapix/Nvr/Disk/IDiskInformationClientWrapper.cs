/*
 * Declares one asynchronous call that returns DiskInformation for a device. The interface is
 * internal to its assembly.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Nvr.Disk;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Disk
{
    interface IDiskInformationClientWrapper
    {
        Task<DiskInformation> GetDiskInformationAsync(Device device, CancellationToken ct);
    }
}
