/*
 * Storage information that also carries an NVR serial number and a name.
 */
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr
{
    public interface IStorageInformationWithNvrDevice : IStorageInformation
    {
        SerialNumber NvrSerialNumber { get; }
        string Name { get; }
    }
}
