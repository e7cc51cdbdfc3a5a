/*
 * Schedule-deletion payload that carries only the event type, since no schedule remains to attach.
 */
using CameraCompanion.Configuration.Notifications;

namespace CameraCompanion.Devices.Schedules
{
    public class SiteScheduleDeletedNotification : SiteScheduleNotification
    {
        public SiteScheduleDeletedNotification(NotificationEventType notificationEventType)
            : base(notificationEventType)
        {
        }
    }
}
