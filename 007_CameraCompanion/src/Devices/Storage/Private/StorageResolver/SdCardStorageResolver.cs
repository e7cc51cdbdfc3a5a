/*
 * Returns a LocalDeviceStorage when the camera's selected disk is an SD card, with availability
 * taken from the disk's cached recording status, and null otherwise.
 */
using Telvonex.Core.Logging;
using CameraCompanion.Recordings.Cache;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.StorageResolver
{
    internal class SdCardStorageResolver : ISdCardStorageResolver
    {
        private readonly ISelectedDiskService selectedDiskService;
        private readonly IDeviceRecordingStatusCache deviceRecordingStatusCache;

        public SdCardStorageResolver(
            ISelectedDiskService selectedDiskService, 
            IDeviceRecordingStatusCache deviceRecordingStatusCache)
        {
            this.selectedDiskService = selectedDiskService;
            this.deviceRecordingStatusCache = deviceRecordingStatusCache;
        }

        public async Task<IStorage> TryGetAsync(Cameras.Camera camera)
        {
            var selectedDisk = await selectedDiskService.TryGetSelectedDiskAsync(camera);

            // Unlike the other null returns here, a missing disk is logged, which separates it
            // from the case where a disk exists but is not an SD card.
            if (selectedDisk is null)
            {
                Log.Debug($"No disk found for {camera}");
                return null;
            }

            if (selectedDisk.IsSDCard)
            {
                var diskRecordStatus = await deviceRecordingStatusCache
                                        .GetDiskRecordStatusAsync(camera.Id, selectedDisk.Id);

                // A disk whose cached status has a storage error still yields a storage object,
                // marked unavailable.
                return new LocalDeviceStorage(selectedDisk, !diskRecordStatus.HasStorageError);
            }

            // Any selected disk that is not an SD card, such as a network share, is left to other
            // resolvers.
            return null;
        }
    }
}
