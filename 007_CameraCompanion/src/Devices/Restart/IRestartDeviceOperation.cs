using CameraCompanion.Configuration.Operations;

namespace CameraCompanion.Devices.Restart
{
    internal interface IRestartDeviceOperation : IDeviceOperation
    {
    }
}
