/*
 * Answers questions about a device's recordings by fetching its full recording list, passing
 * through an optional disk or source filter, and then filtering in memory. IsOf is shared with the
 * search service to tie a recording to one camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Recordings;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;

namespace CameraCompanion.Recordings.Private
{
    /// <summary>
    /// Queries the recordings a device keeps through its recording list.
    /// </summary>
    internal class RecordingService : IRecordingService
    {
        private readonly IRecordingClient recordingClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public RecordingService(IRecordingClient recordingClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.recordingClient = recordingClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task<IEnumerable<VapixRecording>> GetActiveRecordingsAsync(Device device, CancellationToken ct)
        {
            var recordings = await this.ListAsync(device, null, null, ct);
            // Where is lazy, so the status check runs only when the caller enumerates the result,
            // over the list already fetched.
            return recordings.Where(r => r.Status == RecordingStatus.Recording);
        }

        public async Task<DateTime?> GetOldestRecordingAsync(Camera camera, string diskId, CancellationToken ct)
        {
            var recordings = await this.ListAsync(camera.Device, diskId, null, ct);
            // Min over nullable values returns null when no recording matches, so an empty device
            // or disk gives null rather than an exception.
            return recordings.Where(r => IsOf(r, camera)).Select(r => (DateTime?)r.StartTime).Min();
        }

        public async Task<DateTime?> GetOldestRecordingAsync(Device device, CancellationToken ct, string diskId = null, string source = null)
        {
            var recordings = await this.ListAsync(device, diskId, source, ct);
            // Unlike the camera overload, this counts every recording on the device, whichever
            // camera it belongs to.
            return recordings.Select(r => (DateTime?)r.StartTime).Min();
        }

        /// <summary>
        /// A recording belongs to the camera whose recording group it was made for.
        /// </summary>
        internal static bool IsOf(VapixRecording recording, Camera camera) =>
            RecordingGroupId.TryParse(recording.RecordingGroup, out var groupId)
            && groupId.SerialNumber == camera.SerialNumber
            && groupId.VideoSourceIndex == camera.VideoSourceIndex;

        /// <summary>
        /// Start and end times are passed as null here, unlike in the interval search.
        /// </summary>
        private Task<IList<VapixRecording>> ListAsync(Device device, string diskId, string source, CancellationToken ct) =>
            this.recordingClient.ListRecordingsAsync(this.toVapixDeviceConverter.ToVapixDevice(device), diskId, source, null, null, ct);
    }
}
