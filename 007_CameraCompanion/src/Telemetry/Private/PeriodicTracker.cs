/*
 * Samples this process's CPU and memory every ten seconds on a long-running background task. Every
 * ten minutes it averages those samples, adds the process uptime and sends them as one
 * operational-health telemetry event. Start must create the CPU performance counter first; if that
 * fails it only logs a warning and sampling never begins. The loop and PeriodicTrack share four
 * sample lists, which ResetLists replaces after each report, so each event covers only the samples
 * taken since the previous one. Dispose cancels the shared token source, which the loop checks
 * before each sample and passes to its wait.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Common.Delay;
using ByteSize = ByteSizeLib.ByteSize;

namespace CameraCompanion.Telemetry.Private
{
    [SingleInstance]
    internal class PeriodicTracker : IAutoStartedPlugin, IDisposable
    {
        private readonly Process process;
        private readonly IDelayService delayService;
        /// <summary>
        /// With the ten-minute report window this gives roughly sixty samples per event, e.g. 600 s
        /// / 10 s = 60, plus the sample taken at the boundary.
        /// </summary>
        private readonly TimeSpan pollingInterval = TimeSpan.FromSeconds(10);
        private readonly TimeSpan trackInterval = TimeSpan.FromMinutes(10);
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private bool isDisposed;
        /// <summary>
        /// Stays null when Start fails to create it, which is why Dispose uses a null-conditional
        /// call.
        /// </summary>
        private PerformanceCounter cpuCounter;
        /// <summary>
        /// The four lists are replaced rather than cleared by ResetLists and are only touched from
        /// inside the background task.
        /// </summary>
        private System.Collections.Generic.List<double> processorValues;
        private System.Collections.Generic.List<int> totalMemoryValues;
        private System.Collections.Generic.List<int> workingSetMemoryValues;
        private System.Collections.Generic.List<int> privateMemoryValues;

        public PeriodicTracker(IDelayService delayService)
        {
            this.delayService = delayService;
            process = Process.GetCurrentProcess();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Start()
        {
            try
            {
                // "% Processor Time" for a process is summed across all cores, so it can exceed
                // 100; GetUsedCpuPercentage divides it back down.
                cpuCounter = new PerformanceCounter("Process", "% Processor Time", process.ProcessName);
            }
            catch (InvalidOperationException exception)
            {
                Log.Warn($"Could not load {nameof(PerformanceCounter)}. Error {exception}.");
                // Returning here means the tracking task is never started, so no telemetry is sent
                // at all.
                return;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn($"Could not load {nameof(PerformanceCounter)}. Error {exception}.");
                return;
            }

            // The task is not awaited; Start returns while sampling continues in the background
            // until the token is cancelled.
            StartTrackingAsync(cts.Token).FailOnFaulted();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                process?.Dispose();
                isDisposed = true;

                if (disposing)
                {
                    // Cancelling before disposing the source lets the loop see the request on its
                    // token and stop at its next check.
                    cts.Cancel();
                    cts.Dispose();
                    cpuCounter?.Dispose();
                }
            }
        }

        private Task StartTrackingAsync(CancellationToken ct)
        {
            var eventTimeStopwatch = new Stopwatch();
            return LongRunningTask.Run(() =>
            {
                // The lists are created inside the task so they exist before the first AddValues
                // call.
                ResetLists();
                eventTimeStopwatch.Start();

                while (!ct.IsCancellationRequested)
                {
                    AddValues();

                    // The check runs after sampling, so the sample taken at the boundary is
                    // included in the report it triggers.
                    if (eventTimeStopwatch.Elapsed > trackInterval)
                    {
                        PeriodicTrack();
                        ResetLists();
                        eventTimeStopwatch.Restart();
                    }

                    // The token is passed so a cancellation during the ten-second wait is visible
                    // to the loop.
                    delayService.Wait(pollingInterval, ct);
                }
            }, ct);
        }

        private void PeriodicTrack()
        {
            // Uptime is in minutes from the process start, e.g. a process started two and a half
            // hours ago gives 150.
            var uptime = (DateTime.Now - process.StartTime).TotalMinutes;
            // -1 marks a metric with no samples in the window, for example when every AddValues
            // call in it threw.
            var trackData = global::Common.Telemetry.TrackData.Create()
                .AddTotalVirtualMemoryUsage(totalMemoryValues.Any() ? totalMemoryValues.Average() : -1)
                .AddWorkingSetMemoryUsage(workingSetMemoryValues.Any() ? workingSetMemoryValues.Average() : -1)
                .AddPrivateMemoryUsage(privateMemoryValues.Any() ? privateMemoryValues.Average() : -1)
                .AddCpuUsage(processorValues.Any() ? processorValues.Average() : -1)
                .AddUptime(uptime);

            global::Common.Telemetry.Track.Event(global::Common.Telemetry.TelemetryCategory.OperationalHealth, global::Common.Telemetry.TelemetryLabel.CompanionProcessTime, trackData);
        }

        private void ResetLists()
        {
            processorValues = new System.Collections.Generic.List<double>();
            totalMemoryValues = new System.Collections.Generic.List<int>();
            workingSetMemoryValues = new System.Collections.Generic.List<int>();
            privateMemoryValues = new System.Collections.Generic.List<int>();
        }

        private void AddValues()
        {
            try
            {
                // Refresh is needed because Process caches its memory figures; without it every
                // sample would repeat the first values read.
                process.Refresh();
                // If one getter throws, the lists before it already got a value and the later ones
                // did not, so lists can differ in length; each average is computed independently.
                processorValues.Add(GetUsedCpuPercentage());
                totalMemoryValues.Add(GetTotalVirtualMemory());
                workingSetMemoryValues.Add(GetWorkingSetMemory());
                privateMemoryValues.Add(GetPrivateMemory());
            }
            catch (InvalidOperationException exception)
            {
                Log.Debug($"Failed to track. Error {exception}.");
            }
            catch (PlatformNotSupportedException exception)
            {
                Log.Debug($"Failed to track. Error {exception}.");
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Debug($"Failed to track. Error {exception}.");
            }
        }

        private int GetWorkingSetMemory()
        {
            // Each memory getter converts bytes to megabytes through ByteSize and rounds to the
            // nearest whole number with Convert.ToInt32.
            return Convert.ToInt32(ByteSize.FromBytes(process.WorkingSet64).MegaBytes);
        }

        private int GetPrivateMemory()
        {
            return Convert.ToInt32(ByteSize.FromBytes(process.PrivateMemorySize64).MegaBytes);
        }

        private int GetTotalVirtualMemory()
        {
            return Convert.ToInt32(ByteSize.FromBytes(process.VirtualMemorySize64).MegaBytes);
        }

        private double GetUsedCpuPercentage()
        {
            // Dividing by the core count scales to a share of the whole machine, e.g. 200 on a
            // 4-core machine gives 50; the counter's first reading is 0.
            return cpuCounter.NextValue() / Environment.ProcessorCount;
        }
    }
}
