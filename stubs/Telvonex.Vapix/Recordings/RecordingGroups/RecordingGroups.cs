// Stand-in for the maker's Vapix API (Telvonex.Vapix.Recordings.RecordingGroups): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Recordings.RecordingGroups
{
    public class RecordingGroup
    {
        public RecordingGroup(string id, string description, string niceName, int preduration, int postduration, int retentionTime, string streamOptions, string diskId)
        {
            this.Id = id;
            this.Description = description;
            this.NiceName = niceName;
            this.Preduration = preduration;
            this.Postduration = postduration;
            this.RetentionTime = retentionTime;
            this.StreamOptions = streamOptions;
            this.DiskId = diskId;
        }

        public string Id { get; }

        public string Description { get; }

        public string NiceName { get; }

        public int Preduration { get; }

        public int Postduration { get; }

        public int RetentionTime { get; }

        public string StreamOptions { get; }

        public string DiskId { get; }
    }

    public class CreateRecordingGroupRequest
    {
        public CreateRecordingGroupRequest(string description, string niceName, int preduration, int postduration, int retentionTime, string streamOptions, string id)
        {
            this.Description = description;
            this.NiceName = niceName;
            this.Preduration = preduration;
            this.Postduration = postduration;
            this.RetentionTime = retentionTime;
            this.StreamOptions = streamOptions;
            this.Id = id;
        }

        public string Id { get; }

        public string Description { get; }

        public string NiceName { get; }

        public int Preduration { get; }

        public int Postduration { get; }

        public int RetentionTime { get; }

        public string StreamOptions { get; }
    }

    public class UpdateRecordingGroupRequest
    {
        public UpdateRecordingGroupRequest(string id, string description, string niceName, int preduration, int postduration, int retentionTime, string streamOptions)
        {
            this.Id = id;
            this.Description = description;
            this.NiceName = niceName;
            this.Preduration = preduration;
            this.Postduration = postduration;
            this.RetentionTime = retentionTime;
            this.StreamOptions = streamOptions;
        }

        public string Id { get; }

        public string Description { get; }

        public string NiceName { get; }

        public int Preduration { get; }

        public int Postduration { get; }

        public int RetentionTime { get; }

        public string StreamOptions { get; }
    }

    public interface IRecordingGroupClient
    {
        Task<IEnumerable<RecordingGroup>> ListRecordingGroupsAsync(VapixDevice device, CancellationToken ct);

        Task<string> CreateRecordingGroupAsync(VapixDevice device, CreateRecordingGroupRequest request, string diskId, CancellationToken ct);

        Task DeleteRecordingGroupAsync(VapixDevice device, string id, CancellationToken ct);

        Task UpdateRecordingGroupAsync(VapixDevice device, UpdateRecordingGroupRequest request, CancellationToken ct);
    }

    internal class RecordingGroupClient : IRecordingGroupClient
    {
        public Task<IEnumerable<RecordingGroup>> ListRecordingGroupsAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<RecordingGroup>>(state.Load<List<RecordingGroup>>("RecordingGroup", new List<RecordingGroup>()).ToList());
        }

        public Task<string> CreateRecordingGroupAsync(VapixDevice device, CreateRecordingGroupRequest request, string diskId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("CreateRecordingGroup"));
        }

        public Task DeleteRecordingGroupAsync(VapixDevice device, string id, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"DeleteRecordingGroupAsync({id})");
            return Task.CompletedTask;
        }

        public Task UpdateRecordingGroupAsync(VapixDevice device, UpdateRecordingGroupRequest request, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("UpdateRecordingGroupRequest", request);
            return Task.CompletedTask;
        }
    }
}
