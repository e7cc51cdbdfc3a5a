/*
 * Announces changed data for a session device; only this assembly can create one.
 */
namespace CameraCompanion.Session.Notifications
{
    public class SessionDeviceUpdatedNotification : SessionDeviceNotification
    {
        internal SessionDeviceUpdatedNotification(SessionDevice sessionDevice) : base(sessionDevice) { }
    }
}
