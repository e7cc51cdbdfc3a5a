/*
 * Caches per device serial number whether echo cancellation is enabled, using
 * EchoCancellationStatusParser and a task cache handed to the base class. When the base class
 * falls back to the default value, the result is false.
 */
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using Telvonex.Core.DependencyInjection;
using Common;
using System.Threading.Tasks;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    [SingleInstance]
    internal class IsEchoCancellationSupportedCache : DeviceParameterCacheBase<bool>, IIsEchoCancellationSupportedCache
    {
        public IsEchoCancellationSupportedCache(EchoCancellationStatusParser parser, ITaskCache<SerialNumber, bool> taskCache) : 
            base(parser, taskCache)
        {
        }
        public Task<bool> IsEchoCancellationSupportedAndEnabledAsync(SerialNumber serialNumber)
        => GetCachedValueAsync(serialNumber);

        protected override bool GetDefaultValue(SerialNumber serialNumber)
            => false;
    }
}
