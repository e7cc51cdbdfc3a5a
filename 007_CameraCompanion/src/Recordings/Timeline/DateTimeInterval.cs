/*
 * Holds a span of time from an inclusive start to an exclusive end, compared by value on both
 * ends.
 */
using System;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Timeline
{
    public class DateTimeInterval
    {
        public DateTimeInterval()
            : this(DateTime.MinValue, DateTime.MaxValue)
        {
        }

        public DateTimeInterval(DateTime start, DateTime end)
        {
            // Equal times fail this condition, as does a reversed pair.
            Parameter.Requires(start < end, "The start time must occur before the end time.");

            Start = start;
            End = end;
        }

        public DateTime Start { get; }

        public DateTime End { get; }

        public TimeSpan Duration => this.End - this.Start;

        public static bool operator ==(DateTimeInterval interval1, DateTimeInterval interval2)
        {
            // Compare object references
            if (ReferenceEquals(interval1, interval2))
            {
                return true;
            }

            // Check if either of the objects is null
            if (Equals(interval1, null) || Equals(interval2, null))
            {
                // Reached when exactly one side is null, because both null was already handled by
                // ReferenceEquals. Static object.Equals is used for the null test since == null
                // would call this operator again.
                return false;
            }

            return interval1.End == interval2.End && interval1.Start == interval2.Start;
        }

        public static bool operator !=(DateTimeInterval interval1, DateTimeInterval interval2)
        {
            return !(interval1 == interval2);
        }

        /// <summary>
        /// The interval is half-open: from 10:00 to 11:00, 10:00 is contained and 11:00 is not.
        /// </summary>
        public bool Contains(DateTime dateTime) => Start <= dateTime && dateTime < End;

        public override bool Equals(object obj)
        {
            // A non-interval argument becomes null through as, so the result is false.
            return this == obj as DateTimeInterval;
        }

        public override int GetHashCode()
        {
            // Equal intervals share Start and End, so their XORed hashes match.
            return Start.GetHashCode() ^ End.GetHashCode();
        }

        public override string ToString() =>
            string.Format(
                CultureInfo.InvariantCulture,
                "Start: {0:yyyy-MM-dd HH:mm:ss} ({1}), End: {2:yyyy-MM-dd HH:mm:ss} ({3})",
                Start,
                Start.Kind,
                End,
                End.Kind);
    }
}
