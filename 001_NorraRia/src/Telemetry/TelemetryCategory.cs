namespace NorraRia.Telemetry
{
    /// <summary>
    /// The kind of a telemetry notification.
    /// </summary>
    public enum TelemetryCategory
    {
        Usage,
        Error,
        Connect,
        Camera
    }
}
