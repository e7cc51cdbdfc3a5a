/*
 * Carries only a session notification type value. It does not derive from Notification, and only
 * this assembly constructs it.
 */
namespace CameraCompanion.Session.Notifications
{
    public class SessionNotification
    {
        internal SessionNotification(SessionNotificationType sessionNotificationType)
        {
            this.SessionNotificationType = sessionNotificationType;
        }

        public SessionNotificationType SessionNotificationType { get; }
    }
}
