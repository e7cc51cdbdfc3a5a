/*
 * Formats the SD card selected for a camera as Ext4: it unmounts the card if it is mounted,
 * formats it, then mounts it. Nothing happens if the selected storage is not local device storage
 * or the camera's device cannot be found.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Wrappers.Vapix.Disks;

namespace CameraCompanion.Devices.Storage.SDCard.Private
{
    internal class SDCardFormatter : ISDCardFormatter
    {
        private readonly IDiskClientWrapper diskClientWrapper;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly ICameraService cameraService;

        public SDCardFormatter(IDiskClientWrapper diskClientWrapper, ISelectedStorageService selectedStorageService, ICameraService cameraService)
        {
            this.diskClientWrapper = diskClientWrapper;
            this.selectedStorageService = selectedStorageService;
            this.cameraService = cameraService;
        }

        public async Task FormatSDCardAsync(CameraId cameraId, CancellationToken ct)
        {
            // The storage is looked up again here instead of being passed in, so this method
            // formats whatever is selected at the time of the call.
            var selectedStorage = await selectedStorageService.GetSelectedStorageAsync(cameraId);
            if (selectedStorage is LocalDeviceStorage && cameraService.TryGetDevice(cameraId, out var device))
            {
                // Unmounting is skipped for a card that is already unmounted; mounting after the
                // format runs in both cases.
                if (selectedStorage.IsMounted)
                {
                    await diskClientWrapper.UnmountDiskAsync(device, selectedStorage.VapixDiskId, ct);
                }

                await diskClientWrapper.FormatDiskAsync(device, selectedStorage.VapixDiskId, Telvonex.Vapix.Disks.DiskFileSystem.Ext4, ct);
                await diskClientWrapper.MountDiskAsync(device, selectedStorage.VapixDiskId, ct);
            }
        }
    }
}
