namespace CameraCompanion.Configuration.Notifications
{
    /// <summary>
    /// The kinds of device event a user can be notified of; the configuration lists them in this
    /// order.
    /// </summary>
    public enum NotificationEventType
    {
        Vmd,
        FenceGuard,
        LoiteringGuard,
        MotionGuard,
        DoorStation,
        ObjectAnalytics,
        IOEvent
    }
}
