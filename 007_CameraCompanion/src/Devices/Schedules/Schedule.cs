/*
 * Immutable description of one notification schedule: its time slots, the event type it applies
 * to, and an optional time zone location that defaults to null. The time slots must not be null.
 */
using System.Collections.Immutable;

using Telvonex.Core.Contracts;

using CameraCompanion.Configuration.Notifications;

namespace CameraCompanion.Devices.Schedules
{
    public class Schedule
    {
        public Schedule(IImmutableList<Timeslot> timeSlots, NotificationEventType notificationEventType, string timeZoneLocation = null)
        {
            Parameter.RequiresNotNull(timeSlots);

            TimeSlots = timeSlots;
            NotificationEventType = notificationEventType;
            TimeZoneLocation = timeZoneLocation;
        }

        public IImmutableList<Timeslot> TimeSlots { get; }

        public NotificationEventType NotificationEventType { get; }

        public string TimeZoneLocation { get; }
    }
}
