/*
 * Forces a refresh of every injected recording cache for one camera at the same time. The returned
 * task completes when all refreshes finish and faults if any of them faults.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using System.Collections.Immutable;
using CameraCompanion.Devices;
using Common;
using CameraCompanion.Configuration.Caching.Manual;

namespace CameraCompanion.Configuration.Caching.ForceCacheRefresh.Private
{
    internal class RecordingCachesRefresher : IRecordingCachesRefresher
    {
        private readonly IEnumerable<IRecordingCache> manualRecordingCaches;

        public RecordingCachesRefresher(IEnumerable<IRecordingCache> manualRecordingCaches)
        {
            this.manualRecordingCaches = manualRecordingCaches;
        }

        public Task RefreshAllManualRecordingCachesAsync(Camera camera, CancellationToken ct)
        {
            // Each cache is cast to IManuallyRefreshedCachePlugin, so an element that does not
            // implement it throws when the query runs.
            return Task.WhenAll(manualRecordingCaches.Select(cache => ((IManuallyRefreshedCachePlugin)cache).ForceRefreshAsync(camera, ct)));
        }
    }
}
