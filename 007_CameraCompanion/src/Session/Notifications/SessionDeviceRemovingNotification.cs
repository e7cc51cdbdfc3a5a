/*
 * Announces a device being removed; unlike its siblings, its constructor is public.
 */
namespace CameraCompanion.Session.Notifications;

public class SessionDeviceRemovingNotification : SessionDeviceNotification
{
    public SessionDeviceRemovingNotification(SessionDevice sessionDevice) : base(sessionDevice)
    {
    }
}
