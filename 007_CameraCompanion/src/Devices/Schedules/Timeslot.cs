/*
 * Mutable slot holding a set of days plus a start and end time. The parameterless constructor
 * covers all seven days from 00:00 to 24:00, a whole-week always-on slot. The other constructor
 * stores its arguments without checks.
 */
using System;
using System.Collections.Generic;

namespace CameraCompanion.Devices.Schedules
{
    public class Timeslot
    {
        public Timeslot()
        {
            Days = (DayOfWeek[])Enum.GetValues(typeof(DayOfWeek));
            Start = new Time(0, 0);
            End = new Time(24, 0);
        }

        public Timeslot(IEnumerable<DayOfWeek> days, Time start, Time end)
        {
            Days = days;
            Start = start;
            End = end;
        }

        public IEnumerable<DayOfWeek> Days
        {
            get;
            set;
        }

        public Time Start
        {
            get;
            set;
        }

        public Time End
        {
            get;
            set;
        }
    }
}
