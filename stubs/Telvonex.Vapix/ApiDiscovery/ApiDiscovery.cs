// Stand-in for the maker's Vapix API (Telvonex.Vapix.ApiDiscovery): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.ApiDiscovery
{
    public class ApiInformation
    {
        public ApiInformation(string id, string version, string name = null)
        {
            this.Id = id;
            this.Version = version;
            this.Name = name ?? id;
        }

        public string Id { get; }

        public string Version { get; }

        public string Name { get; }
    }

    public interface IApiDiscoveryClient
    {
        Task<IEnumerable<ApiInformation>> GetApiListAsync(VapixDevice device, CancellationToken ct);
    }

    internal class ApiDiscoveryClient : IApiDiscoveryClient
    {
        public Task<IEnumerable<ApiInformation>> GetApiListAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<ApiInformation>>(state.Items<ApiInformation>("Apis").ToList());
        }
    }
}
