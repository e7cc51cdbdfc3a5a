/*
 * Sends one telemetry control event for saving a site's configuration. The site id is checked
 * first, then a track payload is built with the site id, the offline mode flag, a fixed location
 * and whether the configuration succeeded. The payload is reported under the
 * save-site-configuration label.
 */
namespace CameraCompanion.Configuration.Private.Sites.Private
{
    using Telvonex.Core.Contracts;
    using global::Common.Telemetry;
    using OfflineMode.Telemetry;

    internal static class OfflineModeSaveSiteTelemetry
    {
        /// <summary>
        /// nameof yields the literal text ConfigurationWorkspace, which is sent as the event's
        /// location.
        /// </summary>
        private const string ConfigurationWorkspace = nameof(ConfigurationWorkspace);

        public static void SendTrackData(string siteId, bool enabled, bool configurationSucceeded)
        {
            Parameter.RequiresNotNullOrWhiteSpace(siteId);

            var track = TrackData.Create()
                                 .AddSiteId(siteId)
                                 .AddOfflineMode(enabled)
                                 .AddLocation(ConfigurationWorkspace)
                                 .AddConfigurationSucceeded(configurationSucceeded);

            Track.Event(TelemetryCategory.ControlEvent, TelemetryLabel.SaveSiteConfiguration, track);
        }
    }
}
