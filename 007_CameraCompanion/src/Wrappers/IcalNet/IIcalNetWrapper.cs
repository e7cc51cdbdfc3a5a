/*
 * Serializes a Schedule to an iCalendar string and parses one back through the Try pattern for a
 * NotificationEventType.
 */
namespace CameraCompanion.Wrappers.IcalNet
{
    using CameraCompanion.Configuration.Notifications;
    using CameraCompanion.Devices.Schedules;

    internal interface IIcalNetWrapper
    {
        string CreateCalendar(Schedule schedule);
        bool TryParseCalendar(string serializedCalendar, NotificationEventType notificationEventType, out Schedule schedule);
    }
}
