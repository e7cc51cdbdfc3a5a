/*
 * Validates a camera's storage in sequence and stops at the first failure, returning a
 * StorageValidation-priority result that carries a StorageError on failure. The checks run in this
 * order: disk info from the cache must have been retrieved, the selected storage may be absent,
 * the selected storage must report ok, and local device storage must use ext4.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Disks;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.Disks;

namespace CameraCompanion.Configuration.Validators.Private.Plugins;

internal class StorageValidator : IConfigurationValidatorPlugin
{
    private readonly ISelectedStorageService selectedStorageService;
    private readonly IDiskCache diskCache;

    public StorageValidator(ISelectedStorageService selectedStorageService, IDiskCache diskCache)
    {
        this.selectedStorageService = selectedStorageService;
        this.diskCache = diskCache;
    }

    public async Task<ValidationResult> ValidateAsync(Camera camera)
    {
        Parameter.RequiresNotNull(camera);

        var diskInfo = await diskCache.GetDiskInfoAsync(camera.SerialNumber);
        // This check runs before the selected storage is read, so a disk retrieval failure fails
        // the camera even when no storage is selected.
        if (!diskInfo.SuccessfullyRetrievedDisks)
        {
            Log.Warn($"Validation failed since disks where not successfully retrieved for {camera}.");
            return new ValidationResult(Priority.StorageValidation, new StorageError(camera));
        }
        var selectedStorage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);
        if (selectedStorage is null)
        {
            // Selected storage is null == none was configured.
            // This is not a failed validation since it might be the expected behavior of the user, let validation succeed so the configuration is complete.
            return new ValidationResult(Priority.StorageValidation);
        }
        // IsOk is checked before the file system, so a storage that is not ok reports its status
        // rather than its file system.
        if (!selectedStorage.IsOk)
        {
            Log.Warn($"Storage status {selectedStorage.StorageStatus}. Storage not ok for {camera}.");
            return new ValidationResult(Priority.StorageValidation, new StorageError(camera));
        }
        // Only LocalDeviceStorage must be ext4. Any other storage type that is ok passes without a
        // file system check.
        if (selectedStorage is LocalDeviceStorage && selectedStorage.FileSystem != DiskFileSystem.Ext4)
        {
            Log.Warn($"Wrong file system for {camera}.");
            return new ValidationResult(Priority.StorageValidation, new StorageError(camera));
        }
        return new ValidationResult(Priority.StorageValidation);
    }
}
