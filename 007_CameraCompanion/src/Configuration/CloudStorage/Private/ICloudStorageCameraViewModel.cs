/*
 * Per-camera cloud storage entry with its Camera, a loading flag and an async refresh. It is
 * IDisposable, so whoever holds it must dispose it.
 */
using System;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.CloudStorage.Private
{
    /// <summary>
    /// Implemented by CloudStorageCameraViewModel.
    /// </summary>
    internal interface ICloudStorageCameraViewModel : IDisposable
    {
        Camera Camera { get; }

        bool IsLoading { get; }

        Task RefreshAsync();
    }
}
