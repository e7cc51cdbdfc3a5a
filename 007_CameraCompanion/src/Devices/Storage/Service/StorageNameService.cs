/*
 * Maps a storage to the text shown for it: a display name, the serial number of the recorder
 * behind it, and a label for its kind. Stream storages, and network shares that report a recorder,
 * are named through the name service by the recorder's serial number. When the name service has no
 * name, the serial number itself is used instead.
 */
using CameraCompanion.Devices.Name;
using CameraCompanion.Properties;

using Common;

namespace CameraCompanion.Devices.Storage.Service
{
    public class StorageNameService : IStorageNameService
    {
        private readonly INameService nameService;

        public StorageNameService(INameService nameService)
        {
            this.nameService = nameService;
        }

        public string TryGetName(IStorage storage)
        {
            switch (storage)
            {
                case StreamStorage streamStorage:
                    // For stream storage, the raw NvrSerial string is the fallback when the name
                    // service has no entry.
                    return nameService.TryGetName(streamStorage.NvrSerial, out string name) ? name : streamStorage.NvrSerial;
                case NetworkShareStorage networkShareStorage:
                    return GetNetworkShareName(networkShareStorage);
                // Local device storage, null and any other type have no name here and give null.
                default:
                    return null;
            }
        }

        public string TryGetStorageSerialNumber(IStorage storage)
        {
            // A network share yields a serial number only when it can report one for a recorder;
            // otherwise it gives null, like unknown storage types.
            return storage switch
            {
                StreamStorage streamStorage => streamStorage.NvrSerial,
                NetworkShareStorage networkShareStorage when networkShareStorage.TryGetNvrSerialNumber(out SerialNumber serialNumber) => serialNumber,
                _ => null
            };
        }

        public string GetResourceTextForStorageType(IStorage storage)
        {
            // Types not listed here, including null, get the no-storage-location text.
            return storage switch
            {
                StreamStorage _ => Resources.CameraConfiguration_StorageRecorder,
                NetworkShareStorage _ => Resources.CameraConfiguration_StorageNetworkShare,
                LocalDeviceStorage _ => Resources.CameraConfiguration_StorageSD,
                _ => Resources.CameraConfiguration_NoStorageLocation
            };
        }

        private string GetNetworkShareName(NetworkShareStorage networkShareStorage)
        {
            // A network share without a recorder serial number is named by the generic network
            // share label instead of a device name.
            if (!networkShareStorage.TryGetNvrSerialNumber(out SerialNumber nvrSerial))
            {
                return Resources.CameraConfiguration_StorageNetworkShare;
            }

            return nameService.TryGetName(nvrSerial, out string name) ? name : nvrSerial.ToString();
        }
    }
}
