/*
 * Cloud storage queries and switches for a single Camera. The recording count and earliest
 * recording come wrapped in ServiceResponse, the status comes as a CloudStorageStatus, and
 * switching on or off yields a bool. The earliest date is nullable, so a response may carry no
 * date.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;

namespace CameraCompanion.NorraRia.CloudStorage
{
    internal interface ICloudStorageService
    {
        Task<ServiceResponse<int>> GetNumberOfRecordingsAsync(Camera camera, CancellationToken ct);

        Task<ServiceResponse<DateTime?>> TryGetEarliestRecordingAsync(Camera camera, CancellationToken ct);

        Task<CloudStorageStatus> GetCloudStorageStatusAsync(Camera camera, CancellationToken ct);

        Task<bool> ActivateCloudStorageAsync(Camera camera, CancellationToken ct);

        Task<bool> DeactivateCloudStorageAsync(Camera camera, CancellationToken ct);
    }
}
