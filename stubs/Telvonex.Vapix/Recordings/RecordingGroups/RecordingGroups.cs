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
        public CreateRecordingGroupRequest(string description, string niceName, int? preduration, int? postduration, int retentionTime, string streamOptions, string id)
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

        public int? Preduration { get; }

        public int? Postduration { get; }

        public int RetentionTime { get; }

        public string StreamOptions { get; }
    }

    public class UpdateRecordingGroupRequest
    {
        public UpdateRecordingGroupRequest(string id, string description, string niceName, int? preduration, int? postduration, int retentionTime, string streamOptions)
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

        public int? Preduration { get; }

        public int? Postduration { get; }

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
            var groups = DeviceHost.Authorized(device).Items<RecordingGroup>("RecordingGroups");
            lock (groups)
            {
                return Task.FromResult<IEnumerable<RecordingGroup>>(groups.ToList());
            }
        }

        public Task<string> CreateRecordingGroupAsync(VapixDevice device, CreateRecordingGroupRequest request, string diskId, CancellationToken ct)
        {
            var groups = DeviceHost.Authorized(device).Items<RecordingGroup>("RecordingGroups");
            lock (groups)
            {
                var id = request.Id ?? "RecordingGroup" + (groups.Count + 1);
                if (groups.Any(g => g.Id == id))
                {
                    throw new VapixException($"Recording group {id} exists on {device}.");
                }

                groups.Add(new RecordingGroup(id, request.Description, request.NiceName, request.Preduration ?? 0, request.Postduration ?? 0, request.RetentionTime, request.StreamOptions, diskId));
                return Task.FromResult(id);
            }
        }

        public Task DeleteRecordingGroupAsync(VapixDevice device, string id, CancellationToken ct)
        {
            var groups = DeviceHost.Authorized(device).Items<RecordingGroup>("RecordingGroups");
            lock (groups)
            {
                groups.RemoveAll(g => g.Id == id);
            }

            return Task.CompletedTask;
        }

        public Task UpdateRecordingGroupAsync(VapixDevice device, UpdateRecordingGroupRequest request, CancellationToken ct)
        {
            var groups = DeviceHost.Authorized(device).Items<RecordingGroup>("RecordingGroups");
            lock (groups)
            {
                var index = groups.FindIndex(g => g.Id == request.Id);
                if (index < 0)
                {
                    throw new VapixException($"No recording group {request.Id} on {device}.");
                }

                groups[index] = new RecordingGroup(request.Id, request.Description, request.NiceName, request.Preduration ?? 0, request.Postduration ?? 0, request.RetentionTime, request.StreamOptions, groups[index].DiskId);
            }

            return Task.CompletedTask;
        }
    }
}
