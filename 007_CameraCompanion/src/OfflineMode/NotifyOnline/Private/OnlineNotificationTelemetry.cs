/*
 * Sends one offline-mode telemetry event for the restart notification, carrying a boolean stored
 * under the key InSession; the key text comes from nameof, so renaming the constant changes the
 * reported key.
 */
using Common.Telemetry;

namespace CameraCompanion.OfflineMode.NotifyOnline.Private
{
    internal static class OnlineNotificationTelemetry
    {
        private const string InSession = nameof(InSession);

        public static void SendTrackData(bool restartDuringSession)
        {
            var trackData = TrackData.Create()
                .AddInSession(restartDuringSession);

            Track.Event(TelemetryCategory.OfflineMode, TelemetryLabel.Offline_restart_lens_notification, trackData);
        }

        public static TrackData AddInSession(this TrackData trackData, bool inSession)
        {
            return trackData.Add(InSession, inSession);
        }
    }
}
