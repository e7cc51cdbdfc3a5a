/*
 * Declares reporting a device's storage state change together with the affected disk identifier.
 */
using Common;
using CameraCompanion.Devices.Storage;

namespace CameraCompanion.Metadata.StorageDisruptionEvent
{
    internal interface IStorageDisruptionReciever
    {
        void NotifyStorageDisruptionStateChanged(SerialNumber serialNumber, StorageState storageState, string diskId);
    }
}
