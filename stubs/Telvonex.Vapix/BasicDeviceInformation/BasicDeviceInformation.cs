// Stand-in for the maker's Vapix API (Telvonex.Vapix.BasicDeviceInformation): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.BasicDeviceInformation
{
    public interface IBasicDeviceInformationClient
    {
        Task<IDictionary<string, string>> GetAllPropertiesAsync(VapixDevice device, CancellationToken ct);
    }

    internal class BasicDeviceInformationClient : IBasicDeviceInformationClient
    {
        public Task<IDictionary<string, string>> GetAllPropertiesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<IDictionary<string, string>>("IDictionary<string, string>"));
        }
    }
}
