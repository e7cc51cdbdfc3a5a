using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Refresh
{
    /// <summary>
    /// Refreshes the cached data of a single camera.
    /// </summary>
    internal interface IRefreshCameraOperation
    {
        Task RunAsync(Camera camera, CancellationToken ct);
    }
}
