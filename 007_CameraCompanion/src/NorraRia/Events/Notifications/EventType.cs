namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// What happened to the resource a cloud event is about.
    /// </summary>
    public enum EventType
    {
        Unknown,
        Created,
        Deleted,
        Renamed,
        Completed,
        Failed
    }
}
