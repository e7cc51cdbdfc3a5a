// Stand-in for the maker's Telvonex.Core library (not part of this commit): continuations of a task
// that run by how it ended. Each continuation runs where the caller's code would resume after an
// await.
namespace Telvonex.Core.Threading
{
    using System;
    using System.Threading.Tasks;

    public static class TaskContinuationExtensions
    {
        /// <summary>
        /// Runs <paramref name="next"/> once the task has run to completion; a fault or a
        /// cancellation passes on to the returned task instead.
        /// </summary>
        public static async Task Then(this Task task, Action next)
        {
            await task;
            next();
        }

        public static async Task Then<T>(this Task<T> task, Action<T> next)
        {
            next(await task);
        }

        public static async Task<TResult> Then<T, TResult>(this Task<T> task, Func<T, TResult> next)
        {
            return next(await task);
        }

        /// <summary>
        /// Runs <paramref name="onCanceled"/> when the task is canceled, which the returned task then
        /// counts as done; a fault passes on.
        /// </summary>
        public static async Task Canceled(this Task task, Action onCanceled)
        {
            try
            {
                await task;
            }
            catch (OperationCanceledException) when (task.IsCanceled)
            {
                onCanceled();
            }
        }

        /// <summary>
        /// The task as one with a result (null), for code written for results only; it ends as the
        /// task does.
        /// </summary>
        public static async Task<object> TypedTaskFromTask(this Task task)
        {
            await task;
            return null;
        }

        /// <summary>
        /// Starts handling the task's fault by exception type: see <see cref="TaskCatch.Exception"/>.
        /// </summary>
        public static TaskCatch Catch(this Task task) => new TaskCatch(task);

        public static TaskCatch<T> Catch<T>(this Task<T> task) => new TaskCatch<T>(task);
    }
}
