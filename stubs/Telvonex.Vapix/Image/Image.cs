// Stand-in for the maker's Vapix API (Telvonex.Vapix.Image): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Image
{
    public class SnapshotOptions
    {
        public SnapshotOptions(string resolution, bool noOverlays, bool squarePixel, bool mirror, bool rotate, bool useOverview, int? compression)
        {
            this.Resolution = resolution;
            this.NoOverlays = noOverlays;
            this.SquarePixel = squarePixel;
            this.Mirror = mirror;
            this.Rotate = rotate;
            this.UseOverview = useOverview;
            this.Compression = compression;
        }

        public string Resolution { get; }

        public bool NoOverlays { get; }

        public bool SquarePixel { get; }

        public bool Mirror { get; }

        public bool Rotate { get; }

        public bool UseOverview { get; }

        public int? Compression { get; }
    }

    public interface IImageClient
    {
        Task<byte[]> GetSnapshotAsync(VapixVideoSource source, SnapshotOptions snapshotOptions, CancellationToken ct);
    }

    internal class ImageClient : IImageClient
    {
        /// <summary>The image a video source shows, kept under Load("Snapshot:" + source index); the stand-in device has none otherwise.</summary>
        public Task<byte[]> GetSnapshotAsync(VapixVideoSource source, SnapshotOptions snapshotOptions, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(source.Device);
            var snapshot = state.Load<byte[]>("Snapshot:" + source.VideoSourceIndex);
            if (snapshot == null)
            {
                throw new VapixException($"No image from source {source.VideoSourceIndex} of {source.Device}.", global::System.Net.HttpStatusCode.ServiceUnavailable);
            }

            return Task.FromResult(snapshot);
        }
    }
}
