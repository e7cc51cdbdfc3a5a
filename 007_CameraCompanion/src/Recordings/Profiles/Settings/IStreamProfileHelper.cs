/*
 * Fetches a camera's high and low stream profiles asynchronously, each cancellable through its
 * token.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    interface IStreamProfileHelper
    {
        Task<StreamProfile> GetHighStreamProfileAsync(Camera camera, CancellationToken ct);
        Task<StreamProfile> GetLowStreamProfileAsync(Camera camera, CancellationToken ct);
    }
}
