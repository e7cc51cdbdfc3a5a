/*
 * Detects starvation of the timer queue and the thread pool by timing two probes and logging how
 * late they run. Every five seconds the loop arms a one-shot 1000 ms timer and queues a work item,
 * each paired with a stopwatch. The callbacks stop and reset their stopwatch and grade the elapsed
 * time against fixed thresholds. A stopwatch that is still running means its probe has not run
 * yet, so the loop never has more than one probe of each kind outstanding.
 */
namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    ///     Monitor used for logging scheduled timers and worker threads being delayed for a long time.
    /// </summary>
    [SingleInstance]
    internal class ThreadPoolMonitor : IAutoStartedPlugin, IDisposable
    {
        /// <summary>
        /// This is the timer's due time, and the timer's elapsed value includes it. The timer
        /// thresholds below are therefore this plus the lateness allowed.
        /// </summary>
        private const int TimerScheduledInterval = 1000; // ms
        /// <summary>
        /// Example: a timer elapsed of 2500 ms is 1500 ms late, exceeds this and is logged at Warn.
        /// </summary>
        private const int TimerTimeoutDebug = 2000; // ms
        private const int TimerTimeoutWarn = 6000; // ms
        private const int TimerTimeoutError = 16000; // ms
        private const int TimerTimeoutFatal = 31000; // ms

        /// <summary>
        /// Thread-pool probes have no scheduled delay, so these limits apply to the pure queue wait
        /// before the work item starts.
        /// </summary>
        private const int ThreadPoolThreadTimeoutDebug = 1000; // ms
        private const int ThreadPoolThreadTimeoutWarn = 5000; // ms
        private const int ThreadPoolThreadTimeoutError = 15000; // ms
        private const int ThreadPoolThreadTimeoutFatal = 30000; // ms

        private static readonly TimeSpan MeasureInterval = TimeSpan.FromSeconds(5);

        private readonly Stopwatch _timerStopWatch;
        private readonly Stopwatch _threadPoolStopWatch;

        private Timer _timer;
        private bool _disposed;
        private CancellationTokenSource _stopSource = new CancellationTokenSource();

        public ThreadPoolMonitor()
        {
            // Created disarmed, with infinite due time and period; MeasureLoopAsync arms it for
            // each probe.
            _timer = new Timer(TimerCallback, null, Timeout.Infinite, Timeout.Infinite);
            _timerStopWatch = new Stopwatch();
            _threadPoolStopWatch = new Stopwatch();
        }

        /// <inheritdoc/>
        public void Start()
        {
            // During debug we do not want to break the debugger when a timeout is reached.
            if (Debugger.IsAttached)
            {
                return;
            }

            // Task.Run unwraps the async delegate's task, so FailOnFaulted sees the loop task
            // itself.
            Task.Run(() => MeasureLoopAsync(_stopSource.Token)).FailOnFaulted();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all used resources. This overload is required to properly dispose underlying
        /// <see cref="Timer"/>.
        /// </summary>
        /// <param name="disposing">Determines whether to dispose managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // After cancelling, callbacks that still see the source skip their work, and
                    // the loop's delay throws and ends it.
                    _stopSource?.Cancel();
                    _stopSource?.Dispose();
                    // Set to null after dispose, so a callback that runs later does not read
                    // a disposed source.
                    _stopSource = null;
                    if (_timer != null)
                    {
                        _timer.Dispose();
                        _timer = null;
                    }
                }
            }

            // Set on every call, so even Dispose(false) marks the instance disposed.
            _disposed = true;
        }

        private async Task MeasureLoopAsync(CancellationToken cancellationToken)
        {
            Log.Info("Started measuring.");
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    // A running stopwatch means the previous timer probe has not fired, so it is
                    // left to finish rather than restarted.
                    if (!_timerStopWatch.IsRunning)
                    {
                        _timerStopWatch.Start();
                        _timer.Change(TimerScheduledInterval, Timeout.Infinite);
                    }

                    if (!_threadPoolStopWatch.IsRunning)
                    {
                        _threadPoolStopWatch.Start();
                        ThreadPool.QueueUserWorkItem(ThreadPoolThreadCallback);
                    }

                    // Cancellation here throws and ends the loop via the catch. MeasureInterval
                    // only sets how often probes are re-armed; the measured delay does not depend
                    // on it.
                    await Task.Delay(MeasureInterval, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                Log.Info("Canceled measuring.");
            }
        }

        private void TimerCallback(object obj)
        {
            if (_timerStopWatch != null && _stopSource?.IsCancellationRequested == false)
            {
                // Stopping and resetting leaves IsRunning false, which lets MeasureLoopAsync arm
                // the next probe.
                _timerStopWatch.Stop();
                var elapsed = _timerStopWatch.ElapsedMilliseconds;
                _timerStopWatch.Reset();
                _timer.Change(Timeout.Infinite, Timeout.Infinite);

                VerifyTimerInterval(elapsed);
            }
        }

        private void ThreadPoolThreadCallback(object obj)
        {
            if (_threadPoolStopWatch != null && _stopSource?.IsCancellationRequested == false)
            {
                _threadPoolStopWatch.Stop();
                var elapsed = _threadPoolStopWatch.ElapsedMilliseconds;
                _threadPoolStopWatch.Reset();

                // Example: a work item that waits 16000 ms for a free pool thread is logged as
                // Error.
                VerifyThreadInterval(elapsed);
            }
        }

        private static void VerifyTimerInterval(long elapsed)
        {
            // Checked from the highest threshold down, so each elapsed time gets one message.
            // Above 31000 ms is Fatal, above 16000 is Error, above 2000 is Warn, and anything else
            // logs nothing.
            if (elapsed > TimerTimeoutFatal)
            {
                Log.Fatal(MakeTimerLogString(elapsed));
            }
            else if (elapsed > TimerTimeoutError)
            {
                Log.Error(MakeTimerLogString(elapsed));
            }
            else if (elapsed > TimerTimeoutWarn)
            {
                Log.Warn(MakeTimerLogString(elapsed));
            }
            else if (elapsed > TimerTimeoutDebug)
            {
                Log.Warn(MakeTimerLogString(elapsed));
            }
        }

        private static void VerifyThreadInterval(long elapsed)
        {
            // Same grading: above 30000 ms is Fatal, above 15000 is Error, above 1000 is Warn, and
            // 1000 ms or less logs nothing.
            if (elapsed > ThreadPoolThreadTimeoutFatal)
            {
                Log.Fatal(MakeThreadPoolThreadLogString(elapsed));
            }
            else if (elapsed > ThreadPoolThreadTimeoutError)
            {
                Log.Error(MakeThreadPoolThreadLogString(elapsed));
            }
            else if (elapsed > ThreadPoolThreadTimeoutWarn)
            {
                Log.Warn(MakeThreadPoolThreadLogString(elapsed));
            }
            else if (elapsed > ThreadPoolThreadTimeoutDebug)
            {
                Log.Warn(MakeThreadPoolThreadLogString(elapsed));
            }
        }

        private static string MakeThreadPoolThreadLogString(long time)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Detected a queued thread in the thread pool had to wait {0} ms before it was executed.",
                time);

        }

        private static string MakeTimerLogString(long time)
        {
            // Appends the current free thread-pool counts, so a late timer can be matched against
            // pool exhaustion.
            return string.Format(
                CultureInfo.InvariantCulture,
                "Detected an timer that had scheduled time of {0} ms, was delayed and waited {1} ms. {2}",
                TimerScheduledInterval,
                time,
                MakeThreadLogString());
        }

        private static string MakeThreadLogString()
        {
            ThreadPool.GetAvailableThreads(out var worker, out var async);
            return string.Format(
                CultureInfo.InvariantCulture,
                "Thread pool available threads: worker: {0}, async: {1}",
                worker,
                async);
        }
    }
}
