/*
 * Logs the user out of the current site. It records the camera count, raises LoggingOut, removes
 * all cloud bridge devices, ends the site session, then clears cached resolutions and the current
 * site. An optional target site is kept in SwitchingToSite, so the sites page can log in to it on
 * its next entry.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Session;
using CameraCompanion.Telemetry;

namespace CameraCompanion.Sites.LogIn.Private
{
    [SingleInstance]
    internal class LogOutService : ILogOutService
    {
        private readonly IResolutionsService resolutionsService;
        private readonly ISiteSessionService siteSession;
        private readonly ISiteInformationTracker siteInformationTracker;
        private readonly ICloudBridgeService cloudBridgeService;
        private readonly ISiteService siteService;

        public LogOutService(
            IResolutionsService resolutionsService,
            ISiteSessionService siteSession,
            ISiteInformationTracker siteInformationTracker,
            ICloudBridgeService cloudBridgeService,
            ISiteService siteService)
        {
            this.resolutionsService = resolutionsService;
            this.siteSession = siteSession;
            this.siteInformationTracker = siteInformationTracker;
            this.cloudBridgeService = cloudBridgeService;
            this.siteService = siteService;
        }

        public event EventHandler LoggingOut;

        /// <summary>
        /// Read by SitesViewModel.SwitchToSiteAsync and reset to null there after it tries to enter
        /// the site.
        /// </summary>
        public Site SwitchingToSite { get; set; }

        public bool HasLoggedOutAtLeastOnce { get; private set; }

        public async Task LogOutAsync(Site switchingToSite = null)
        {
            // The suffix only marks both log lines when a site switch is requested.
            var suffix = switchingToSite == null ? string.Empty : " (Switching Site)";
            Log.Info("ControlEvent - Logging out" + suffix);
      
            siteInformationTracker.TrackNumberOfCameras();

            // Raised before devices are removed and the session ends, so handlers still see the
            // active session.
            OnLoggingOut();

            // Not cancelable, so logout always waits for device removal before ending the session.
            await cloudBridgeService.RemoveAllDevicesAsync(System.Threading.CancellationToken.None);
            siteSession.EndSession();

            HasLoggedOutAtLeastOnce = true;
            resolutionsService.ClearCacheExcept(null);
            // Stored after the session has ended and before the current site is cleared. Passing
            // null, the default, records that no switch is pending.
            SwitchingToSite = switchingToSite;
            siteService.SetCurrentSite(null);
            Log.Info("Logged out" + suffix);
        }

        private void OnLoggingOut()
        {
            LoggingOut?.Invoke(this, EventArgs.Empty);
        }
    }
}
