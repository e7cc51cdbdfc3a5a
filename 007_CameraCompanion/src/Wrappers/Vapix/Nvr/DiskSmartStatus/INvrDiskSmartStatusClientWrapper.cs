/*
 * Declares one asynchronous read of a device's disk SMART status.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Wrappers.Vapix.Nvr.DiskSmartStatus
{
    public interface INvrDiskSmartStatusClientWrapper
    {
        /// <summary>
        /// The return type is fully qualified because, inside this namespace, the bare name
        /// DiskSmartStatus resolves to the namespace itself.
        /// </summary>
        Task<Telvonex.Vapix.Nvr.Disk.DiskSmartStatus> GetDiskSmartStatusAsync(Device device, CancellationToken ct);
    }
}
