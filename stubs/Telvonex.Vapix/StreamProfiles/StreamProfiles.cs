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
        /// <summary>The named profiles, or all of them when no name is given.</summary>
        public Task<IEnumerable<StreamProfile>> ListStreamProfilesAsync(VapixDevice device, IEnumerable<string> streamProfileNames, CancellationToken ct)
        {
            var profiles = DeviceHost.Authorized(device).Items<StreamProfile>("StreamProfiles");
            var names = streamProfileNames?.ToList() ?? new List<string>();
            lock (profiles)
            {
                return Task.FromResult<IEnumerable<StreamProfile>>(profiles.Where(p => names.Count == 0 || names.Contains(p.Name)).ToList());
            }
        }

        public Task CreateStreamProfilesAsync(VapixDevice device, IEnumerable<StreamProfile> streamProfiles, CancellationToken ct)
        {
            var profiles = DeviceHost.Authorized(device).Items<StreamProfile>("StreamProfiles");
            lock (profiles)
            {
                foreach (var profile in streamProfiles)
                {
                    if (profiles.Any(p => p.Name == profile.Name))
                    {
                        throw new VapixException($"Stream profile {profile.Name} exists on {device}.");
                    }

                    profiles.Add(profile);
                }
            }

            return Task.CompletedTask;
        }

        public Task UpdateStreamProfileAsync(VapixDevice device, StreamProfile streamProfile, CancellationToken ct)
        {
            var profiles = DeviceHost.Authorized(device).Items<StreamProfile>("StreamProfiles");
            lock (profiles)
            {
                var index = profiles.FindIndex(p => p.Name == streamProfile.Name);
                if (index < 0)
                {
                    throw new VapixException($"No stream profile {streamProfile.Name} on {device}.");
                }

                profiles[index] = streamProfile;
            }

            return Task.CompletedTask;
        }

        public Task RemoveStreamProfilesAsync(VapixDevice device, IEnumerable<string> streamProfileNames, CancellationToken ct)
        {
            var profiles = DeviceHost.Authorized(device).Items<StreamProfile>("StreamProfiles");
            var names = streamProfileNames.ToList();
            lock (profiles)
            {
                profiles.RemoveAll(p => names.Contains(p.Name));
            }

            return Task.CompletedTask;
        }
    }
}
