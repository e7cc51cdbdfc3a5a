using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// A cache that the camera cache service initializes, refreshes by priority and clears per
    /// camera.
    /// </summary>
    public interface ICachePlugin
    {
        RefreshPriority RefreshPriority { get; }

        Task RefreshAsync(Camera camera, CancellationToken ct);

        Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct);

        void Initialize(IEnumerable<Camera> cameras);

        Task RemoveAsync(Camera camera);
    }
}
