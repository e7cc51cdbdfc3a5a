/*
 * Logs machine-wide and own-process CPU load every ten minutes on a background task until
 * disposed. The loop first calls CpuUsage with a null history to get a baseline. Each history it
 * gets back is passed into the next call, so every sample covers the time since the previous one.
 * Dispose cancels the shared token source, which wakes the pending delay and ends the loop.
 */
namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;

    /// <summary>
    ///     To be able to find CPU saurators this plugin logs the CPU usage with interval
    ///     of <see cref="PollingInterval"/> assuming that the start and stop events are recorded in the log output.
    /// </summary>
    [SingleInstance]
    internal class CpuMonitor : IAutoStartedPlugin, IDisposable
    {
        private static readonly TimeSpan PollingInterval = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Compared with a strict greater-than, so a total load of exactly 80.0 is logged at Info
        /// and 80.1 at Warn.
        /// </summary>
        private const double WarnCpuLoadLimitPercent = 80.0;
        private readonly ICpuUsage _cpuUsage;
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private bool _isDisposed;

        public CpuMonitor(ICpuUsage cpuUsage)
        {
            _cpuUsage = cpuUsage;
        }

        /// <inheritdoc/>
        public void Start()
        {
            Log.Context(() =>
                MonitorCpuLoadAsync(_cts.Token)).FailOnFaulted();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes all the resources.
        /// </summary>
        /// <param name="disposing">An indication if resources are about to be disposed (when <see langword="true"/>.
        /// Otherwise called form the destructor.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                _isDisposed = true;

                // The flag makes a second Dispose a no-op. Cancelling makes the delay in the loop
                // throw, which breaks out of it.
                if (disposing && _cts != null)
                {
                    _cts.Cancel();
                    _cts.Dispose();
                }
            }
        }

        private Task MonitorCpuLoadAsync(CancellationToken ct)
        {
            return Task.Run(async () =>
            {
                Log.Info("Start CPU monitor");
                // Baseline call only: with no history passed in, its result is always null, so
                // nothing is logged for it.
                var callInfo = _cpuUsage.GetCpuUsage(null);

                while (!ct.IsCancellationRequested)
                {
                    try
                    {
                        await Task.Delay(PollingInterval, ct);
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }

                    // If the previous read failed, CpuUsage hands back the old history, so this
                    // sample spans two or more intervals. If the baseline call failed, the history
                    // is still null, so this call only primes and the failure warning is logged.
                    callInfo = _cpuUsage.GetCpuUsage(callInfo.CallHistory);

                    if (callInfo.Result == null)
                    {
                        Log.Warn("Failed to retrieve CPU times.");
                    }
                    else if (callInfo.Result.TotalLoad > WarnCpuLoadLimitPercent)
                    {
                        Log.Warn(CreateLogString(callInfo));
                    }
                    else
                    {
                        Log.Info(CreateLogString(callInfo));
                    }
                }
                Log.Info("Stop CPU monitor");
            }, ct);
        }

        private static string CreateLogString(CpuUsageCallInfo cpuLoadInfo)
        {
            // The 0.# format prints at most one decimal with a dot, so 72.46 becomes 72.5. The
            // interval is rounded to whole seconds, so 600.4 s becomes 600.
            return string.Format(
                CultureInfo.InvariantCulture,
                "Total CPU load: {0:0.#}%,\tProcess CPU load: {1:0.#}%, Interval: {2:0} s",
                cpuLoadInfo.Result.TotalLoad,
                cpuLoadInfo.Result.ProcessLoad,
                cpuLoadInfo.Result.Interval.TotalSeconds);
        }
    }
}
