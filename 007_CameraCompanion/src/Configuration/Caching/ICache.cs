/*
 * Generic per-key cache contract with no getter. Each member changes the stored state for one key,
 * except Clear, which covers every key.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.CollectionChanges;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Common;

namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// Cache of values per key; implemented by CacheBase.
    /// </summary>
    public interface ICache<TKey>
    {
        void RemoveCachedValue(TKey key);

        void SetLastCachedValueOrDefault(TKey key);

        /// <summary>
        /// Initialize, invalidate, remove and set-last-or-default are separate calls. Each takes
        /// only the key, so any value comes from the implementation.
        /// </summary>
        void InitializeCachedValue(TKey key);

        void InvalidateCachedValue(TKey key);

        void Clear();
    }
}
