/*
 * Extension methods that add offline-mode telemetry fields to a TrackData. Each stores its value
 * under a key equal to the name of a private constant and returns the result of Add, so calls can
 * be chained, as in TrackData.Create().AddIsRestartOffline(true).AddVersion(v).
 */
using Common.Telemetry;

namespace CameraCompanion.OfflineMode.OfflineTelemetry
{
    public static class TrackDataExtensions
    {
        /// <summary>
        /// Each key is produced by nameof, so the text sent is the constant's name exactly as
        /// written; renaming a constant changes the reported field name.
        /// </summary>
        private const string IsEnterOfflineSite = nameof(IsEnterOfflineSite);
        private const string IsRestartOffline = nameof(IsRestartOffline);
        private const string NumberOfInvalidCredentials = nameof(NumberOfInvalidCredentials);
        private const string NumberOfInaccesibleDevices = nameof(NumberOfInaccesibleDevices);
        private const string OfflineTimeStamp = nameof(OfflineTimeStamp);
        private const string StackTrace = nameof(StackTrace);
        private const string TypeOfException = nameof(TypeOfException);
        private const string Version = nameof(Version);

        public static TrackData AddIsEnterOfflineSite(this TrackData trackData, bool isEnterOfflineSite)
        {
            return trackData.Add(IsEnterOfflineSite, isEnterOfflineSite);
        }

        public static TrackData AddIsRestartOffline(this TrackData trackData, bool isRestartOffline)
        {
            return trackData.Add(IsRestartOffline, isRestartOffline);
        }

        /// <summary>
        /// Counts are unsigned, so callers cannot pass negative values.
        /// </summary>
        public static TrackData AddNumberOfInvalidCredentials(this TrackData trackData, uint numberOfInvalidCredentials)
        {
            return trackData.Add(NumberOfInvalidCredentials, numberOfInvalidCredentials);
        }

        public static TrackData AddNumberOfInaccessibleDevices(this TrackData trackData, uint numberOfInaccesibleDevices)
        {
            return trackData.Add(NumberOfInaccesibleDevices, numberOfInaccesibleDevices);
        }

        /// <summary>
        /// The timestamp is passed as a string, so its format is chosen by the caller.
        /// </summary>
        public static TrackData AddOfflineTimeStamp(this TrackData trackData, string offlineTimeStamp)
        {
            return trackData.Add(OfflineTimeStamp, offlineTimeStamp);
        }

        public static TrackData AddStackTrace(this TrackData trackData, string stackTrace)
        {
            return trackData.Add(StackTrace, stackTrace);
        }

        /// <summary>
        /// The argument is stored under the TypeOfException key, whatever text the caller passes.
        /// </summary>
        public static TrackData AddTypeOfException(this TrackData trackData, string exceptionMessage)
        {
            return trackData.Add(TypeOfException, exceptionMessage);
        }

        public static TrackData AddVersion(this TrackData trackData, string version)
        {
            return trackData.Add(Version, version);
        }
    }
}
