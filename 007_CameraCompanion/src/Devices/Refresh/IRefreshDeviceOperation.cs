using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Devices.Refresh
{
    /// <summary>
    /// Refreshes the cached data of a whole device, keyed by its serial number.
    /// </summary>
    internal interface IRefreshDeviceOperation
    {
        Task RunAsync(Device device, CancellationToken ct);
    }
}
