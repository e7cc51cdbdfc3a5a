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
        Task<IReadOnlyList<VideoSource>> GetVideoSourcesAsync(VapixDevice device, CancellationToken ct);

        Task SetVideoSourceAsync(VapixDevice device, VideoSource source, CancellationToken ct);
    }

    internal class VideoOutputClient : IVideoOutputClient
    {
        /// <summary>The sources the device can show on its video output, kept under Items&lt;VideoSource&gt;("VideoSources").</summary>
        public Task<IReadOnlyList<VideoSource>> GetVideoSourcesAsync(VapixDevice device, CancellationToken ct)
        {
            var sources = DeviceHost.Authorized(device).Items<VideoSource>("VideoSources");
            lock (sources)
            {
                return Task.FromResult<IReadOnlyList<VideoSource>>(sources.ToList());
            }
        }

        public Task SetVideoSourceAsync(VapixDevice device, VideoSource source, CancellationToken ct)
        {
            DeviceHost.Authorized(device).Save("SelectedVideoSource", source);
            return Task.CompletedTask;
        }
    }
}
