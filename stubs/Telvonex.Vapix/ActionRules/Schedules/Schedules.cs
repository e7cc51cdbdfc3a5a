// Stand-in for the maker's Vapix API (Telvonex.Vapix.ActionRules.Schedules): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.ActionRules.Schedules
{
    public class Schedule
    {
        public Schedule(string id, string name, string scheduleDefinition)
        {
            this.Id = id;
            this.Name = name;
            this.ScheduleDefinition = scheduleDefinition;
        }

        public string Id { get; internal set; }

        public string Name { get; }

        /// <summary>The recurrence, as an iCalendar (RFC 5545) event.</summary>
        public string ScheduleDefinition { get; }
    }
}
