/*
 * Turns the first value an observable produces within a time limit into a task. Each constructor
 * arms a timeout-driven cancellation source and subscribes. A qualifying value completes the
 * shared TaskCompletionSource; otherwise the timeout, Cancel or Dispose cancels it. Only Try
 * methods are used, so whichever comes first wins and later attempts are ignored.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Events
{
    public class EventWaiter<T> : IDisposable
    {
        private readonly TaskCompletionSource<T> taskCompletionSource;
        private readonly IDisposable subscription;

        private bool isDisposed;

        public EventWaiter(IObservable<T> observable, TimeSpan timeout)
        {
            // The timer starts here, so the timeout counts from construction, not from the call to
            // WaitForEventAsync. For example, a 5-second waiter first awaited after 3 seconds has
            // about 2 seconds left.
            CancellationTokenSource tokenSource = new CancellationTokenSource(timeout);
            this.taskCompletionSource = new TaskCompletionSource<T>();

            tokenSource.Token.Register(() => this.taskCompletionSource.TrySetCanceled());
            this.subscription = observable.Subscribe(s => this.taskCompletionSource.TrySetResult(s));
        }

        public EventWaiter(IObservable<T> observable, Predicate<T> predicate, TimeSpan timeout)
        {
            CancellationTokenSource tokenSource = new CancellationTokenSource(timeout);
            this.taskCompletionSource = new TaskCompletionSource<T>();

            tokenSource.Token.Register(
                () => this.taskCompletionSource.TrySetCanceled());
            // Values that fail the predicate are skipped; the first value that passes completes
            // the task.
            this.subscription = observable.Where(e => predicate(e))
                .Subscribe(s => this.taskCompletionSource.TrySetResult(s));
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public Task<T> WaitForEventAsync() => this.taskCompletionSource.Task;

        public bool Cancel() => this.taskCompletionSource.TrySetCanceled();

        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed) 
            {
                if (disposing)
                {
                    // Cancelling on dispose makes a pending await end as cancelled instead of
                    // waiting for the timeout.
                    this.isDisposed = true;
                    this.taskCompletionSource.TrySetCanceled();
                    this.subscription?.Dispose();
                }
            }
        }
    }
}
