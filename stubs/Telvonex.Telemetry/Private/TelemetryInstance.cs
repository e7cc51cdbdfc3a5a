// Stand-in for the maker's Telvonex.Telemetry library (not part of this commit): the telemetry
// service is not rebuilt, so events and exceptions go to the program's log while sending is enabled;
// nothing is queued, so Flush has nothing left to send.
namespace Telvonex.Telemetry.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    [SingleInstance]
    internal class TelemetryInstance : ITelemetryInstance
    {
        private volatile bool disabled;

        public void Event(string category, string label, IDictionary<string, string> properties)
        {
            if (!this.disabled)
            {
                Log.Info("Telemetry event {0}/{1} {2}", category, label, Format(properties));
            }
        }

        public void Exception(string category, Exception exception, bool isFatal, IDictionary<string, string> properties)
        {
            if (!this.disabled)
            {
                Log.Info("Telemetry {0} exception in {1}: {2} {3}", isFatal ? "fatal" : "nonfatal", category, exception, Format(properties));
            }
        }

        public void Disable(bool disable)
        {
            this.disabled = disable;
        }

        public void Flush()
        {
        }

        private static string Format(IDictionary<string, string> properties)
        {
            return properties == null ? string.Empty : string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
        }
    }
}
