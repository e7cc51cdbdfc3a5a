/*
 * A serializable pair of a TrackData record and its TelemetryLabel, both set only through the
 * constructor.
 */
using Common.Telemetry;
using System;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Persistance.Measuring
{
    [Serializable]
    internal class OfflineTrackData
    {
        public OfflineTrackData(TrackData trackData, TelemetryLabel label)
        {
            TrackData = trackData;
            Label = label;
        }

        public TrackData TrackData { get; }
        public TelemetryLabel Label { get; }
    }
}
