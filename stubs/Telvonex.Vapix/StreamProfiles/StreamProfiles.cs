// Stand-in for the maker's Vapix API (Telvonex.Vapix.StreamProfiles): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.StreamProfiles
{
    public class StreamProfile
    {
        public StreamProfile(string name, string description, string parameters)
        {
            this.Name = name;
            this.Description = description;
            this.Parameters = parameters;
        }

        public string Name { get; }

        public string Description { get; }

        /// <summary>The profile's stream parameters, as a query string (resolution=...&amp;fps=...).</summary>
        public string Parameters { get; }
    }

    public interface IStreamProfileClient
    {
        Task<IEnumerable<StreamProfile>> ListStreamProfilesAsync(VapixDevice device, IEnumerable<string> streamProfileNames, CancellationToken ct);

        Task CreateStreamProfilesAsync(VapixDevice device, IEnumerable<StreamProfile> streamProfiles, CancellationToken ct);

        Task UpdateStreamProfileAsync(VapixDevice device, StreamProfile streamProfile, CancellationToken ct);

        Task RemoveStreamProfilesAsync(VapixDevice device, IEnumerable<string> streamProfileNames, CancellationToken ct);
    }

    internal class StreamProfileClient : IStreamProfileClient
    {
        public Task<IEnumerable<StreamProfile>> ListStreamProfilesAsync(VapixDevice device, IEnumerable<string> streamProfileNames, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<StreamProfile>>(state.Load<List<StreamProfile>>("StreamProfile", new List<StreamProfile>()).ToList());
        }

        public Task CreateStreamProfilesAsync(VapixDevice device, IEnumerable<StreamProfile> streamProfiles, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"CreateStreamProfilesAsync({streamProfiles})");
            return Task.CompletedTask;
        }

        public Task UpdateStreamProfileAsync(VapixDevice device, StreamProfile streamProfile, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("StreamProfile", streamProfile);
            return Task.CompletedTask;
        }

        public Task RemoveStreamProfilesAsync(VapixDevice device, IEnumerable<string> streamProfileNames, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"RemoveStreamProfilesAsync({streamProfileNames})");
            return Task.CompletedTask;
        }
    }
}
