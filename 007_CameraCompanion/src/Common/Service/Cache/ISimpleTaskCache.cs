using System.Threading.Tasks;
using System;

namespace CameraCompanion.Common.Service.Cache
{
    /// <summary>
    /// A cash that can be used to keep track of running tasks.
    /// This implementation doesn't cash the return type and only has one return
    /// type.
    /// </summary>
    /// <typeparam name="TKey">Key identifier type.</typeparam>
    public interface ISimpleTaskCache<in TKey>
    {
        /// <summary>
        /// Runs the task provider and removed it from the cash when task has completed.
        /// If the task has already been cashed it will return the currently running task.
        /// </summary>
        /// <param name="key">Key identifier for cashed task.</param>
        /// <param name="taskProvider">Task provider.</param>
        /// <returns>Task of cashed type.</returns>
        Task RunAsync(TKey key, Func<Task> taskProvider);
    }
}
