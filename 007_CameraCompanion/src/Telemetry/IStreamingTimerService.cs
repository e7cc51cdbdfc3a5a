/*
 * Stream timer: create per StreamType with optional custom data, then send and dispose.
 */
using System.Collections.Immutable;

namespace CameraCompanion.Telemetry
{
    interface IStreamingTimerService
    {
        void CreateTimer(StreamType streamType, IImmutableDictionary<string, string> customData = null);
        void SendTelemetryAndDisposeTimer();
    }
}
