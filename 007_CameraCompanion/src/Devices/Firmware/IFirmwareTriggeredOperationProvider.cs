using CameraCompanion.Configuration.Operations;
using Common;

namespace CameraCompanion.Devices.Firmware
{
    internal interface IFirmwareTriggeredOperationProvider
    {
        IDeviceOperation Create(SerialNumber serialNumber);
    }
}
