/*
 * Adapts a System.Threading.Timer to ITimer. StartTimer arms it with Interval as the first delay
 * and, when AutoReset is on, also as the period; StopTimer disarms it. Each callback raises Tick
 * with this wrapper as sender, on a thread-pool thread. Interval and AutoReset are read only at
 * StartTimer, so changes to them apply at the next start.
 */
using System;
using System.Threading;

namespace Common.Timers.Private
{
    internal class TimerWrapper : ITimer, IDisposable
    {
        private readonly Timer timer;

        private bool isDisposed;

        public TimerWrapper()
        {
            // Created disarmed, so no tick fires until StartTimer.
            this.timer = new Timer(TimerTick);
        }

        public bool AutoReset { get; set; } = true;

        public TimeSpan Interval { get; set; }

        public event EventHandler<EventArgs> Tick;

        public void StartTimer()
        {
            ThrowIfDisposed();
            // With Interval 2 s, AutoReset fires at 2 s, 4 s and so on. Without it, the period is
            // infinite and the timer fires once.
            timer.Change(Interval, AutoReset ? Interval: Timeout.InfiniteTimeSpan);
        }

        public void StopTimer()
        {
            ThrowIfDisposed();
            timer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void OnTick(EventArgs e)
        {
            this.RaiseEvent(this.Tick, e);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    this.DisposeManagedResources();
                }

                this.isDisposed = true;
            }
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void TimerTick(object state)
        {
            this.OnTick(EventArgs.Empty);
        }

        private void DisposeManagedResources()
        {
            timer.Dispose();
        }

        private void ThrowIfDisposed()
        {
            // After Dispose, both StartTimer and StopTimer throw ObjectDisposedException.
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }
    }
}
