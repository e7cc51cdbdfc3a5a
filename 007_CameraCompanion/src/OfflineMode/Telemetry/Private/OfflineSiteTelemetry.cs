/*
 * Sends a telemetry event when a session starts, reporting whether the current site is found in
 * the offline site cache. Start subscribes to session-change notifications filtered to Started,
 * and each of these runs the report on a thread-pool task. Dispose ends the subscription. For a
 * cached offline site, the event also carries the percentage of devices that have both a username
 * and a password.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.OfflineMode.Private.OfflineSites;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Sites;

using Common.Telemetry;

namespace CameraCompanion.OfflineMode.Telemetry.Private
{
    class OfflineSiteTelemetry : IAutoStartedPlugin, IDisposable
    {
        private readonly ISessionNotifier sessionNotifier;
        private readonly ISiteService siteService;
        private readonly IOfflineSiteCache offlineSiteCache;
        private IDisposable sessionStartedSubscription;

        public OfflineSiteTelemetry(
            ISessionNotifier sessionNotifier,
            ISiteService siteService,
            IOfflineSiteCache offlineSiteCache)
        {
            this.sessionNotifier = sessionNotifier;
            this.siteService = siteService;
            this.offlineSiteCache = offlineSiteCache;
        }

        public void Start()
        {
            // Task.Run moves the async report off the notifier's thread. Nothing awaits the
            // returned task, so FailOnFaulted is attached to it.
            sessionStartedSubscription = sessionNotifier.SessionChanged
                .Where(s => s.SessionNotificationType == SessionNotificationType.Started)
                .Subscribe(_ => System.Threading.Tasks.Task.Run(SendOfflineSiteUsageAsync).FailOnFaulted());
        }

        public void Dispose() => sessionStartedSubscription?.Dispose();

        private async System.Threading.Tasks.Task SendOfflineSiteUsageAsync()
        {
            // With no current site, nothing is tracked for this session.
            if (siteService.TryGetCurrentSite(out var site) is false) return;

            var possibleOfflineSite = await offlineSiteCache.TryGetSiteAsync(site.Id);
            // A cache miss is not an error. It only records OfflineMode as false and skips the
            // ratio.
            var isOfflineSite = possibleOfflineSite.TryGetResult(out var offlineSite);

            var trackData = TrackData.Create().AddSiteId(site.Id).AddOfflineMode(isOfflineSite);
            if (isOfflineSite)
                trackData.AddDeviceUserCreationRatio(CalculateDeviceUserRatioPercentage(offlineSite));

            Track.Event(TelemetryCategory.Service, TelemetryLabel.OfflineSite, trackData);
        }

        private int CalculateDeviceUserRatioPercentage(OfflineSite offlineSite)
        {
            // A site with no devices reports 100, which also keeps the division below from
            // dividing by zero.
            if(offlineSite.Devices.Any() is false)
            {
                return 100;
            }

            // The double cast stops integer division from truncating to 0. For example, 3 of 4
            // configured gives 75, and 2 of 3 gives 66.67, rounded to 67. Halves round to even, so
            // 1 of 8 (12.5) gives 12.
            return (int)Math.Round(offlineSite.Devices.Count(UserIsConfigured) / (double)offlineSite.Devices.Count * 100);
        }

        /// <summary>
        /// Credentials that are null, empty or whitespace count as missing, and both fields must be
        /// present.
        /// </summary>
        bool UserIsConfigured(OfflineDevice d) => !string.IsNullOrWhiteSpace(d.Username) && !string.IsNullOrWhiteSpace(d.Password);
    }
}
