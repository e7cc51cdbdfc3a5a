/*
 * Times one operation and publishes the timing, with extra name-value pairs, as a usage telemetry
 * notification. Callers call Start, then Stop, add parameters whenever they like, and finally call
 * Send. Send appends the elapsed milliseconds and hands the whole list to the telemetry publisher
 * under the instance's label.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using NorraRia.Extensions;

namespace NorraRia.Telemetry.Private
{
    internal class TelemetryMeasureTime : ITelemetryMeasureTime
    {
        private readonly ITelemetryPublisher telemetryPublisher;
        private readonly string telemetryLabel;
        private readonly Stopwatch stopWatch;
        private readonly List<(string Name, string Value)> dataToTrack = new List<(string Name, string Value)>();


        public TelemetryMeasureTime(ITelemetryPublisher telemetryPublisher, string telemetryLabel)
        {
            this.telemetryPublisher = telemetryPublisher;
            this.telemetryLabel = telemetryLabel;
            this.stopWatch = new Stopwatch();
        }

        public void Start([CallerMemberName] string methodName = null)
        {
            // nameof(methodName) is the literal "methodName", so the entry is recorded as
            // ("MethodName", the caller's member name).
            this.dataToTrack.Add((nameof(methodName).FirstCharToUpper(), methodName));
            this.stopWatch.Start();
        }

        public void Stop()
        {
            this.stopWatch.Stop();
        }

        public void AddParameter(string name, string value)
        {
            this.dataToTrack.Add((name, value));
        }

        public void Send()
        {
            TrackData(this.stopWatch.ElapsedMilliseconds);
        }

        private void TrackData(long elapsedMilliseconds)
        {
            // The notification receives this same list. Each further Send appends another
            // ElapsedMilliseconds entry to it.
            this.dataToTrack.Add((nameof(elapsedMilliseconds).FirstCharToUpper(), elapsedMilliseconds.ToString(CultureInfo.InvariantCulture)));
            
            telemetryPublisher.Notify(new TelemetryNotification(this.dataToTrack, TelemetryCategory.Usage,
                telemetryLabel));
        }
    }
}
