// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Event): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Event
{
    public interface IEventsEnabledClient
    {
        Task SetEventsEnabledAsync(VapixDevice device, string cameraSerialNumber, CancellationToken ct);

        Task SetEventsDisabledAsync(VapixDevice device, string cameraSerialNumber, CancellationToken ct);
    }

    internal class EventsEnabledClient : IEventsEnabledClient
    {
        public Task SetEventsEnabledAsync(VapixDevice device, string cameraSerialNumber, CancellationToken ct)
        {
            DeviceHost.Authorized(device).Save("EventsEnabled:" + cameraSerialNumber, true);
            return Task.CompletedTask;
        }

        public Task SetEventsDisabledAsync(VapixDevice device, string cameraSerialNumber, CancellationToken ct)
        {
            DeviceHost.Authorized(device).Save("EventsEnabled:" + cameraSerialNumber, false);
            return Task.CompletedTask;
        }
    }
}
