/*
 * Counts how long an ongoing call has lasted, in one-second steps, and renders it as minutes and
 * seconds. Start creates a thread timer that fires at once and then every second. Each tick adds a
 * second and calls the owner's callback so the owner can re-read Text. Stop disposes the timer and
 * calls the callback one last time, after Text has turned empty.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using System.Globalization;
    using System.Threading;

    internal class CallTimer : ICallTimer
    {
        private const string TimeFormat = @"mm\:ss";
        private const int TimerIntervalInMilliseconds = 1000;

        private static readonly TimeSpan TimerInterval = TimeSpan.FromMilliseconds(TimerIntervalInMilliseconds);

        private readonly Action timerCallback;

        private Timer timer;
        private TimeSpan ongoingCallTime;
        private bool isOngoing;

        public CallTimer(Action timerCallback)
        {
            this.timerCallback = timerCallback;
        }

        /// <summary>
        /// Only the minutes component of the TimeSpan is shown, so a call of 61 minutes reads
        /// "01:00".
        /// </summary>
        public string Text => this.isOngoing ? this.ongoingCallTime.ToString(TimeFormat, CultureInfo.InvariantCulture)
                                  : string.Empty;

        public void Start()
        {
            if (this.isOngoing)
            {
                return;
            }

            this.isOngoing = true;
            this.timer = new Timer(this.TimerCallback, null, 0, TimerIntervalInMilliseconds);
            this.ongoingCallTime = TimeSpan.Zero;
        }

        public void Stop()
        {
            if (!this.isOngoing)
            {
                return;
            }

            this.isOngoing = false;
            this.timer.Dispose();
            this.timerCallback();
        }

        private void TimerCallback(object state)
        {
            this.ongoingCallTime = this.ongoingCallTime.Add(TimerInterval);
            this.timerCallback();
        }
    }
}
