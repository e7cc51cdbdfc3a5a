/*
 * Removes a camera using RemoveCameraOptions and a cancellation token; the returned bool reports
 * the overall outcome.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal interface IRemoveCameraService
    {
        Task<bool> RemoveCameraAsync(Camera camera, RemoveCameraOptions removeCameraOptions, CancellationToken ct);
    }
}
