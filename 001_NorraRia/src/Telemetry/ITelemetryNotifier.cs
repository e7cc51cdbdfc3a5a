using System;

namespace NorraRia.Telemetry
{
    /// <summary>
    /// The telemetry this library sends, for the program to forward.
    /// </summary>
    public interface ITelemetryNotifier
    {
        IObservable<TelemetryNotification> TelemetryEvent { get; }
    }
}
