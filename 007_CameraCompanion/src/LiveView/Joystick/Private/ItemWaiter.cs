/*
 * Holds at most one pending item for a single asynchronous consumer, where a newer Add replaces an
 * item not yet taken. Add and TakeAsync hand items over through one TaskCompletionSource guarded
 * by a lock. Once the constructor's token is cancelled, Add does nothing and TakeAsync returns a
 * cancelled task.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.LiveView.Joystick.Private
{
    internal class ItemWaiter<T> : IItemWaiter<T>
    {
        private readonly object queueLock = new object();
        private TaskCompletionSource<T> currentTask = new TaskCompletionSource<T>();
        /// <summary>
        /// True while a TakeAsync caller holds the current, not yet completed, task.
        /// </summary>
        private bool taken;

        public ItemWaiter(CancellationToken ct)
        {
            CancellationTokenRegistration? ctr = null;
            // ctr is captured so the callback can dispose its own registration once it fires; with
            // CancellationToken.None the callback never runs.
            ctr = ct.Register(() => Cancel(ctr));
        }

        public void Add(T item)
        {
            TaskCompletionSource<T> taskToComplete = null;
            lock (queueLock)
            {
                if (currentTask.Task.IsCanceled)
                {
                    return;
                }

                // A completed but untaken task is replaced by a fresh completed one, dropping the
                // older item; e.g. Add(a), Add(b), TakeAsync yields b.
                if (currentTask.Task.IsCompleted)
                {
                    currentTask = new TaskCompletionSource<T>();
                    currentTask.TrySetResult(item);
                }
                else
                {
                    taskToComplete = currentTask;
                    // A waiting consumer gets this item and a new task is made for the next one;
                    // otherwise the same task is completed below and returned by the next
                    // TakeAsync.
                    if (taken)
                    {
                        currentTask = new TaskCompletionSource<T>();
                        taken = false;
                    }
                }
            }

            // Completed outside the lock so the awaiting consumer's continuation does not run
            // while the lock is held.
            taskToComplete?.TrySetResult(item);
        }

        public Task<T> TakeAsync()
        {
            lock (queueLock)
            {
                if (currentTask.Task.IsCanceled)
                {
                    return currentTask.Task;
                }

                if (currentTask.Task.IsCompleted)
                {
                    var returnTask = currentTask;
                    currentTask = new TaskCompletionSource<T>();
                    taken = false;
                    return returnTask.Task;
                }

                taken = true;
                return currentTask.Task;
            }
        }

        private void Cancel(CancellationTokenRegistration? ctr)
        {
            lock (queueLock)
            {
                // A pending item is discarded by swapping in a new task, since a completed task
                // cannot be cancelled.
                if (currentTask.Task.IsCompleted)
                {
                    currentTask = new TaskCompletionSource<T>();
                }

                currentTask.TrySetCanceled();
                ctr?.Dispose();
            }
        }
    }
}
