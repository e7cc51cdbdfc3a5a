/*
 * Immutable pair of a camera and a notification event type, from which EventsCameraViewModel's
 * constructor takes the camera it shows and the event type it toggles.
 */
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Notifications.Events.Private.ViewModels;

internal sealed class EventsCameraViewModelParameters
{
    public EventsCameraViewModelParameters(Camera camera, NotificationEventType notificationEventType)
    {
        Camera = camera;
        NotificationEventType = notificationEventType;
    }

    public Camera Camera { get; }

    public NotificationEventType NotificationEventType { get; }
}
