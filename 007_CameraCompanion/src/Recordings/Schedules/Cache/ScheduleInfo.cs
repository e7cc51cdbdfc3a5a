/*
 * Pairs a device serial number with the weekly schedules read from it; only code inside the
 * assembly can build one, and Empty creates a separate new list on every call, so two empty
 * instances never share a list.
 */
namespace CameraCompanion.Recordings.Schedules.Cache
{
    using System.Collections.Generic;
    using global::Common;

    public class ScheduleInfo
    {
        internal ScheduleInfo(SerialNumber serialNumber, IList<WeeklySchedule> weeklySchedules)
        {
            this.SerialNumber = serialNumber;
            this.WeeklySchedules = weeklySchedules;            
        }

        public SerialNumber SerialNumber { get; }

        public IList<WeeklySchedule> WeeklySchedules { get; }

        internal static ScheduleInfo Empty(SerialNumber serialNumber)
        {
            return new ScheduleInfo(serialNumber, new List<WeeklySchedule>());
        }
    }
}
