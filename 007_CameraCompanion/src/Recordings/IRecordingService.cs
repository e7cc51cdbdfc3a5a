/*
 * Queries a device for its active recordings and for the time of its oldest recording, either per
 * camera and disk or per device. The oldest-recording methods return a nullable DateTime, and
 * diskId and source default to null.
 */
using Telvonex.Vapix.Recordings;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using System;

namespace CameraCompanion.Recordings
{
    public interface IRecordingService
    {
        Task<IEnumerable<VapixRecording>> GetActiveRecordingsAsync(Device device, CancellationToken ct);
        Task<DateTime?> GetOldestRecordingAsync(Camera camera, string diskId, CancellationToken ct);
        Task<DateTime?> GetOldestRecordingAsync(Device device, CancellationToken ct, string diskId = null, string source = null);
    }
}
