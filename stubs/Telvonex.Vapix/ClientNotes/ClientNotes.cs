// Stand-in for the maker's Vapix API (Telvonex.Vapix.ClientNotes): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.ClientNotes
{
    public interface IClientNotesClient
    {
        Task StoreNoteAsync(VapixDevice device, string group, string key, string value, CancellationToken ct);

        Task<bool> SupportsClientNotesAsync(VapixDevice device, Param.UserGroup userGroup, CancellationToken ct);
    }

    internal class ClientNotesClient : IClientNotesClient
    {
        public Task StoreNoteAsync(VapixDevice device, string group, string key, string value, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save($"ClientNote:{group}/{key}", value);
            return Task.CompletedTask;
        }

        public Task<bool> SupportsClientNotesAsync(VapixDevice device, Param.UserGroup userGroup, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<bool>("SupportsClientNotes"));
        }
    }
}
