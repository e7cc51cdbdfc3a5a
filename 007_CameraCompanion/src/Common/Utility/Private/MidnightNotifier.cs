/*
 * Publishes a notification each time local time passes midnight, using a timer whose interval is
 * recomputed as the time left until the next midnight.
 */
using System;
using System.Reactive.Subjects;
using System.Timers;
using Telvonex.Core.DependencyInjection;
using Microsoft.Win32;
using Timer = System.Timers.Timer;

namespace CameraCompanion.Common.Utility.Private
{
    /// <summary>
    ///     Helper class that notifies when the clock rolls over to midnight.
    /// </summary>
    [SingleInstance]
    internal class MidnightNotifier : IMidnightNotifier, IDisposable
    {
        private readonly Timer timer;
        private readonly Subject<MidnightNotification> subject;

        public MidnightNotifier()
        {
            subject = new Subject<MidnightNotification>();

            // Example: at 23:00 this is 3,600,000 ms.
            double firstSleepTime = GetSleepTime();
            timer = new Timer(firstSleepTime);
            timer.Elapsed += HandleTimerElapsed;
            timer.Start();

            SystemEvents.TimeChanged += HandleSystemTimeChanged;
        }

        public IObservable<MidnightNotification> MidnightOccured => subject;

        public void Dispose()
        {
            timer.Dispose();
            subject.Dispose();
            SystemEvents.TimeChanged -= HandleSystemTimeChanged;
        }

        // Return the number of ms to wait until next midnight
        private static double GetSleepTime()
        {
            return (DateTime.Today.AddDays(1) - DateTime.Now).TotalMilliseconds;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so subscribers are notified
        /// there and not on the UI thread.
        /// </summary>
        private void HandleTimerElapsed(object sender, ElapsedEventArgs e)
        {
            subject.OnNext(new MidnightNotification());
            // The timer repeats by default, so the interval is reset after each tick to land on
            // the following midnight instead of repeating the shorter first delay.
            timer.Interval = GetSleepTime();
        }
        
        private void HandleSystemTimeChanged(object sender, EventArgs e)
        {
            // Keeps the pending tick aligned after a clock change; without this, the old interval
            // would fire at the wrong time of day.
            timer.Interval = GetSleepTime();
        }
    }
}
