using System;
using System.Threading;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Recordings.Playback.Private
{
    /// <summary>
    /// The shared playback clock. Moving it sends a tick at once; while playback runs it sends the
    /// position the playing video last reported as a continuation tick every second. After a move,
    /// reports are ignored until playback has started at the new position.
    /// </summary>
    [SingleInstance]
    internal class ClockService : IClockService, IDisposable
    {
        private static readonly TimeSpan TickInterval = TimeSpan.FromSeconds(1);

        private readonly object syncRoot = new object();
        private readonly Timer timer;
        private DateTime position;
        private bool isAcceptingTickUpdates;

        public ClockService()
        {
            this.timer = new Timer(_ => this.OnTimerTick(), null, TickInterval, TickInterval);
        }

        public event EventHandler<TickEventArgs> Tick;

        public DateTime Position
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.position;
                }
            }
        }

        public void MoveToPosition(DateTime newPosition)
        {
            lock (this.syncRoot)
            {
                this.position = newPosition;
                this.isAcceptingTickUpdates = false;
            }

            this.Tick?.Invoke(this, new TickEventArgs(newPosition));
        }

        public void UpdateTick(DateTime updatedPosition)
        {
            lock (this.syncRoot)
            {
                if (this.isAcceptingTickUpdates)
                {
                    this.position = updatedPosition;
                }
            }
        }

        public void StartAcceptTickUpdates()
        {
            lock (this.syncRoot)
            {
                this.isAcceptingTickUpdates = true;
            }
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }

        private void OnTimerTick()
        {
            DateTime currentPosition;
            lock (this.syncRoot)
            {
                if (!this.isAcceptingTickUpdates)
                {
                    return;
                }

                currentPosition = this.position;
            }

            this.Tick?.Invoke(this, new TickEventArgs(currentPosition, isContinuation: true));
        }
    }
}
