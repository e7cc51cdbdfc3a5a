/*
 * Converts a Schedule to an iCalendar string and back. CreateCalendar turns each timeslot into one
 * event that recurs weekly on that slot's days. TryParseCalendar loads such text and rebuilds
 * timeslots through CreateSchedule. The schedule's time zone goes out on each event's DtStamp, and
 * on parsing it is read back from the first event's DtStamp.
 */
namespace CameraCompanion.Wrappers.IcalNet.Private {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using CameraCompanion.Configuration.Notifications;
    using CameraCompanion.Devices.Schedules;
    using CameraCompanion.Wrappers.IcalNet;
    using Ical.Net;
    using Ical.Net.CalendarComponents;
    using Ical.Net.DataTypes;
    using Ical.Net.Serialization;
    using System.Collections.Immutable;
    using Telvonex.Core.Logging;

    internal class IcalNetWrapper : IIcalNetWrapper {

        public string CreateCalendar(Schedule schedule) {
            Parameter.RequiresNotNull(schedule);

            // Each timeslot is paired with a weekly rule whose ByDay lists its days, so a slot on
            // Monday and Wednesday becomes one event recurring on both days.
            var calendarEvents = schedule.TimeSlots.Select(t => new {
                t,
                recurrenceRule = new RecurrencePattern(FrequencyType.Weekly) {
                    ByDay = t.Days.Select(d => new WeekDay(d)).ToList()
                }
            }).Select(a => {
                var calendarEvent = new CalendarEvent {
                    Start = new CalDateTime(a.t.Start.ParseTime(), schedule.TimeZoneLocation),
                    End = new CalDateTime(a.t.End.ParseTime(), schedule.TimeZoneLocation),
                    RecurrenceRules = new List<RecurrencePattern>() { a.recurrenceRule },
                    DtStamp = new CalDateTime(DateTime.Now, schedule.TimeZoneLocation)
                    
                };

                return calendarEvent;
            });

            var calendar = new Calendar();
            calendar.Events.AddRange(calendarEvents);
            return new CalendarSerializer().SerializeToString(calendar);
        }

        public bool TryParseCalendar(string serializedCalendar, NotificationEventType notificationEventType,
            out Schedule schedule) {
            Parameter.RequiresNotNull(serializedCalendar);

            schedule = null;
            // Empty or whitespace text counts as a valid empty schedule, built without a time
            // zone.
            if (string.IsNullOrWhiteSpace(serializedCalendar)) {
                schedule = new Schedule(ImmutableArray<Timeslot>.Empty, notificationEventType);
                return true;
            }
            Calendar calendar;

            try {
                calendar = Calendar.Load(serializedCalendar);   
            } catch (Exception e) when (e.IsNotFatal()) {
                Log.Error($"Could not parse site schedule for {notificationEventType}");
                return false;
            }

            
            schedule = CreateSchedule(calendar, notificationEventType);
            return true;
        }

        private static Schedule CreateSchedule(Calendar calendar, NotificationEventType notificationEventType) {
            // The time zone comes only from the first event and is null when there are no events.
            var timezone = calendar.Events.FirstOrDefault()?.DtStamp.TimeZoneName;
            Log.Info($"Parsed calendar with time zone: {timezone}");
            return new Schedule(calendar.Events
                .Select(e => new { e, start = e.Start.ParseTime() })
                .Select(a => new { a, end = a.e.End.Hour == 0 && a.e.End.Minute == 0 ?
                new Time(24, 0) : a.e.End.ParseTime()})
                .Select(a => new {
                    das = a, days = a.a.e.RecurrenceRules.First().ByDay.Select(rr => rr.DayOfWeek)
                })
                .Select(a => new Timeslot(a.days, a.das.a.start, a.das.end)).ToImmutableArray()
            , notificationEventType, timezone);
        }

    }
}
