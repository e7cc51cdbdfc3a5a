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
    }
}
