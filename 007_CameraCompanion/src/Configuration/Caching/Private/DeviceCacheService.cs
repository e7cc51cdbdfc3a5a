/*
 * Fans device-level cache operations out to every registered device cache plugin, keyed by serial
 * number. Refresh and removal start all plugins at once and complete when all of them have
 * finished. Initialization and clearing call each plugin in turn on the calling thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Common;

namespace CameraCompanion.Configuration.Caching.Private
{
    [SingleInstance]
    internal class DeviceCacheService : IDeviceCacheService
    {
        private readonly IEnumerable<IDeviceCachePlugin> deviceCachePlugins;

        public DeviceCacheService(IEnumerable<IDeviceCachePlugin> deviceCachePlugins)
        {
            this.deviceCachePlugins = deviceCachePlugins;
        }

        public Task RefreshAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Log.Info($"Cache refresh for {serialNumber}.");
            // Awaiting the combined task throws the first plugin failure only after every plugin's
            // task has completed.
            return Task.WhenAll(this.deviceCachePlugins.Select(c => c.RefreshAsync(serialNumber, ct)));
        }

        public void Initialize(SerialNumber serialNumber)
        {
            Log.Info($"Initializing caches for {serialNumber}.");
            // Plugins run in registration order; an exception from one stops the loop before the
            // remaining plugins.
            foreach (var cache in this.deviceCachePlugins)
            {
                cache.Initialize(serialNumber);
            }
        }

        public Task RemoveAsync(SerialNumber serialNumber)
        {
            return Task.WhenAll(this.deviceCachePlugins.Select(dcp => dcp.RemoveAsync(serialNumber)));
        }

        public void Clear()
        {
            Log.Info("Clearing all device caches started");
            foreach (var cachePlugin in this.deviceCachePlugins)
            {
                cachePlugin.Clear();
            }
            Log.Info("Clearing all device caches finished");
        }
    }
}
