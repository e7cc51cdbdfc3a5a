/*
 * Mutable record of one schedule id replacement: the old id, the new id, and when the edit
 * happened.
 */
using System;

namespace CameraCompanion.Recordings.Schedules
{
    internal class ScheduleEdit
    {
        public string OldId { get; set; }
        public string NewId { get; set; }
        public DateTime EditTimestamp { get; set; }

        public ScheduleEdit()
        {
        }
    }
}
