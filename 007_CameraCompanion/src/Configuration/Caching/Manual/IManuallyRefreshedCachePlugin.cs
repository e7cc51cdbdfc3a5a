using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Caching.Manual
{
    /// <summary>
    /// A cache plugin that a forced refresh reloads even when it holds values; implemented by
    /// ManuallyRefreshedDeviceCachePluginBase.
    /// </summary>
    public interface IManuallyRefreshedCachePlugin : ICachePlugin
    {
        Task ForceRefreshAsync(Camera camera, CancellationToken ct);

        Task ForceRefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct);
    }
}
