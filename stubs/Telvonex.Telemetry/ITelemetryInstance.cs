// Stand-in for the maker's Telvonex.Telemetry library (not part of this commit): where the program
// sends its telemetry events and exceptions.
namespace Telvonex.Telemetry
{
    using System;
    using System.Collections.Generic;

    public interface ITelemetryInstance
    {
        void Event(string category, string label, IDictionary<string, string> properties);

        void Exception(string category, Exception exception, bool isFatal, IDictionary<string, string> properties);

        /// <summary>
        /// True stops sending; false sends again.
        /// </summary>
        void Disable(bool disable);

        /// <summary>
        /// Sends what is queued.
        /// </summary>
        void Flush();
    }
}
