/*
 * Immutable telemetry message: a read-only collection of name-value pairs plus a category and a
 * label. The collection is stored as it is passed in.
 */
using System.Collections.Generic;

namespace NorraRia.Telemetry
{
    public class TelemetryNotification
    {
        public TelemetryNotification(IReadOnlyCollection<(string name, string value)> dataToTrack, TelemetryCategory category, string label)
        {
            DataToTrack = dataToTrack;
            Category = category;
            Label = label;
        }

        public IReadOnlyCollection<(string name, string value)> DataToTrack { get; }

        public TelemetryCategory Category { get; }
        public string Label { get; }
    }
}
