/*
 * Hides the mouse cursor after about five seconds of inactivity and shows it again on request.
 * StartHideCursorTimer creates a timer that ticks every five seconds. Each tick hides the cursor
 * on the UI thread if five seconds have passed since ShowMouseCursor last ran. Suspend stops
 * hiding and remembers whether the timer was running, and Unsuspend restarts it only in that case.
 */
namespace CameraCompanion.LiveView.FullScreen.Private
{
    using System;
    using System.Windows.Input;

    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.UIDispatcher;
    using global::Common.Timers;

    [SingleInstance]
    internal class MouseCursorHandler : IMouseCursorHandler
    {
        /// <summary>
        /// This value is both the tick interval and the idle threshold, so the cursor hides 5 to 10
        /// seconds after the last show. For example, a show 1 s after a tick is 4 s old at the next
        /// tick, and 9 s old, so hidden, at the tick after.
        /// </summary>
        private readonly TimeSpan timeoutToHide = TimeSpan.FromSeconds(5.0);

        private readonly ITimeSource timeSource;
        private readonly IDispatcherService dispatcherService;
        private readonly Func<ITimer> timerProvider;

        private DateTime lastMouseMove;
        private ITimer timer;
        private bool isStarted;
        private bool isSuspended;

        public MouseCursorHandler(ITimeSource timeSource, IDispatcherService dispatcherService, Func<ITimer> timerProvider)
        {
            Parameter.RequiresNotNull(timeSource);
            Parameter.RequiresNotNull(dispatcherService);
            Parameter.RequiresNotNull(timerProvider);

            this.timeSource = timeSource;
            this.dispatcherService = dispatcherService;
            this.timerProvider = timerProvider;
        }

        public void StartHideCursorTimer()
        {
            if (!this.isStarted)
            {
                this.timer = this.timerProvider.Invoke();
                this.timer.Tick += this.TimerTick;
                this.timer.Interval = this.timeoutToHide;
                this.timer.StartTimer();
                this.isStarted = true;
            }
        }

        /// <summary>
        /// Always shows the cursor, even when no timer was running, but clears the suspended flag
        /// only when a timer was running.
        /// </summary>
        public void StopHideCursorTimer()
        {
            if (this.isStarted)
            {
                this.timer.Tick -= this.TimerTick;
                this.timer.StopTimer();
                this.timer.Dispose();
                this.timer = null;
                this.isStarted = false;
                this.isSuspended = false;
            }

            this.ShowMouseCursor();
        }

        public void Suspend()
        {
            // Captured before stopping, because StopHideCursorTimer resets isStarted. The OR keeps
            // an earlier suspension when Suspend is called again while already stopped.
            bool wasStarted = this.isStarted;
            this.StopHideCursorTimer();
            this.isSuspended = this.isSuspended || wasStarted;
        }

        public void Unsuspend()
        {
            if (this.isSuspended)
            {
                this.StartHideCursorTimer();
                this.isSuspended = false;
            }
        }

        public void ShowMouseCursor()
        {
            this.lastMouseMove = this.timeSource.GetLocalTime();
            this.dispatcherService.BeginDispatchOnUIThread(() => Mouse.OverrideCursor = null);
        }

        public bool IsTimerActive()
        {
            return this.timer != null;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            if (this.timeSource.GetLocalTime() - this.lastMouseMove >= this.timeoutToHide)
            {
                this.dispatcherService.BeginDispatchOnUIThread(() => Mouse.OverrideCursor = Cursors.None);
            }
        }
    }
}
