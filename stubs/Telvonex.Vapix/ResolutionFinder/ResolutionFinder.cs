// Stand-in for the maker's Vapix API (Telvonex.Vapix.ResolutionFinder): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.ResolutionFinder
{
    public interface IResolutionFinderClient
    {
        Task<string> GetPrivacyMaskResolutionAsync(VapixDevice device, CancellationToken ct);
    }

    internal class ResolutionFinderClient : IResolutionFinderClient
    {
        public Task<string> GetPrivacyMaskResolutionAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("PrivacyMaskResolution"));
        }
    }
}
