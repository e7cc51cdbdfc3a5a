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
    }

    public interface IImageClient
    {
        Task<byte[]> GetSnapshotAsync(VapixVideoSource source, SnapshotOptions snapshotOptions, CancellationToken ct);
    }

    internal class ImageClient : IImageClient
    {
        public Task<byte[]> GetSnapshotAsync(VapixVideoSource source, SnapshotOptions snapshotOptions, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(source.Device);
            return Task.FromResult(state.Load<byte[]>("byte[]"));
        }
    }
}
