using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Media.StreamProfiles
{
    internal interface IStreamProfilesCache
    {
        RefreshPriority RefreshPriority { get; }

        Task<IImmutableList<StreamProfile>> GetStreamProfilesAsync(CameraId cameraId);

        Task RefreshAsync(Camera camera, CancellationToken ct);

        Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct);

        void Initialize(IEnumerable<Camera> cameras);

        Task RemoveAsync(Camera camera);
    }
}
