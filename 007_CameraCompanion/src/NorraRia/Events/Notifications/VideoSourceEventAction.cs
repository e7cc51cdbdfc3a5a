namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// What happened to a video source of a device.
    /// </summary>
    public enum VideoSourceEventAction
    {
        Created,
        Updated,
        Deleted
    }
}
