/*
 * Runs a cancellable background task whose lifetime follows two subscriptions. Each value from the
 * start observable cancels and waits out any running task, then launches RunAsync with a fresh
 * token. Each value from the stop observable calls StopAsync and then cancels and waits the same
 * way. Start must be called before anything runs, and Dispose unsubscribes both and stops the
 * current run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.ApplicationStartup.Services
{
    public abstract class TaskAutoStarterBase<T> : IAutoStartedPlugin
    {
        private readonly ISubscription<T> startSubscription;
        private readonly ISubscription<T> stopSubscription;
        /// <summary>
        /// Guards task and cts, so a new run never begins before the previous one has been
        /// cancelled and waited for.
        /// </summary>
        private readonly object locker = new object();

        private IDisposable startDisposable;
        private IDisposable stopDisposable;
        private Task task;
        private CancellationTokenSource cts;

        internal TaskAutoStarterBase(
            ISubscription<T> startSubscription,
            ISubscription<T> stopSubscription)
        {
            this.startSubscription = startSubscription;
            this.stopSubscription = stopSubscription;
        }

        public TaskStatus TaskStatus
        {
            get
            {
                lock (locker)
                {
                    return task.Status;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Start()
        {
            startDisposable = startSubscription.GetObservable().Subscribe(StartTask);
            stopDisposable = stopSubscription.GetObservable().Subscribe(_ => SubscriptionStopped());
        }

        protected abstract Task RunAsync(CancellationToken ct);

        protected virtual Task StopAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                startDisposable?.Dispose();
                stopDisposable?.Dispose();
                StopTask();
            }
        }

        private void StartTask(T obj)
        {
            lock (locker)
            {
                // StopTask takes the same lock again; C# locks are re-entrant on one thread, so
                // this nests instead of blocking.
                StopTask();
                cts = new CancellationTokenSource();
                CancellationToken ct = cts.Token;
                task = Task.Run(() => RunAsync(ct));
                task.FailOnFaulted();
            }
        }

        private void SubscriptionStopped()
        {
            StopAsync();
            StopTask();
        }

        private void StopTask()
        {
            lock (locker)
            {
                // cts is null before the first start and after each stop, so a repeated stop or a
                // dispose after a stop does nothing here.
                if (cts != null)
                {
                    cts.Cancel();
                    try
                    {
                        // Blocks the calling subscription callback until RunAsync observes the
                        // token or finishes.
                        task?.Wait();
                    }
                    catch (AggregateException)
                    {
                        // A cancelled run ends here; a faulted run is already reported through FailOnFaulted.
                    }
                    cts.Dispose();
                    cts = null;
                }
            }
        }
    }
}
