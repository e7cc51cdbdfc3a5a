// Stand-in for the maker's Vapix API (Telvonex.Vapix.Recordings): lists the recordings a device keeps, from the device state DeviceHost keeps per address (Items<VapixRecording>("RecordingList")).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vapix.Recordings
{
    public interface IRecordingClient
    {
        /// <summary>
        /// The recordings on the device, oldest first; a null disk id or source matches every one,
        /// and only recordings overlapping [startTime, stopTime] are listed when those are given.
        /// </summary>
        Task<IList<VapixRecording>> ListRecordingsAsync(VapixDevice device, string diskId, string source, DateTime? startTime, DateTime? stopTime, CancellationToken ct);
    }

    internal class RecordingClient : IRecordingClient
    {
        public Task<IList<VapixRecording>> ListRecordingsAsync(VapixDevice device, string diskId, string source, DateTime? startTime, DateTime? stopTime, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var recordings = DeviceHost.Authorized(device).Items<VapixRecording>("RecordingList");
            lock (recordings)
            {
                IList<VapixRecording> found = recordings
                    .Where(r => (diskId == null || r.DiskId == diskId) && (source == null || r.Source == source))
                    .Where(r => (stopTime == null || r.StartTime < stopTime) && (startTime == null || r.StopTime == null || r.StopTime > startTime))
                    .OrderBy(r => r.StartTime)
                    .ToList();
                return Task.FromResult(found);
            }
        }
    }
}
