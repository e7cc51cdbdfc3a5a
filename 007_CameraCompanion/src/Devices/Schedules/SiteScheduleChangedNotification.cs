/*
 * Immutable event payload for a site schedule change: it pairs the notification event type kept by
 * the base class with the changed schedule.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Configuration.Notifications;

namespace CameraCompanion.Devices.Schedules
{
    public class SiteScheduleChangedNotification : SiteScheduleNotification
    {
        public SiteScheduleChangedNotification(NotificationEventType notificationEventType, Schedule schedule)
            : base(notificationEventType)
        {
            // The schedule is checked before it is stored, so a built instance is not meant to
            // carry a null schedule.
            Parameter.RequiresNotNull(schedule);

            this.Schedule = schedule;
        }

        public Schedule Schedule { get; }
    }
}
