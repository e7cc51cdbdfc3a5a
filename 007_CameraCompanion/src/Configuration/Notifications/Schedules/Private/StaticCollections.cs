/*
 * Supplies static lists for the schedule settings. These are the seven weekdays in the order of
 * the current culture's week, and the fixed set of predefined schedules. Both properties are
 * filled once when the type is initialized. The culture's first day and the resource strings are
 * therefore read at that moment, and later culture changes are not reflected.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Timeslot = CameraCompanion.Devices.Schedules.Timeslot;
using Time = CameraCompanion.Devices.Schedules.Time;
using Resources = CameraCompanion.Properties.Resources;
using System;

namespace CameraCompanion.Configuration.Notifications.Schedules.Private
{
    internal static class StaticCollections
    {
        static IReadOnlyList<DayOfWeek> GetWeekDays()
        {
            // Enum.GetValues returns all seven DayOfWeek values, Sunday = 0 through Saturday = 6.
            var allValues = Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>();
            var startOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            // Sorts by each day's distance from the culture's first day, and adding 7 keeps the
            // value from going negative. With Monday (1) first, Monday maps to 0, Saturday to 5,
            // and Sunday to (0 - 1 + 7) % 7 = 6, so Sunday comes last. With Sunday first, the enum
            // order stays as it is.
            return allValues.OrderBy(x => ((int)x - (int)startOfWeek + 7) % 7).ToList();
        }

        /// <summary>
        /// Computed once and cached.
        /// </summary>
        public static IReadOnlyList<DayOfWeek> WeekDays { get; } = GetWeekDays();

        /// <summary>
        /// Five schedules, each starting at Time(0, 0) or later and using Time(24, 0) to mean end
        /// of day, which the minutes converter maps to 1440. "Always" covers all seven days in
        /// full, and "Office hours" covers Monday to Friday from 07:00 to 18:00. "Outside office
        /// hours" is the exact complement, built from three timeslots: weekdays 00:00–07:00,
        /// weekdays 18:00–24:00 and the whole weekend. Because it has several slots, it uses the
        /// sequence constructor. "Weekdays" and "Weekends" each cover their days in full.
        /// </summary>
        public static IReadOnlyList<PredefinedSchedule> PredefinedSchedules { get; } = new List<PredefinedSchedule>()
        {
            new PredefinedSchedule(
                Resources.PredefinedSchedules_Always,
                Resources.PredefinedSchedules_Always_Description,
                new Timeslot(
                    new List<DayOfWeek>() { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday },
                    new Time(0, 0),
                    new Time(24, 0))),

            new PredefinedSchedule(
                Resources.PredefinedSchedules_Office_hours,
                Resources.PredefinedSchedules_Office_hours_Description,
                new Timeslot(
                    new List<DayOfWeek>() { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday },
                    new Time(7, 0),
                    new Time(18, 0))),

            new PredefinedSchedule(
                Resources.PredefinedSchedules_Outside_office_hours,
                Resources.PredefinedSchedules_Outside_office_hours_Description,
                new List<Timeslot>()
                {
                    new Timeslot(
                        new List<DayOfWeek>() { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday },
                        new Time(0, 0),
                        new Time(7, 0)),
                    new Timeslot(
                        new List<DayOfWeek>() { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday },
                        new Time(18, 0),
                        new Time(24, 0)),
                    new Timeslot(
                        new List<DayOfWeek>() { DayOfWeek.Saturday, DayOfWeek.Sunday },
                        new Time(0, 0),
                        new Time(24, 0))
                }),

            new PredefinedSchedule(
                Resources.PredefinedSchedules_Weekdays,
                Resources.PredefinedSchedules_Weekdays_Description,
                new Timeslot(
                    new List<DayOfWeek>() { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday },
                    new Time(0, 0),
                    new Time(24, 0))),

            new PredefinedSchedule(
                Resources.PredefinedSchedules_Weekends,
                Resources.PredefinedSchedules_Weekends_Description,
                new Timeslot(
                    new List<DayOfWeek>() { DayOfWeek.Saturday, DayOfWeek.Sunday },
                    new Time(0, 0),
                    new Time(24, 0))),
        };
    }
}
