/*
 * Contract for a store of device address details, written by record and looked up by serial
 * number.
 */
using Common;

namespace CameraCompanion.Devices.DeviceConnection
{
    internal interface IIpAddressCache
    {
        void AddOrUpdate(DeviceAddressInfo deviceAddress);

        DeviceAddressInfo Get(SerialNumber serialNumber);

        bool HasConnectionInfo(SerialNumber serialNumber);
    }
}
