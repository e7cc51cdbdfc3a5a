/*
 * Reads the system default time zone once at construction and exposes its iCalendar location
 * string for building schedules.
 */
using Ical.Net.CalendarComponents;

using NodaTime;

namespace CameraCompanion.Devices.Schedules.Private
{
    internal class TimeZoneService : ITimeZoneService
    {
        public string LocalTimeZoneLocation { get; }

        public TimeZoneService()
        {
            var tz = new VTimeZone(DateTimeZoneProviders.Bcl.GetSystemDefault().Id);
            LocalTimeZoneLocation = tz.Location;
        }
    }
}
