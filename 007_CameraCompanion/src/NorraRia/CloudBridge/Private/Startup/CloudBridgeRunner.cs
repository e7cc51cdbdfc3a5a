/*
 * Keeps the cloud bridge process running for the life of the application. RunAsync loops on a
 * worker thread, starting the process through RunAndWaitForProcessAsync and restarting it one
 * second after any run that does not end cleanly. From the first restart on, each run configures
 * the bridge with the stored access token, and refreshes devices when a site session is active,
 * before the statistics poller starts. The last 20 output lines are kept and sent with telemetry
 * when the process exits with a nonzero code.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.CloudBridge;
using NorraRia.Common.Delay;
using NorraRia.ProcessHelper;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.ConnectSignIn.OpenIdConnect;
using CameraCompanion.Properties;
using CameraCompanion.Session;
using CameraCompanion.Telemetry;
using Common.Telemetry;

namespace CameraCompanion.NorraRia.CloudBridge.Private.Startup
{
    [SingleInstance]
    internal class CloudBridgeRunner : ICloudBridgeRunner
    {
        /// <summary>
        /// Cap on buffered output lines; older lines are dropped, so telemetry carries only the
        /// most recent 20.
        /// </summary>
        private const int MaxLogLines = 20;
        private const int MillisecondsToWaitForExit = 5000;
        /// <summary>
        /// Pause before each restart, so a process that keeps failing is not relaunched in a tight
        /// loop.
        /// </summary>
        private static readonly TimeSpan DefaultDelayBetweenRestarts = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Wait after starting the process, before its output is read and it is configured; an exit
        /// during this wait cancels it through the linked token.
        /// </summary>
        private static readonly TimeSpan StartupDelay = TimeSpan.FromMilliseconds(300);
        
        private readonly ICloudBridgeProcessProvider cloudBridgeProcessProvider;
        private readonly IProcessService processService;
        private readonly IRefreshCloudBridgeConfigurationService refreshCloudBridgeConfigurationService;
        private readonly ISiteSessionService siteSessionService;
        private readonly IAccessTokenStore accessTokenStore;
        private readonly ICloudBridgeService cloudBridgeService;
        private readonly ICloudBridgeStatisticsPoller cloudBridgeStatisticsPoller;
        private readonly IDelayService delayService;
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Shared by the output event handlers and SendTelemetry; logDataLock makes
        /// enqueue-and-trim and the telemetry drain atomic with respect to each other.
        /// </summary>
        private readonly ConcurrentQueue<string> logData = new ConcurrentQueue<string>();
        private readonly object logDataLock = new object();
        
        public CloudBridgeRunner(ICloudBridgeProcessProvider cloudBridgeProcessProvider,
                                 IProcessService processService,
                                 IRefreshCloudBridgeConfigurationService refreshCloudBridgeConfigurationService,
                                 ISiteSessionService siteSessionService,
                                 IAccessTokenStore accessTokenStore,
                                 ICloudBridgeService cloudBridgeService,
                                 ICloudBridgeStatisticsPoller cloudBridgeStatisticsPoller,
                                 IDelayService delayService,
                                 IViewService viewService,
                                 IDispatcherService dispatcherService)
        {
            this.cloudBridgeProcessProvider = cloudBridgeProcessProvider;
            this.processService = processService;
            this.refreshCloudBridgeConfigurationService = refreshCloudBridgeConfigurationService;
            this.siteSessionService = siteSessionService;
            this.accessTokenStore = accessTokenStore;
            this.accessTokenStore = accessTokenStore;
            this.cloudBridgeService = cloudBridgeService;
            this.cloudBridgeStatisticsPoller = cloudBridgeStatisticsPoller;
            this.delayService = delayService;
            this.viewService = viewService;
            this.dispatcherService = dispatcherService;
        }

        public async Task RunAsync(CancellationToken outerToken)
        {   
            try
            {
                // Task.Run moves the loop off the caller's thread; a token that is already
                // canceled makes the awaited task fail with OperationCanceledException, which is
                // handled below.
                await Task.Run(async () =>
                {
                    var hasShownMessage = false;
                    var configureCloudBridge = false;
                    var restartAttempts = 0;
                    
                    while (!outerToken.IsCancellationRequested)
                    {
                        try
                        {
                            // True only for a clean exit with code 0, which ends the loop for
                            // good. A failed start, a failed configuration, a cancellation and a
                            // nonzero exit all fall through to a restart.
                            var shouldStop = await RunAndWaitForProcessAsync(configureCloudBridge, outerToken);
                            if (shouldStop)
                            {
                                break;
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            Log.Debug($"Cloud Bridge task was canceled.");
                        }
                        
                        if (outerToken.IsCancellationRequested)
                        {
                            Log.Debug($"Cloud Bridge loop task was canceled.");
                            return;
                        }

                        // Every run after the first configures the bridge before it counts as
                        // running.
                        configureCloudBridge = true;
                        var currentWindowLoaded = await dispatcherService.DispatchOnUIThreadAsync(() => { return System.Windows.Application.Current?.MainWindow?.IsLoaded == true; });

                        // restartAttempts is incremented after the delay, so the first failure
                        // shows nothing. For example, run 1 fails (attempts 0, no dialog), then
                        // attempt 1 fails (attempts 1, dialog if the main window is loaded); after
                        // that hasShownMessage suppresses any further dialog.
                        if (!hasShownMessage && restartAttempts > 0 && currentWindowLoaded)
                        {
                            Log.Info($"Showing Cloud Bridge error dialog.");  

                            viewService.ShowMessageBox(Resources.CloudBridge_ErrorMessage,
                                                       Resources.GenericError_Title,
                                                       System.Windows.MessageBoxButton.OK,
                                                       System.Windows.MessageBoxImage.Error);
                            
                            hasShownMessage = true;
                        }

                        // Cancellation during this wait is not caught inside the loop, so any
                        // OperationCanceledException it raises is handled by the outer catch.
                        await delayService.WaitAsync(DefaultDelayBetweenRestarts, outerToken);
                        Log.Info($"Restarting Cloud Bridge, attempt {++restartAttempts}.");
                    }
                },
                outerToken);
            }
            catch (OperationCanceledException)
            {
                Log.Debug($"Cloud Bridge is closing.");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Non-fatal exceptions end the loop after logging; the bridge is not restarted
                // after this point.
                Log.Error($"Error in Cloud Bridge, Exception: {e}");
            }
        }

        private async Task<bool> RunAndWaitForProcessAsync(bool configureCloudBridge, CancellationToken outerToken)
        {
            Log.Debug($"Creating process wrapper.");

            using (var processWrapper = cloudBridgeProcessProvider.Create())
            {
                // Canceled either by the outer token or by exitHandler when the process exits
                // during startup and configuration.
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(outerToken))
                {
                    EventHandler exitHandler = (sender, args) => { cts.Cancel(); };
                    try
                    {
                        processWrapper.OutputDataReceived += HandleOutputData;
                        processWrapper.ErrorDataReceived += HandleOutputData;
                        processWrapper.Exited += exitHandler;
                        // Handlers are attached and EnableRaisingEvents is set before starting, so
                        // an immediate exit still raises Exited.
                        processWrapper.EnableRaisingEvents = true;
                        if (!processService.TryStartProcess(processWrapper))
                        {
                            Log.Warn("Could not start Cloud Bridge process.");
                            return false;
                        }

                        await delayService.WaitAsync(StartupDelay, cts.Token);

                        // Asynchronous reading starts only after the startup delay; lines then
                        // arrive through HandleOutputData.
                        processWrapper.BeginOutputReadLine();
                        processWrapper.BeginErrorReadLine();

                        if (configureCloudBridge)
                        {
                            // A failed configuration kills the process and returns false, so
                            // RunAsync restarts it after the delay.
                            if (!await ConfigureCloudBridgeAsync(cts.Token))
                            {
                                Log.Warn("Could not configure Cloud Bridge.");
                                Kill(processWrapper);
                                return false;
                            }
                        }

                        cloudBridgeStatisticsPoller.Start();
                        // From here an exit must not cancel cts; WaitForExitAsync detects it
                        // instead, so that ExitCode can be checked.
                        processWrapper.Exited -= exitHandler;
                        Log.Debug($"Cloud Bridge is running.");

                        // False is treated as cancellation of cts, which by now can only come from
                        // the outer token because exitHandler is detached.
                        if (!await processService.WaitForExitAsync(processWrapper, cts.Token))
                        {
                            Log.Debug($"Cloud Bridge process was canceled.");
                            return false;
                        }
                        
                        // Only a nonzero exit sends telemetry with the buffered output lines.
                        if (processWrapper.ExitCode != 0)
                        {
                            Log.Warn($"Cloud Bridge process stopped with exit code {processWrapper.ExitCode}");
                            SendTelemetry(processWrapper.ExitCode);
                            return false;
                        }

                        Log.Debug($"Cloud Bridge process has exited.");
                        return true;
                    }
                    finally
                    {
                        // Runs on every path, including early returns and exceptions, so the
                        // poller stops and the handlers are detached before the wrapper is
                        // disposed.
                        cloudBridgeStatisticsPoller.Stop();
                        processWrapper.OutputDataReceived -= HandleOutputData;
                        processWrapper.ErrorDataReceived -= HandleOutputData;
                        processWrapper.Exited -= exitHandler;
                        processWrapper.EnableRaisingEvents = false;
                    }
                }
            }
        }

        private static void Kill(IProcessWrapper processWrapper)
        {
            // A process that has already ended needs no kill; if it ends between this check and
            // Kill, the resulting InvalidOperationException is logged instead.
            if (processWrapper.HasExited)
            {
                return;
            }

            try
            {
                processWrapper.Kill();
                // Waits at most 5 seconds; a process still running afterwards is not reported.
                processWrapper.WaitForExit(MillisecondsToWaitForExit);
            }
            catch (Win32Exception)
            {
                Log.Warn("Could not exit Cloud Bridge process.");
            }
            catch (InvalidOperationException)
            {
                Log.Warn("Could not exit Cloud Bridge process, the process has already ended.");
            }
        }

        private void HandleOutputData(object sender, DataReceivedEventArgs e)
        {
            // Null or blank lines are dropped; Data is null when a stream closes.
            if (string.IsNullOrWhiteSpace(e.Data))
            {
                return;
            }

            AddLogData(e.Data);
        }

        private void SendTelemetry(int exitCode)
        {
            Log.Debug($"Sending telemetry data.");

            var data = new StringBuilder();

            lock (logDataLock)
            {
                // Drains the whole buffer, so the next failure reports only lines received after
                // this one.
                while (logData.Count > 0)
                {
                    logData.TryDequeue(out var lastLogLine);
                    data.AppendLine(lastLogLine);
                }
            }

            var trackData = TrackData.Create()
                                     .AddErrorMessage(data.ToString())
                                     .AddExitCode(exitCode);
            
            Track.Event(TelemetryCategory.CloudBridge, TelemetryLabel.CloudBridgeFailed, trackData);
        }

        private async Task<bool> ConfigureCloudBridgeAsync(CancellationToken ct)
        {
            Log.Debug($"Configuring Cloud Bridge.");
            var configureResult = true;
            // With no token, or an empty one, configuration is skipped and configureResult stays
            // true.
            if (accessTokenStore.TryGetAccessToken(out string token))
            {
                if (!string.IsNullOrEmpty(token))
                {
                    // The token update is not canceled by ct and its result is ignored;
                    // ConfigureCloudBridgeAsync runs after it.
                    await cloudBridgeService.UpdateAccessTokenAsync(token, CancellationToken.None);

                    configureResult = await cloudBridgeService.ConfigureCloudBridgeAsync(ct);
                }
            }

            // Defaults to (false, null), which counts as success when no refresh happens.
            var reconfigured = default((bool, IReadOnlyList<NorraRiaDeviceInfo>));
            
            if (siteSessionService.InSession && configureResult)
            {
                reconfigured = await refreshCloudBridgeConfigurationService.RefreshDevicesAsync(ct);
            }

            // Success needs configuration to succeed and the refresh not to return true as its
            // first item. For example, in a session with configuration true and a refresh of
            // (true, list), the method returns false, and the process is killed and restarted.
            return !reconfigured.Item1 && configureResult;
        }

        private void AddLogData(string data)
        {
            Log.Info($"CloudBridge: {data}");

            lock (logDataLock)
            {
                logData.Enqueue(data);

                // Trims after each enqueue; for example, a 21st line makes the count 21, then one
                // old line is dropped, leaving 20.
                while (logData.Count > MaxLogLines)
                {
                    logData.TryDequeue(out _);
                }
            }
        }
    }
}
