using System.Threading;
using System.Threading.Tasks;

namespace System.Threading.Tasks
{
    /// <summary>
    /// This class contains extensions methods for <see cref="Task"/>.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Waits for the task to complete, unless the cancellation token fires.
        /// If the token fires, this method throws an <see cref="OperationCanceledException"/>
        /// </summary>
        /// <typeparam name="T">The task result type.</typeparam>
        /// <param name="task">The task for which to wait</param>
        /// <param name="ct">The cancellation token to observe</param>
        /// <returns>The task's result</returns>
        public static async Task<T> WithCancellationAsync<T>(this Task<T> task, CancellationToken ct)
        {
            // Passes an empty cleanup, so on cancellation the original task is simply left
            // running.
            return await WithCancellationAsync(task, _ => { }, ct);
        }

        /// <summary>
        /// Waits for the task to complete, unless the cancellation token fires.
        /// </summary>
        /// <typeparam name="T">The task result type.</typeparam>
        /// <param name="task">The task for which to wait</param>
        /// <param name="cleanup">The cleanup action to call when the wait has been canceled</param>
        /// <param name="ct">The cancellation token to observe</param>
        /// <returns>The task's result</returns>
        public static async Task<T> WithCancellationAsync<T>(this Task<T> task, Action<Task> cleanup, CancellationToken ct)
        {
            // Completed only by the token. WhenAny then sees either the real task or the
            // cancellation finish first.
            var tcs = new TaskCompletionSource<bool>();

            // Disposing the registration after the wait stops a later cancel from touching this
            // completion source. A token that is already cancelled completes it at once.
            using (ct.Register(s => ((TaskCompletionSource<bool>) s).TrySetResult(true), tcs))
            {
                // If both finish together, WhenAny may report either. Cancellation can win even
                // though the task has completed.
                if (task != await Task.WhenAny(task, tcs.Task))
                {
                    // Runs before the throw, so the cleanup can observe or dispose the abandoned
                    // task.
                    cleanup(task);
                    throw new OperationCanceledException(ct);
                }
            }

            // Awaiting again rethrows the task's own exception or cancellation, not an
            // AggregateException.
            return await task;
        }

        /// <summary>
        /// Waits for the task to complete, unless the cancellation token fires.
        /// </summary>
        /// <param name="task">The task for which to wait</param>
        /// <param name="ct">The cancellation token to observe</param>
        public static async Task WithCancellationAsync(this Task task, CancellationToken ct)
        {
            // Passes an empty cleanup, so on cancellation the original task is simply left
            // running.
            await WithCancellationAsync(task, _ => { }, ct);
        }

        /// <summary>
        /// Waits for the task to complete, unless the cancellation token fires.
        /// </summary>
        /// <param name="task">The task for which to wait</param>
        /// <param name="cleanup">The cleanup action to call when the wait has been canceled</param>
        /// <param name="ct">The cancellation token to observe</param>
        public static async Task WithCancellationAsync(this Task task, Action<Task> cleanup, CancellationToken ct)
        {
            // Completed only by the token. WhenAny then sees either the real task or the
            // cancellation finish first.
            var tcs = new TaskCompletionSource<bool>();

            // Disposing the registration after the wait stops a later cancel from touching this
            // completion source. A token that is already cancelled completes it at once.
            using (ct.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                // If both finish together, WhenAny may report either. Cancellation can win even
                // though the task has completed.
                if (task != await Task.WhenAny(task, tcs.Task))
                {
                    // Runs before the throw, so the cleanup can observe or dispose the abandoned
                    // task.
                    cleanup(task);
                    throw new OperationCanceledException(ct);
                }
            }

            // Awaiting again rethrows the task's own exception or cancellation, not an
            // AggregateException.
            await task;
        }
    }
}
