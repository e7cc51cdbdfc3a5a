// Stand-in for the maker's Vapix API (Telvonex.Vapix.LightControl): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.LightControl
{
    public interface ILightControlClient
    {
        Task<bool> GetIsLightOnAsync(VapixDevice device, CancellationToken ct);

        Task TurnLightOffAsync(VapixDevice device, CancellationToken ct);

        Task TurnLightOnAsync(VapixDevice device, int lightLevel, CancellationToken ct);
    }

    internal class LightControlClient : ILightControlClient
    {
        public Task<bool> GetIsLightOnAsync(VapixDevice device, CancellationToken ct)
        {
            return Task.FromResult(DeviceHost.Authorized(device).Load("IsLightOn", false));
        }

        public Task TurnLightOffAsync(VapixDevice device, CancellationToken ct)
        {
            DeviceHost.Authorized(device).Save("IsLightOn", false);
            return Task.CompletedTask;
        }

        public Task TurnLightOnAsync(VapixDevice device, int lightLevel, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("IsLightOn", true);
            state.Save("LightLevel", lightLevel);
            return Task.CompletedTask;
        }
    }
}
