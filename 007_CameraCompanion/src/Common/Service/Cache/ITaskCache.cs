using System.Threading.Tasks;
using System;

namespace CameraCompanion.Common.Service.Cache
{
    /// <summary>
    /// A cash that can be used to keep track of running tasks.
    /// </summary>
    /// <typeparam name="TKey">Key identifier type.</typeparam>
    /// <typeparam name="TValue">Return type of tasks.</typeparam>
    public interface ITaskCache<in TKey, TValue>
    {
        /// <summary>
        /// Runs the task provider and removed it from the cash when task has completed.
        /// If the task has already been cashed it will return the currently running task.
        /// If forceNewTask is true the value will not be cashed but will be returned.
        /// </summary>
        /// <param name="key">Key identifier for cashed task.</param>
        /// <param name="taskProvider">Task provider.</param>
        /// <param name="forceNewTask">True to override task in cash and run a new one.</param>
        /// <returns>Task of cashed type.</returns>
        Task<TValue> RunAsync(TKey key, Func<Task<TValue>> taskProvider, bool forceNewTask = false);

        /// <summary>
        /// Runs the task provider and removed it from the cash when task has completed.
        /// If the task has already been cashed it will return the currently running task.
        /// If forceNewTask is true the value will not be cashed but will be returned.
        /// </summary>
        /// <typeparam name="TParameter">Parameter type.</typeparam>
        /// <param name="key">Key identifier for cashed task.</param>
        /// <param name="taskProvider">Task provider.</param>
        /// <param name="forceNewTask">True to override task in cash and run a new one.</param>
        /// <returns>Task of cashed type.</returns>
        Task<TValue> RunAsync<TParameter>(
            TKey key, TParameter parameter, Func<TParameter, Task<TValue>> taskProvider, bool forceNewTask = false)
            where TParameter : class;
    }
}
