/*
 * Periodically logs the process's memory, handle, thread and thread-pool figures on a background
 * task. Start launches the loop, which logs once at once and then after each delay. The interval
 * is copied from the setting once, at construction, so the loop keeps using that value. Dispose
 * cancels the token shared with the loop to stop it.
 */
namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;

    /// <summary>
    /// Writes a diagnostics log with memory and thread usage.
    /// </summary>
    [SingleInstance]
    internal class ResourceMonitor : IAutoStartedPlugin, IDisposable
    {
        private readonly int _diagnosticsLogInterval;
        private readonly CancellationTokenSource _cts;
        private bool _isDisposed;

        public ResourceMonitor(IDiagnosticsLoggingIntervalSetting logIntervalSetting)
        {
            // Task.Delay reads this as milliseconds. A value of -1 waits until cancellation, and
            // any value below -1 throws ArgumentOutOfRangeException, which the loop does not
            // catch.
            _diagnosticsLogInterval = logIntervalSetting.Value;
            _cts = new CancellationTokenSource();
        }

        public void Start()
        {
            Log.Context(() =>
                MonitorSystemResourcesAsync(_cts.Token)).FailOnFaulted();
        }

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

                // Cancelling wakes the pending delay with OperationCanceledException, which the
                // loop turns into a break and the stop message. The flag makes repeated Dispose
                // calls no-ops.
                if (disposing && _cts != null)
                {
                    _cts.Cancel();
                    _cts.Dispose();
                }
            }
        }

        private Task MonitorSystemResourcesAsync(CancellationToken ct)
        {
            return Task.Run(async () =>
            {
                Log.Info("Start resource monitor");
                while (!ct.IsCancellationRequested)
                {
                    LogResourceUsage();
                    try
                    {
                        await Task.Delay(_diagnosticsLogInterval, ct);
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                }
                Log.Info("Stop resource monitor");
            }, ct);
        }

        private static void LogResourceUsage()
        {
            LogMemoryUsage();
            LogThreadAndHandleUsage();
        }

        private static void LogMemoryUsage()
        {
            var process = Process.GetCurrentProcess();
            // GetTotalMemory(false) gives the managed heap size without forcing a collection.
            // Private bytes and working set cover the whole process, native allocations included.
            Log.Info(
                "Total .NET memory: {0},\tPrivateMemorySize: {1},\tWorkingSet: {2}",
                DataSizeToString.FromBytes(GC.GetTotalMemory(false)),
                DataSizeToString.FromBytes(process.PrivateMemorySize64),
                DataSizeToString.FromBytes(process.WorkingSet64));
        }

        private static void LogThreadAndHandleUsage()
        {
            var process = Process.GetCurrentProcess();

            Log.Info(
        "Handle count: {0}, threads: {1}, LongRunningThreads current: {2} peak: {3}",
                process.HandleCount,
                process.Threads.Count,
                LongRunningTask.CurrentTaskCount,
                LongRunningTask.PeakTaskCount);

            // These are free pool threads, not busy ones; counts near zero mean new work items
            // have to queue.
            ThreadPool.GetAvailableThreads(out var worker, out var async);
            Log.Info(
                "Thread pool available threads: worker: {0}, async: {1}",
                worker,
                async);
        }
    }
}
