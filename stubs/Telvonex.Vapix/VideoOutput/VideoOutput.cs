// Stand-in for the maker's Vapix API (Telvonex.Vapix.VideoOutput): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.VideoOutput
{
    public class VideoSource
    {
        public VideoSource(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }

    public interface IVideoOutputClient
    {
        Task<IEnumerable<VideoSource>> GetVideoSourcesAsync(VapixDevice device, CancellationToken ct);

        Task SetVideoSourceAsync(VapixDevice device, VideoSource source, CancellationToken ct);
    }

    internal class VideoOutputClient : IVideoOutputClient
    {
        public Task<IEnumerable<VideoSource>> GetVideoSourcesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<VideoSource>>(state.Load<List<VideoSource>>("VideoSource", new List<VideoSource>()).ToList());
        }

        public Task SetVideoSourceAsync(VapixDevice device, VideoSource source, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("VideoSource", source);
            return Task.CompletedTask;
        }
    }
}
