/*
 * Caches one task per key, keeping parameterless and parameterized providers in separate
 * dictionaries with separate locks, so one key used in both never collides. Each RunAsync first
 * purges tasks that are faulted or completed past the time to live. It then replaces the entry
 * when forceNewTask is set, else returns the cached task, else calls the provider and stores its
 * task with the current UTC time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.Common.Service.Cache.Private
{
    internal class TaskCache<TKey, TValue> : ITaskCache<TKey, TValue>
    {
        private readonly ITimeSource timeSource;
        private readonly TimeSpan taskTimeToLive;
        private readonly IDictionary<TKey, CachedValue> cachedTasks = new Dictionary<TKey, CachedValue>();
        private readonly object cachedTasksLock = new object();

        private readonly IDictionary<TKey, CachedValue> cachedParamTasks = new Dictionary<TKey, CachedValue>();
        private readonly object cachedParamTasksLock = new object();

        public TaskCache(ITimeSource timeSource)
        {
            this.timeSource = timeSource;
            // With a zero time to live, any non-negative elapsed time counts as expired, so a task
            // is shared only while it is still running.
            taskTimeToLive = TimeSpan.Zero;
        }

        public TaskCache(ITimeSource timeSource, TimeSpan taskTimeToLive)
        {
            this.timeSource = timeSource;
            this.taskTimeToLive = taskTimeToLive;
        }

        public Task<TValue> RunAsync(TKey key, Func<Task<TValue>> taskProvider, bool forceNewTask = false)
        {
            Parameter.Requires(key != null);
            Parameter.RequiresNotNull(taskProvider);

            lock (cachedTasksLock)
            {
                ClearExpiredTasks(cachedTasks);

                if (forceNewTask)
                {
                    Log.Trace($"TaskCache: Remove value and return new task for key {key}.");
                    cachedTasks.Remove(key);
                    // The provider is called inside the lock, so other callers of this overload
                    // wait until it returns; the replaced task keeps running but is no longer
                    // handed out.
                    return (cachedTasks[key] = new CachedValue(taskProvider(), timeSource.GetUtcTime())).Task;
                }

                if (cachedTasks.TryGetValue(key, out var existingTask))
                {
                    Log.Trace($"TaskCache: Returned task for key {key} that was already in the cache.");
                    return existingTask.Task;
                }

                Log.Trace($"TaskCache: Created new task for key {key}.");
                return (cachedTasks[key] = new CachedValue(taskProvider(), timeSource.GetUtcTime())).Task;
            }
        }

        public Task<TValue> RunAsync<TParam>(TKey key, TParam param, Func<TParam, Task<TValue>> taskProvider, bool forceNewTask = false) where TParam : class
        {
            Parameter.Requires(key != null);
            Parameter.RequiresNotNull(param);
            Parameter.RequiresNotNull(taskProvider);

            lock (cachedParamTasksLock)
            {
                ClearExpiredTasks(cachedParamTasks);

                if (forceNewTask)
                {
                    Log.Trace($"TaskCache: Remove value and return new task for key {key}.");
                    cachedParamTasks.Remove(key);
                    return (cachedParamTasks[key] = new CachedValue(taskProvider(param), timeSource.GetUtcTime())).Task;
                }

                if (cachedParamTasks.TryGetValue(key, out var existingTask))
                {
                    Log.Trace($"TaskCache: Returned task for key {key} that was already in the cache.");
                    return existingTask.Task;
                }

                Log.Trace($"TaskCache: Created new task for key {key}.");
                return (cachedParamTasks[key] = new CachedValue(taskProvider(param), timeSource.GetUtcTime())).Task;
            }
        }

        private void ClearExpiredTasks(IDictionary<TKey, CachedValue> cache)
        {
            cache.Where(kvp =>
            {
                var cachedValue = kvp.Value;
                // Expiry is measured from when the task was stored, not from when it completed;
                // e.g. with a 5-minute time to live, a task that took 4 minutes is served for only
                // one more minute.
                var isExpired = timeSource.GetUtcTime() - cachedValue.Created >= taskTimeToLive;

                if (cachedValue.Task.IsCompleted && isExpired)
                    Log.Trace($"TaskCache: Task {kvp.Key} is completed and expired, clearing task.");
                else if (cachedValue.Task.IsFaulted)
                    Log.Trace($"TaskCache: Task {kvp.Key} is faulted, clearing task.");

                // A faulted task is removed regardless of age, while a cancelled task counts as
                // completed and stays until it expires.
                return (cachedValue.Task.IsCompleted && isExpired) || cachedValue.Task.IsFaulted;
            }).ToList().ForEach(kvp => cache.Remove(kvp));
        }

        /// <summary>
        /// Pairs a task with the time it was stored, which ClearExpiredTasks compares against the
        /// time to live.
        /// </summary>
        private class CachedValue
        {
            public CachedValue(Task<TValue> task, DateTime created)
            {
                Parameter.RequiresNotNull(task);

                Task = task;
                Created = created;
            }

            public Task<TValue> Task { get; }
            public DateTime Created { get; }
        }
    }
}
