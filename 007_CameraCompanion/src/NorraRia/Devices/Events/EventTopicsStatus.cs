namespace CameraCompanion.NorraRia.Devices.Events
{
    /// <summary>
    /// Whether a device holds the event topics of a notification type (Unknown when its topics could not be read).
    /// </summary>
    public enum EventTopicsStatus
    {
        Unknown,
        NoTopics,
        HasTopics
    }
}
