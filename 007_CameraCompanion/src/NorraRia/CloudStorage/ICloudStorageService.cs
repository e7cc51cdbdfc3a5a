using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.VideoSourceProvider;
using CameraCompanion.Recordings.ActionRules;
using Common;
using CameraCompanion.Common.Service;
using CameraCompanion.Wrappers.Connect.CloudStorage;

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
