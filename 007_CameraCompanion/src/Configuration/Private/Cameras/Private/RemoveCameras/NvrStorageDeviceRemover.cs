/*
 * Deletes the external storage device entries that NVRs keep for a camera that is being removed.
 * ShouldExecuteAsync lets the step run when the camera's selected storage is StreamStorage, or
 * when it is NetworkShareStorage and the options ask for recordings to be removed. ExecuteAsync
 * looks up the NVR devices holding an entry for the camera's serial number and deletes each entry
 * in parallel through DeleteStorageDeviceAsync. An NVR that refuses the deletion, or throws a
 * VapixException, is logged and does not stop the deletions on the other NVRs.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.CacheService;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.Storage;
using Common;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class NvrStorageDeviceRemover : IRemoveCameraOperation
    {
        private readonly INvrStorageApiService nvrStorageApiService;
        private readonly INvrDevicesCacheService nvrDevicesService;
        private readonly ISelectedStorageService selectedStorageService;

        public NvrStorageDeviceRemover(INvrStorageApiService nvrStorageApiService, INvrDevicesCacheService nvrDevicesService, ISelectedStorageService selectedStorageService)
        {
            this.nvrStorageApiService = nvrStorageApiService;
            this.nvrDevicesService = nvrDevicesService;
            this.selectedStorageService = selectedStorageService;
        }

        public OperationOrder OperationOrder => OperationOrder.RemoveNvrStorageDevice;

        public async Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));
            
            IStorage storage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);

            // For example, a NetworkShareStorage camera removed with RemoveRecordings false keeps
            // its NVR storage device, while a StreamStorage camera loses it either way. Any other
            // storage type, or null, gives false.
            return storage is StreamStorage || (storage is NetworkShareStorage && options.RemoveRecordings);
        }

        public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));

            Log.Info($"Removing NVR storage device for camera {camera}");

            var nvrDevices = await nvrDevicesService.GetStorageDevicesForDeviceAsync(camera.SerialNumber);
            var nvrDevicesCount = nvrDevices.Count;

            // Exactly one NVR is expected here. Zero or several are only logged, and every entry
            // that was found is still deleted, so an empty list does nothing.
            if (nvrDevicesCount != 1)
            {
                Log.Info($"Unexpected count ({nvrDevicesCount}) of storage device found for camera {camera}");
            }

            // Each deletion logs its own refusals and VapixExceptions, so those do not surface
            // from this await.
            await Task.WhenAll(nvrDevices.Select(nvr => DeleteStorageDeviceAsync(nvr, camera.SerialNumber)));

            return RemoveCameraFlow.Continue;
        }

        private async Task DeleteStorageDeviceAsync(Device nvrDevice, SerialNumber serialNumber)
        {
            // Only VapixException is caught below. Any other exception type leaves this method and
            // reaches the WhenAll in ExecuteAsync.
            try
            {
                // CancellationToken.None is passed instead of ct, so cancelling the removal does
                // not cut a started deletion short.
                var result = await nvrStorageApiService.DeleteExternalDeviceAsync(nvrDevice, serialNumber, CancellationToken.None);
                // A false result means the NVR did not remove the entry. It is logged as a warning
                // and the method returns without the success log.
                if (!result)
                {
                    Log.Warn($"Could not remove storage device for {serialNumber} from NVR {nvrDevice}.");
                    return;
                }

                Log.Debug($"Storage device removed for device {serialNumber} from NVR {nvrDevice}.");
            }
            catch (VapixException ex)
            {
                Log.Warn($"Failed to remove storage device {serialNumber} from NVR {nvrDevice}. {ex}.");
            }
        }
    }
}
