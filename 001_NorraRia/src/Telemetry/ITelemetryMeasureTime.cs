using System.Runtime.CompilerServices;

namespace NorraRia.Telemetry
{
    /// <summary>
    /// Times one call and sends the time with its parameters as a telemetry notification.
    /// </summary>
    internal interface ITelemetryMeasureTime
    {
        void Start([CallerMemberName] string methodName = null);

        void Stop();

        void AddParameter(string name, string value);

        void Send();
    }
}
