using System;
using System.Collections.ObjectModel;

namespace CameraCompanion.Recordings.Schedules
{
    /// <summary>
    /// A recording schedule that repeats every week: on the given days from the start time to
    /// the end time (an end time past 24 hours ends on the next day).
    /// </summary>
    public class WeeklySchedule
    {
        public WeeklySchedule(string name, TimeSpan startTime, TimeSpan endTime, ReadOnlyCollection<DayOfWeek> days, string id)
        {
            this.Name = name;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.Days = days;
            this.Id = id;
        }

        public string Name { get; }

        public TimeSpan StartTime { get; }

        public TimeSpan EndTime { get; }

        public ReadOnlyCollection<DayOfWeek> Days { get; }

        public string Id { get; }
    }
}
