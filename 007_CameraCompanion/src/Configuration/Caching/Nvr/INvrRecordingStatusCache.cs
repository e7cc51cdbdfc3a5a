/*
 * Tries to get one camera's recording status, keyed by a device serial string and the camera id.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Cache;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrRecordingStatusCache
    {
        Task<CameraRecordingStatus> TryGetAsync(string nvrSerial, CameraId cameraId);
    }
}
