/*
 * Resolves which storage each camera records to, asking the stream, SD card and network share
 * resolvers in that order and taking the first non-null answer. GetSelectedStoragesAsync does this
 * for every camera on a device, one after another, and groups the cameras by the storage's
 * VapixDiskId. The first storage instance in each group becomes the key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

using CameraCompanion.Cameras;
using CameraCompanion.Devices.Storage.Private.StorageResolver;

using Common;

using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Devices.Storage.Private {
    [SingleInstance]
    internal class SelectedStorageService : ISelectedStorageService {
        private readonly ICameraService cameraService;
        private readonly ISdCardStorageResolver sdCardResolver;
        private readonly INetworkStorageResolver networkShareResolver;
        private readonly IStreamStorageResolver streamStorageResolver;

        public SelectedStorageService(
            ICameraService cameraService,
            ISdCardStorageResolver sdCardResolver,
            INetworkStorageResolver networkShareResolver,
            IStreamStorageResolver streamStorageResolver
            ) {
            this.cameraService = cameraService;
            this.sdCardResolver = sdCardResolver;
            this.networkShareResolver = networkShareResolver;
            this.streamStorageResolver = streamStorageResolver;
        }

        /// <summary>
        /// Fetches selected storage for all cameras with given serial number. Group cameras by selected storages.
        /// </summary>
        public async Task<Dictionary<IStorage, IEnumerable<Camera>>> GetSelectedStoragesAsync(SerialNumber serialNumber) {
            // The serial number must not be null or whitespace; this check runs before any camera
            // is looked up.
            RequiresNotNullOrWhiteSpace(serialNumber);

            // Need to use List<KeyValuePair<>> to maintain casing of IStorage implementations
            using (Log.CreateDisposableContext()) {
                var selectedStorages = new List<KeyValuePair<IStorage, Camera>>();

                var camerasForDevice = cameraService.GetCamerasForDevice(serialNumber);
                foreach (var camera in camerasForDevice) {
                    // Cameras with no resolved storage are left out, so they appear in no group.
                    var selectedStorage = await GetSelectedStorageAsync(camera);
                    if (selectedStorage != null) {
                        selectedStorages.Add(new KeyValuePair<IStorage, Camera>(selectedStorage, camera));
                    }
                }

                // Group storage on camera storage on their vapix id, creating 
                // dictionary of storage and all cameras that have that storage 
                // selected
                return selectedStorages
                    .GroupBy(storage => storage.Key.VapixDiskId, storageCamera => storageCamera)
                    .ToDictionary(group => group.First().Key, group => group.Select(g => g.Value));
            }
        }

        /// <summary>
        /// Gets storage that is selected for camera with <paramref name="cameraId"/>.
        /// </summary>
        public async Task<IStorage> GetSelectedStorageAsync(CameraId cameraId) {
            // CameraId.None returns null without a camera lookup or log entry.
            if (cameraId == CameraId.None) return null;

            var camera = cameraService.TryGetCamera(cameraId);

            // A removed camera gives null with a warning rather than an exception, and callers
            // such as the storage dialog command treat that the same as having no storage.
            if(camera == null) {
                Log.Warn($"Camera with id {cameraId} has been removed.");
                return null;
            }

            return await GetSelectedStorageAsync(camera);
        }


        /// <summary>
        /// Gets storage that is selected for the given <paramref name="camera"/>.
        /// </summary>
        private async Task<IStorage> GetSelectedStorageAsync(Camera camera) {
            using (Log.CreateDisposableContext()) {
                Log.Info($"Getting selected storage for {camera}.");

                // The ?? chain stops at the first non-null result, so later resolvers are not
                // called. A camera with stream storage never reaches the SD card or network share
                // resolvers.
                var selectedStorage = await streamStorageResolver.TryGetAsync(camera) ??
                                      await sdCardResolver.TryGetAsync(camera) ??
                                      await networkShareResolver.TryGetAsync(camera);

                Log.Info($"Selected storage for {camera}: {selectedStorage?.ToString() ?? "None"}");

                return selectedStorage;
            }
        }
    }
}
