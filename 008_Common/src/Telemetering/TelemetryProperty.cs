/*
 * Names the keys that describe a UI element in telemetry data.
 */
namespace Telemetering;

public enum TelemetryProperty
{
    UIElementSource,
    UIElementType,
    UIElementName,
    UIElementAction,
    UIElementValue
}
