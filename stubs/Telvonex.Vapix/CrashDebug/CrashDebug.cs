// Stand-in for the maker's Vapix API (Telvonex.Vapix.CrashDebug): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.CrashDebug
{
    public interface IDebugClient
    {
        Task<Stream> GetCrashDumpAsync(VapixDevice device, CancellationToken ct);
    }

    internal class DebugClient : IDebugClient
    {
        public Task<Stream> GetCrashDumpAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<Stream>("CrashDump", new MemoryStream()));
        }
    }
}
