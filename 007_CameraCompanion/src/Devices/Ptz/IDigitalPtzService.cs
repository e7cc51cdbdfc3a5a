/*
 * Fetches a camera's digital PTZ capabilities asynchronously; the cancellation token lets callers
 * abandon the request.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Ptz
{
    internal interface IDigitalPtzService
    {
        Task<DigitalPtzCapabilities> GetDigitalPtzCapabilitiesAsync(Camera camera, CancellationToken ct);
    }
}
