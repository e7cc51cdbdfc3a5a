/*
 * Returns, asynchronously, an immutable list of recording info entries for one camera id.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Info
{
    public interface IRecordingInfoService
    {
        Task<IImmutableList<IRecordingInfo>> GetRecordingInfoListAsync(CameraId cameraId);
    }
}
