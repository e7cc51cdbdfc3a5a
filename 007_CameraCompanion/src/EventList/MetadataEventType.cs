namespace CameraCompanion.EventList
{
    /// <summary>
    /// The kind of an event from a device's metadata.
    /// </summary>
    public enum MetadataEventType
    {
        Unknown,
        InvalidAccess,
        DoorOpened,
        DoorClosed,
        IOEvent,
        CallAnswered,
        CallMissed,
        Vmd,
        FenceGuard,
        LoiteringGuard,
        MotionGuard,
        ObjectAnalytics
    }
}
