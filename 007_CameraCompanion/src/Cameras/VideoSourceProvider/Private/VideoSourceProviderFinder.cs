/*
 * Picks the serial number to treat as a camera's video source provider. A camera that is not a
 * mini camera is its own provider. For a mini camera, the first selected storage that is a
 * StreamStorage supplies its NVR serial, and null is returned when there is none.
 */
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.Storage;
using Common;

namespace CameraCompanion.Cameras.VideoSourceProvider.Private
{
    class VideoSourceProviderFinder : IVideoSourceProviderFinder
    {
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IDeviceInfoCache deviceInfoCache;

        public VideoSourceProviderFinder(ISelectedStorageService selectedStorageService, IDeviceInfoCache deviceInfoCache)
        {
            this.selectedStorageService = selectedStorageService;
            this.deviceInfoCache = deviceInfoCache;
        }

        public async Task<string> FindVideoSourceProviderByStreamStorageAsync(SerialNumber serialNumber)
        {
            var threePlusModel = await this.deviceInfoCache.GetDeviceInfoAsync(serialNumber);
            // The hardware id comes from the cached device info. Every non-mini hardware id
            // short-circuits here without querying storage.
            if (!HardwareSupport.IsMiniCamera(threePlusModel.HardwareId))
            {
                return serialNumber;
            }

            var selectedStorages = await this.selectedStorageService.GetSelectedStoragesAsync(serialNumber);

            // When no key is a StreamStorage, FirstOrDefault returns a default pair with a null
            // Key. The as cast then gives null, and the null-conditional access below returns null
            // instead of throwing.
            var nvrSelectedStorage = selectedStorages.FirstOrDefault(kvp => kvp.Key is StreamStorage);

            return (nvrSelectedStorage.Key as StreamStorage)?.NvrSerial;

        }



    }
}
