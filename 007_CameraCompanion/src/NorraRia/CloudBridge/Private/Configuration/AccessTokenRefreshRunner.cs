/*
 * Runs the access token refresher as a background task for the life of this plugin. Start launches
 * the refresher with a new cancellation source unless the app is in offline mode. Dispose cancels
 * that source and blocks until the task ends. The task and its source are the only state shared
 * between the two calls, so Dispose does nothing harmful if Start never ran or returned early for
 * offline mode.
 */
namespace CameraCompanion.NorraRia.CloudBridge.Private.Configuration
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using ApplicationStartup.Services;
    using global::NorraRia.CloudBridge.Configuration;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using OfflineMode;

    [SingleInstance]
    internal class AccessTokenRefreshRunner : IAutoStartedPlugin, IDisposable
    {
        private readonly IAccessTokenRefresher accessTokenRefresher;
        private readonly IOfflineState offlineState;
        private Task runnerTask;
        private CancellationTokenSource cts;

        public AccessTokenRefreshRunner(
            IAccessTokenRefresher accessTokenRefresher,
            IOfflineState offlineState)
        {
            this.accessTokenRefresher = accessTokenRefresher;
            this.offlineState = offlineState;
        }

        public void Start()
        {
            if (this.offlineState.IsOfflineMode)
            {
                Log.Info($"Not running, offline mode.");
                return;
            }

            Log.Debug("Starting access token refresher.");
            this.cts = new CancellationTokenSource();
            this.runnerTask = this.accessTokenRefresher.StartAsync(this.cts.Token);
            this.runnerTask.FailOnFaulted();
        }

        public void Dispose()
        {
            Log.Debug($"Cancelling access token refresher.");

            // Cancel before waiting; without it, the Wait below would block until the refresher
            // stopped on its own.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;
            Log.Debug($"Waiting for runner task.");

            try
            {
                this.runnerTask?.Wait();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Debug($"Exception when waiting for runner task: {ex.Message}");
            }

            Log.Debug($"Runner task completed.");
        }
    }
}
