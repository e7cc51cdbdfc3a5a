/*
 * Synchronizes the current site into offline storage in the background. Runs are started and
 * stopped by the session-start and session-ending subscriptions that the base class receives. A
 * run does nothing when the app is already in offline mode or when no current site is selected.
 * Any non-fatal failure is logged and not rethrown, so a failed sync never ends the session flow.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Session.Subscriptions;
using CameraCompanion.Sites;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.OfflineMode.Private.OfflineSites
{
    /// <summary>
    /// A single shared instance keeps one runner per process, so each session event starts only one
    /// synchronization.
    /// </summary>
    [SingleInstance]
    internal class OfflineSiteSynchronizerRunner : TaskAutoStarterBase<SessionNotification>
    {
        private readonly IOfflineSiteSynchronizer offlineSiteSynchronizer;
        private readonly ISiteService siteService;
        private readonly IOfflineState offlineState;

        public OfflineSiteSynchronizerRunner(
            ISessionStartedSubscription sessionStartedSubscription,
            ISessionEndingSubscription sessionEndingSubscription,
            IOfflineSiteSynchronizer offlineSiteSynchronizer,
            ISiteService siteService,
            IOfflineState offlineState) 
            : base(sessionStartedSubscription, sessionEndingSubscription)
        {
            this.offlineSiteSynchronizer = offlineSiteSynchronizer;
            this.siteService = siteService;
            this.offlineState = offlineState;
        }

        protected override Task RunAsync(CancellationToken ct)
        {
            // In offline mode there is nothing reachable to synchronize from, so the method
            // returns a completed task at once.
            if (offlineState.IsOfflineMode)
            {
                return Task.CompletedTask;
            }

            // The work runs inside a logging context, so every message below is grouped under the
            // same context.
            return Log.Context(async () =>
            {
                if (!siteService.TryGetCurrentSite(out var site))
                {
                    return;
                }

                Log.Info($"Updating site with id {site.Id}.");

                try
                {
                    var response = await offlineSiteSynchronizer.SynchronizeAsync(site.Id, site.Name, ct);
                    if (!response.Success)
                    {
                        Log.Warn($"Update failed for {site.Id}.");
                    }
                }
                catch (OperationCanceledException)
                {
                    Log.Debug($"Saving offline sites with id  {site.Id} was cancelled.");
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to update offline site with id {site.Id}. {e}.");
                }
            });
        }
    }
}
