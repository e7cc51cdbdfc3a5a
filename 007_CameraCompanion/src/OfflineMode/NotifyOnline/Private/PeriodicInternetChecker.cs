/*
 * Runs a background loop that polls the event service connectivity checker every ten seconds,
 * shows the online notification once a connection appears, and clears it again when the connection
 * is lost. Start launches the loop on the thread pool, and Dispose cancels the shared token
 * source, which reaches both the check and the delay. A local flag makes the show and clear calls
 * fire only on changes, not on every poll.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Event;
using Telvonex.Core;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.ApplicationWindow.NotificationBar;
using CameraCompanion.Common.Delay;
using Common.DependencyInjection;

namespace CameraCompanion.OfflineMode.NotifyOnline.Private
{
    [Offline]
    /// <summary>
    /// A background service that checks if the device is online.
    /// </summary>
    internal class PeriodicInternetChecker : IAutoStartedPlugin
    {
        /// <summary>
        /// Seconds between polls; it is converted with TimeSpan.FromSeconds, so 10 means a ten
        /// second wait.
        /// </summary>
        private const int PollingDelay = 10;

        private readonly IDelayService delayService;
        private readonly INotificationBarService notificationBarService;
        private readonly IOnlineNotificationViewModel onlineNotificationViewModel;
        private readonly IEventServiceConnectivityChecker eventServiceConnectivityChecker;
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public PeriodicInternetChecker(
            IDelayService delayService,
            INotificationBarService notificationBarService,
            IOnlineNotificationViewModel onlineNotificationViewModel,
            IEventServiceConnectivityChecker eventServiceConnectivityChecker)
        {
            this.delayService = delayService;
            this.notificationBarService = notificationBarService;
            this.onlineNotificationViewModel = onlineNotificationViewModel;
            this.eventServiceConnectivityChecker = eventServiceConnectivityChecker;
        }

        public void Dispose()
        {
            cts.Cancel();
            cts.Dispose();
        }

        public void Start()
        {
            // The task is not awaited, so Start returns at once; FailOnFaulted is attached to the
            // task that Task.Run returns.
            Task.Run(() => CheckConnectivityAsync(cts.Token)).FailOnFaulted();
        }

        private async Task CheckConnectivityAsync(CancellationToken ct)
        {
            Log.Info($"Online detector started.");
            try
            {
                // Tracks whether the notification is currently shown, so each state change
                // triggers one show or one clear. Example: polls returning false, true, true,
                // false show it once on the second poll and clear it once on the fourth.
                var handledConnectionNotification = false;
                while (!ct.IsCancellationRequested)
                {
                    var hasConnection = false;
                    try
                    {
                        hasConnection = await eventServiceConnectivityChecker.HasConnectionAsync(ct);
                    }
                    catch (TaskCanceledException)
                    {
                        // Cancellation during the check exits here, without reaching the final
                        // stopped log.
                        return;
                    }
                    catch (HttpRequestException)
                    {
                        // ignore this exception, No connection = false
                    }

                    if (hasConnection && !handledConnectionNotification)
                    {
                        handledConnectionNotification = true;
                        notificationBarService.ShowNotification(onlineNotificationViewModel);
                    }

                    if (!hasConnection && handledConnectionNotification)
                    {
                        handledConnectionNotification = false;
                        notificationBarService.Clear(onlineNotificationViewModel);
                    }

                    // The loop condition rechecks the token after each wait, so a cancelled token
                    // ends the loop even if the wait returns normally.
                    await delayService.WaitAsync(TimeSpan.FromSeconds(PollingDelay), ct);
                }
            }
            catch (OperationCanceledException)
            {
                Log.Debug($"Online detector canceled.");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Online detection failed. {ex}.");
                // Ignore. Not being able to detect if able to connect is nothing the user can do anything about.
                // Just log the error for debugging.
            }

            Log.Info($"Online detector stopped.");
        }
    }
}
