// Stand-in for the maker's Telvonex.UI library (not part of this commit): what a user did with a
// tracked part of the UI.
namespace Telvonex.UI.Telemetry
{
    using System;

    public class UserInteractionEventArgs : EventArgs
    {
        public UserInteractionEventArgs(string telemetryName, string telemetrySource, string telemetryType, Enum actionType, string extraValue)
        {
            this.TelemetryName = telemetryName;
            this.TelemetrySource = telemetrySource;
            this.TelemetryType = telemetryType;
            this.ActionType = actionType;
            this.ExtraValue = extraValue;
        }

        public string TelemetryName { get; }

        public string TelemetrySource { get; }

        public string TelemetryType { get; }

        public Enum ActionType { get; }

        public string ExtraValue { get; }
    }
}
