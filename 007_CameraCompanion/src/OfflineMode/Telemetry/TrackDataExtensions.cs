/*
 * Gives fluent helpers that each add one named key to a TrackData and return what Add returns, so
 * calls can be chained. The key names are private constants, which keeps them the same for every
 * caller.
 */
using CameraCompanion.Telemetry;
using Common.Telemetry;

namespace CameraCompanion.OfflineMode.Telemetry
{
    public static class TrackDataExtensions
    {
        const string SiteId = "SiteId";
        const string OfflineMode = "OfflineMode";
        const string Location = "Location";
        const string ConfigurationSucceeded = "ConfigurationSucceeded";
        const string DeviceUserCreatedRatio = "DeviceUserCreatedRatio";

        public static TrackData AddDeviceUserCreationRatio(this TrackData trackData, int offlineDeviceUserRatio) =>
            trackData.Add(DeviceUserCreatedRatio, offlineDeviceUserRatio);

        public static TrackData AddLocation(this TrackData trackData, string location) => 
            trackData.Add(Location, location);

        /// <summary>
        /// The raw site id is never stored. Only the Value of the id that
        /// TelemetryGuidAnonymizer.GenerateId produces goes under SiteId.
        /// </summary>
        public static TrackData AddSiteId(this TrackData trackData, string siteId) =>
            trackData.Add(SiteId, TelemetryGuidAnonymizer.GenerateId(siteId).Value);

        public static TrackData AddOfflineMode(this TrackData trackData, bool enabled) => 
            trackData.Add(OfflineMode, enabled);

        public static TrackData AddConfigurationSucceeded(this TrackData trackData, bool result) =>
            trackData.Add(ConfigurationSucceeded, result);
    }
}
