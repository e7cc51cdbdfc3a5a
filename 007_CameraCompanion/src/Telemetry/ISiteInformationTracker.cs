/*
 * Telemetry for a site: camera count tracking, and async camera or storage error tracking with
 * TrackData.
 */
using System.Threading.Tasks;
using Common.Telemetry;
using CameraCompanion.Cameras;

namespace CameraCompanion.Telemetry
{
    public interface ISiteInformationTracker
    {
        void TrackNumberOfCameras();
        Task TrackCameraErrorInformationAsync(Camera camera, TrackData trackData);
        Task TrackStorageErrorInformationAsync(Camera camera, TrackData trackData);
    }
}
