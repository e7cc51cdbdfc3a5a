/*
 * Returns, asynchronously, the PTZ capabilities for a camera identified by CameraId.
 */
using CameraCompanion.Cameras;
using Telvonex.Vapix.Ptz;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Ptz
{
    public interface IPtzCapabilitiesCache
    {
        Task<PtzCapabilities> GetPtzCapabilitiesAsync(CameraId cameraId);
    }
}
