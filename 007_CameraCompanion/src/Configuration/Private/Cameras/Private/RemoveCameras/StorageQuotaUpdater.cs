/*
 * Refreshes the storage quota on the NVRs that held a camera's recordings, once those recordings
 * are to be removed. ExecuteAsync reads the camera's selected storage and collects an NVR serial
 * number from it, either from NVR-backed network share storage or from stream storage. It then
 * asks the quota service to update each distinct NVR in parallel. A refused update is logged as a
 * warning, and the step still lets the removal flow continue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using Common;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class StorageQuotaUpdater : IRemoveCameraOperation
    {
        private readonly INvrQuotaService quotaService;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IDeviceFactory deviceFactory;

        public StorageQuotaUpdater(
            INvrQuotaService quotaService,
            ISelectedStorageService selectedStorageService,
            IDeviceFactory deviceFactory)
        {
            this.quotaService = quotaService;
            this.selectedStorageService = selectedStorageService;
            this.deviceFactory = deviceFactory;
        }

        public OperationOrder OperationOrder => OperationOrder.UpdateStorageQuota;
        
        public Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));

            // The step runs only when RemoveRecordings is set. Otherwise no quota is touched.
            return Task.FromResult(options.RemoveRecordings);
        }

        public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));

            Log.Debug($"Updating quota on camera {camera}.");

            var affectedNvrSerials = new List<SerialNumber>();

            // The network share case counts only when TryGetNvrSerialNumber yields a serial. A
            // share that is not tied to an NVR adds nothing.
            if (await selectedStorageService.GetSelectedStorageAsync(camera.Id) is NetworkShareStorage nvrStorage &&
                nvrStorage.TryGetNvrSerialNumber(out var nvrSerialNumber))
            {
                // Add affected NVRs in case it has network share storage
                affectedNvrSerials.Add(nvrSerialNumber);
            }
            
            if (await selectedStorageService.GetSelectedStorageAsync(camera.Id) is StreamStorage streamStorage)
            {
                // Add affected NVRs in case it has stream storage
                affectedNvrSerials.Add(streamStorage.NvrSerial);
            }

            // An empty list is only logged. WhenAll over no tasks completes at once, so the step
            // still continues.
            if (!affectedNvrSerials.Any())
            {
                Log.Debug($"No storage found on any NVRs for the camera {camera}.");
            }

            // Distinct keeps one update per NVR serial, and deviceFactory builds the device that
            // each update is sent to.
            await Task.WhenAll(affectedNvrSerials.Distinct().Select(async serialNumber =>
            {
                var isSuccess = await quotaService.UpdateQuotaAsync(deviceFactory.Create(serialNumber), ct);
                // A false result from UpdateQuotaAsync is logged with the NVR serial number and
                // does not stop the updates on the other NVRs.
                if (!isSuccess)
                {
                    Log.Warn($"Failed to update storage quota on {serialNumber}.");
                    return false;
                }

                return true;
            }));

            return RemoveCameraFlow.Continue;
        }
    }
}
