using CameraCompanion.Configuration.Operations;

namespace CameraCompanion.Devices.Storage
{
    internal interface ISDCardEncryptionOperation : IDeviceOperation
    {
    }
}
