using CameraCompanion.Cameras;
using Common.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.Configuration
{
    /// <summary>
    /// Clears out the camera's previous storage before a different storage is configured for it.
    /// </summary>
    interface ICleanUpStorageConfigurationService
    {
        /// <summary>
        /// Cleans up the storage for camera, ie deletes buffered recordings,
        /// removes SD-card associations.
        /// </summary>
        Task CleanUpAsync(Camera camera, IStorage currentStorage, CancellationToken ct);
    }
}
