using System.Collections.Generic;
using Common.Telemetry;
using Telemetering;

namespace Common.Telemetering
{
    /// <summary>
    /// Records an interaction with a UI element, as the UI library reports it, as a telemetry event
    /// named after the element.
    /// </summary>
    public static class UserInteractionTelemetry
    {
        public static void PageView(string name, string source, string type, string action, string value)
        {
            Track.Event(TelemetryCategory.UserInteraction, name, new Dictionary<string, string>
            {
                { TelemetryProperty.UIElementName.ToString(), name },
                { TelemetryProperty.UIElementSource.ToString(), source },
                { TelemetryProperty.UIElementType.ToString(), type },
                { TelemetryProperty.UIElementAction.ToString(), action },
                { TelemetryProperty.UIElementValue.ToString(), value }
            });
        }
    }
}
