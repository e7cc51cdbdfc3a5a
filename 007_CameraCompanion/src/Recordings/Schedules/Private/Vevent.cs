/*
 * Holds one event's start, end and weekly recurrence, as produced by Rfc5545VeventConverter.Parse
 * and read by its BuildString. The recurrence must not be null, but start and end are not checked
 * against each other.
 */
using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Schedules.Private
{
    class Vevent
    {
        public Vevent(DateTime startTime, DateTime endTime, VeventWeeklyRecurrence recurrence)
        {
            Parameter.RequiresNotNull(recurrence, nameof(recurrence));

            StartTime = startTime;
            EndTime = endTime;
            Recurrence = recurrence;
        }

        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }

        public VeventWeeklyRecurrence Recurrence { get; private set; }
    }
}
