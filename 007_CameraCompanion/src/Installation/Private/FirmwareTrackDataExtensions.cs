/*
 * Extension methods that add installation id and reason entries to a TrackData telemetry payload
 * and return it, so they can be chained with the other Add calls.
 */
using System;
using Common.Telemetry;

namespace CameraCompanion.Installation.Private
{
    internal static class FirmwareTrackDataExtensions
    {
        private const string InstallationId = "Installation id";
        private const string Reason = "Reason";

        public static TrackData AddInstallationId(this TrackData trackData, Guid installationId)
        {
            return trackData.Add(InstallationId, installationId.ToString());
        }

        public static TrackData AddReason(this TrackData trackData, string reason)
        {
            // A null, empty or whitespace-only reason is recorded as "Unknown", so the key is
            // still added with a value.
            return trackData.Add(Reason, string.IsNullOrWhiteSpace(reason) ? "Unknown" : reason);
        }
    }
}
