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
            // True when both instances hold the same set of days, regardless of order or repeats;
            // e.g. {Mon} does not equal {Mon, Tue}, either way round.
            return !this.Days.Except(other.Days).Any() && !other.Days.Except(this.Days).Any();
        }
    }
}
