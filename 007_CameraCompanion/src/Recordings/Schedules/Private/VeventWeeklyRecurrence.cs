using System;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Schedules.Private
{
    /// <summary>
    /// Lists the weekdays an event repeats on.
    /// </summary>
    class VeventWeeklyRecurrence : IEquatable<VeventWeeklyRecurrence>
    {
        public VeventWeeklyRecurrence(ReadOnlyCollection<DayOfWeek> days)
        {
            Parameter.RequiresNotNull(days, nameof(days));

            // The days are wrapped in a new read-only view, so the stored collection is not the
            // same instance the caller passed in.
            this.Days = new ReadOnlyCollection<DayOfWeek>(days);
        }

        public ReadOnlyCollection<DayOfWeek> Days { get; private set; }

        public bool Equals(VeventWeeklyRecurrence other)
        {
            // True when every day in this instance also appears in the other, so a subset compares
            // equal; e.g. {Mon} equals {Mon, Tue}, but not the reverse.
            return this.Days.ToList().Intersect(other.Days).Count() == this.Days.Count;
        }
    }
}
