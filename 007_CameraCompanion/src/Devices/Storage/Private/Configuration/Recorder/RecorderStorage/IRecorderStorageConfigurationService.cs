/*
 * Combines cleanup of the camera's current storage with configuring recorder storage on the
 * selected NVR, given the current configuration and a day limit.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Common;
using Common;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.RecorderStorage
{
    internal interface IRecorderStorageConfigurationService
    {
        Task CleanUpAndConfigureStorageAsync(SerialNumber selectedNvrSerialNumber, Camera camera, StorageConfiguration currentStorageConfiguration, int maxNumberOfDays, IStorage currentStorage, CancellationToken ct);
    }
}
