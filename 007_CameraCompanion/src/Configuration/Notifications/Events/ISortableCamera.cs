using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Notifications.Events
{
    /// <summary>
    /// One camera's row for a single notification event type: name, snapshot, on/off state and error,
    /// kept in sync with device topic changes.
    /// </summary>
    internal interface ISortableCamera
    {
        CameraId CameraId { get; }
    }
}
