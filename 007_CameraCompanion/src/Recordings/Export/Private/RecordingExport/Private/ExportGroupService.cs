/*
 * Splits cameras into batches for export according to the storage each camera has selected.
 * Storages are looked up for every camera first. Cameras on stream storage are then grouped by NVR
 * serial, and every other camera gets a one-camera list. Stream groups come first in the returned
 * sequence, followed by the single-camera lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Storage;
using Common.Extensions;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    internal class ExportGroupService : IExportGroupService
    {
        private readonly ISelectedStorageService selectedStorageService;

        public ExportGroupService(ISelectedStorageService selectedStorageService)
        {
            this.selectedStorageService = selectedStorageService;
        }

        /// <summary>
        /// The result is lazy. Grouping runs when the caller enumerates it, over the already
        /// fetched list of camera storages.
        /// </summary>
        public async Task<IEnumerable<IReadOnlyList<Camera>>> GroupAsync(IEnumerable<Camera> cameras)
        {
            var cameraStorages = await GetCameraStoragesAsync(cameras);
            return GroupCamerasForExport(cameraStorages);
        }

        private static IEnumerable<IReadOnlyList<Camera>> GroupCamerasForExport(IEnumerable<CameraStorage> cameraStorages)
        {
            IEnumerable<IReadOnlyList<Camera>> streamGroupedCameras = GroupStreamStorages(cameraStorages);
            IEnumerable<IReadOnlyList<Camera>> nonStreamGroupedCameras = GroupNonStreamStorages(cameraStorages);

            // Example: A and B on NVR X, C on NVR Y, D on local storage gives [A,B], [C], [D].
            return streamGroupedCameras.Concat(nonStreamGroupedCameras);
        }

        private async Task<IEnumerable<CameraStorage>> GetCameraStoragesAsync(IEnumerable<Camera> cameras)
        {
            // The result is a materialized List, so the two grouping passes each enumerate it
            // without repeating the storage lookups.
            var cameraStorages = new List<CameraStorage>(cameras.Count());

            foreach (var camera in cameras)
            {
                // Lookups are awaited one at a time in input order. A failing lookup stops the
                // loop and propagates the exception.
                cameraStorages.Add(new CameraStorage(camera, await selectedStorageService.GetSelectedStorageAsync(camera.Id)));
            }

            return cameraStorages;
        }

        private static IEnumerable<IReadOnlyList<Camera>> GroupStreamStorages(IEnumerable<CameraStorage> cameraStorages)
        {
            var streamCameraStorages = cameraStorages.Where(cameraStorage => cameraStorage.Storage is StreamStorage);
            // The cast is safe here because the Where clause above kept only StreamStorage
            // entries. Groups keep the order in which each NVR serial first appears.
            var groupedCameraStorages = streamCameraStorages.GroupBy(cameraStorage => ((StreamStorage) cameraStorage.Storage).NvrSerial);

            foreach (var groupedCameraStorage in groupedCameraStorages)
            {
                yield return groupedCameraStorage.Select(cameraStorage => cameraStorage.Camera).ToReadOnlyList();
            }
        }

        private static IEnumerable<IReadOnlyList<Camera>> GroupNonStreamStorages(IEnumerable<CameraStorage> cameraStorages)
        {
            var nonStreamCameraStorages = cameraStorages.Where(cameraStorage => !(cameraStorage.Storage is StreamStorage));
            // Each such camera becomes its own one-element list, so it is exported on its own.
            var nonStreamCameras = nonStreamCameraStorages.Select(cameraStorage => new List<Camera>() { cameraStorage.Camera });
            
            return nonStreamCameras;
        }

        private class CameraStorage
        {
            public CameraStorage(Camera camera, IStorage storage)
            {
                Camera = camera;
                Storage = storage;
            }

            public Camera Camera { get; }

            public IStorage Storage { get; }
        }
    }
}
