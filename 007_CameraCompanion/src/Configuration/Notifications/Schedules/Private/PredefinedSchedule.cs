/*
 * Holds a named, described schedule made of one or more timeslots, used as a ready-made choice in
 * the notification schedule settings. The single-timeslot constructor wraps its argument in a
 * one-element list. The other constructor requires the sequence to contain at least one element,
 * so every instance has at least one timeslot.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.Schedules;

namespace CameraCompanion.Configuration.Notifications.Schedules.Private
{
    internal class PredefinedSchedule
    {
        public PredefinedSchedule(string name, string description, Timeslot timeslot)
        {
            Parameter.RequiresNotNull(name);
            Parameter.RequiresNotNull(description);
            Parameter.RequiresNotNull(timeslot);
            Name = name;
            Description = description;
            Timeslots = new List<Timeslot>() { timeslot };
        }

        public PredefinedSchedule(string name, string description, IEnumerable<Timeslot> timeslots)
        {
            Parameter.RequiresNotNull(name);
            Parameter.RequiresNotNull(description);
            // Any() enumerates the sequence once, and a null sequence makes Any() throw
            // ArgumentNullException. The sequence is then kept by reference, not copied, so later
            // reads see whatever the caller's collection contains at that time.
            Parameter.Requires(timeslots.Any());
            Name = name;
            Description = description;
            Timeslots = timeslots;
        }

        public string Name { get; }
        public string Description { get; }
        public IEnumerable<Timeslot> Timeslots { get; }
    }
}
