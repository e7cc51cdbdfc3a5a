/*
 * Shares one running task per key: under a single lock, RunAsync drops every completed task, then
 * returns the key's unfinished task or calls the provider and stores its task.
 */
using Telvonex.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CameraCompanion.Common.Service.Cache.Private
{
    internal class OngoingTaskCache<TKey> : ISimpleTaskCache<TKey>
    {
        private readonly object statusLock = new object();
        private readonly IDictionary<TKey, Task> cachedTasks = new Dictionary<TKey, Task>();

        public Task RunAsync(TKey key, Func<Task> taskProvider)
        {
            Parameter.Requires(key != null);
            Parameter.RequiresNotNull(taskProvider);
            lock (statusLock)
            {
                ClearCompletedTasks();

                if ( cachedTasks.TryGetValue(key, out var existingTask) && !existingTask.IsCompleted )
                {
                    return existingTask;
                }

                // The provider runs while the lock is held, so other callers wait until it
                // returns; a finished task is never reused.
                return cachedTasks[key] = taskProvider();
            }
        }

        private void ClearCompletedTasks()
        {
            // ToList takes a snapshot first because removing entries while enumerating the
            // dictionary throws.
            cachedTasks.Where(p => p.Value.IsCompleted).ToList().ForEach(kvp => cachedTasks.Remove(kvp));
        }
    }
}
