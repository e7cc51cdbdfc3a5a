/*
 * Restarts a given device; the returned task is cancellable.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Restart
{
    internal interface IDeviceRestarter
    {
        Task RestartAsync(Device device, CancellationToken ct);
    }
}
