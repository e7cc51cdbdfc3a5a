/*
 * Keeps one value per key as a TaskCompletionSource, so a reader of a key that has been
 * initialized but not yet filled gets a pending task that completes when a value, the last stored
 * value or a default is supplied. All dictionary access is serialized by statusLock, and tasks are
 * completed outside that lock. lastCachedValues holds the most recent value passed to
 * UpdateCachedValue and is the fallback used by SetLastCachedValueOrDefault. Derived classes
 * provide GetDefaultValue and push new values through UpdateCachedValue.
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
    /// Abstract base that maps each key to a value which may still be pending; derived classes
    /// decide the default for a key.
    /// </summary>
    public abstract class CacheBase<TKey, TValue> : ICache<TKey>
    {
        /// <summary>
        /// Guards both dictionaries and the swap of whole dictionaries in Clear.
        /// </summary>
        private readonly object statusLock = new object();
        /// <summary>
        /// Per-key completion source; a missing key means uninitialized, and GetCachedValueAsync
        /// then returns the default at once.
        /// </summary>
        private IDictionary<TKey, TaskCompletionSource<TValue>> cachedValues = new Dictionary<TKey, TaskCompletionSource<TValue>>();
        /// <summary>
        /// Last value stored by UpdateCachedValue per key, used as a fallback when a later refresh
        /// produces nothing.
        /// </summary>
        private IDictionary<TKey, TValue> lastCachedValues = new Dictionary<TKey, TValue>();

        protected abstract TValue GetDefaultValue(TKey key);

        /// <summary>
        /// Removes the <paramref name="key"/> from the cache.
        /// </summary>
        public void RemoveCachedValue(TKey key)
        {
            // After removal, reads of this key return GetDefaultValue until the key is initialized
            // again.
            lock (statusLock)
            {
                cachedValues.Remove(key);
                lastCachedValues.Remove(key);
            }
        }

        public void SetDefaultValue(TKey key)
        {
            var taskCompletionSource = default(TaskCompletionSource<TValue>);
            var defaultValue = default(TValue);
            lock (statusLock)
            {
                // Replaces a missing or completed entry with a pending one, so the default below
                // reaches current waiters and becomes the value future readers see.
                InvalidateCachedValue(key);
                taskCompletionSource = cachedValues[key];
                defaultValue = GetDefaultValue(key);
            }
            // Completing outside the lock keeps synchronous continuations of waiting readers from
            // running while statusLock is held.
            taskCompletionSource.TrySetResult(defaultValue);
        }

        public void SetLastCachedValue(TKey key, TValue valueToSet)
        {
            var taskCompletionSource = default(TaskCompletionSource<TValue>);
            lock (statusLock)
            {
                InvalidateCachedValue(key);
                taskCompletionSource = cachedValues[key];
            }
            taskCompletionSource.TrySetResult(valueToSet);
        }

        public void SetLastCachedValueOrDefault(TKey key)
        {
            var lastValue = default(TValue);
            // Falls back to the default only when no value was ever stored through
            // UpdateCachedValue, or when it was removed or cleared.
            if (lastCachedValues.TryGetValue(key, out lastValue))
            {
                SetLastCachedValue(key, lastValue);
                return;
            }
            SetDefaultValue(key);
        }

        /// <summary>
        /// Initializes a cached value to be accessed later in an uninitialized state.
        /// This method will do nothing if the value is already initialized or initialization is in progress.
        /// </summary>
        public void InitializeCachedValue(TKey key)
        {
            lock (statusLock)
            {
                // An existing entry, whether pending or completed, is kept as it is, so calling
                // this twice is harmless.
                if (cachedValues.ContainsKey(key)) return; // Nothing to do.

                cachedValues[key] = new TaskCompletionSource<TValue>();
            }
        }

        /// <summary>
        /// Creates a new instance of an uninitialized value and replaces the completion status of the old one.
        /// </summary>
        public void InvalidateCachedValue(TKey key)
        {
            lock (statusLock)
            {
                var taskCompletionSource = default(TaskCompletionSource<TValue>);
                // A pending entry is kept so callers already awaiting it still receive the next
                // value; only a missing or completed entry is replaced.
                if (!cachedValues.TryGetValue(key, out taskCompletionSource) || taskCompletionSource.Task.IsCompleted)
                {
                    cachedValues[key] = new TaskCompletionSource<TValue>();
                }
            }
        }

        public void Clear()
        {
            Telvonex.Core.Logging.Log.Info($"Clearing cache: {GetType().Name}");

            lock (statusLock)
            {
                // Replacing both dictionaries drops every key, so later reads of any key fall back
                // to GetDefaultValue until it is initialized again.
                cachedValues = new Dictionary<TKey, TaskCompletionSource<TValue>>();
                lastCachedValues = new Dictionary<TKey, TValue>();
            }
        }

        protected Task<TValue> GetCachedValueAsync(TKey key)
        {
            var taskCompletionSource = default(TaskCompletionSource<TValue>);
            lock (statusLock)
            {
                if (!cachedValues.TryGetValue(key, out taskCompletionSource))
                {
                    Telvonex.Core.Logging.Log.Info($"Attempted to get value from uninitialized cache with key {key}.");
                    // The default is returned as a completed task and is not stored, so the key
                    // stays uninitialized.
                    return Task.FromResult(GetDefaultValue(key)); // Nothing to return
                }
            }

            return taskCompletionSource.Task;
        }

        protected void UpdateCachedValue(TKey key, TValue newValue)
        {
            var taskCompletionSource = default(TaskCompletionSource<TValue>);
            lock (statusLock)
            {
                // The key must already have an entry; callers such as the device plug-in
                // invalidate the key first to ensure this.
                AssertCacheContainsKey(key);
                lastCachedValues[key] = newValue;
                taskCompletionSource = cachedValues[key];
            }
            // Example: a pending entry is completed by value v1; a second update with v2 fails
            // TrySetResult because the task is already done, so the code below installs a new
            // completed task holding v2.
            if (taskCompletionSource.TrySetResult(newValue)) return;

            taskCompletionSource = new TaskCompletionSource<TValue>();
            taskCompletionSource.SetResult(newValue);
            lock (statusLock)
            {
                cachedValues[key] = taskCompletionSource;
            }
        }

        private void AssertCacheContainsKey(TKey key)
        {
            Asserter.Requires(cachedValues.ContainsKey(key));
        }
    }
}
