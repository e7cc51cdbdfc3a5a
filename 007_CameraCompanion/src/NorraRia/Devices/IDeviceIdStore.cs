/*
 * A two-way map between serial numbers and device ids: add or remove by serial number, and look up
 * in either direction with Try methods.
 */
using Common;

namespace CameraCompanion.NorraRia.Devices
{
    /// <summary>
    /// Implemented by DeviceIdStore.
    /// </summary>
    internal interface IDeviceIdStore
    {
        void Add(SerialNumber serialNumber, string deviceId);

        void Remove(SerialNumber serialNumber);

        bool TryGet(SerialNumber serialNumber, out string deviceId);

        bool TryGetById(string deviceId, out SerialNumber serialNumber);
    }
}
