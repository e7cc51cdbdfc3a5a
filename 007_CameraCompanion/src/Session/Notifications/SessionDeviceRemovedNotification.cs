/*
 * Announces a device removed from the session; only this assembly can create one.
 */
namespace CameraCompanion.Session.Notifications
{
    public class SessionDeviceRemovedNotification : SessionDeviceNotification
    {
        internal SessionDeviceRemovedNotification(SessionDevice sessionDevice) : base(sessionDevice) { }
    }
}
