/*
 * Abstract base of the site schedule notifications; it holds the event type that every derived
 * payload shares.
 */
using CameraCompanion.Configuration.Notifications;

namespace CameraCompanion.Devices.Schedules
{
    public abstract class SiteScheduleNotification
    {
        /// <summary>
        /// Protected, so only derived notifications can be created; the event type is stored as
        /// given.
        /// </summary>
        protected SiteScheduleNotification(NotificationEventType notificationEventType)
        {
            this.NotificationEventType = notificationEventType;
        }

        public NotificationEventType NotificationEventType { get; }
    }
}
