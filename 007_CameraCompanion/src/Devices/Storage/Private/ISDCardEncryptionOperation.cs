/*
 * A device operation type that adds no members to IDeviceOperation.
 */
using CameraCompanion.Configuration.Operations;

namespace CameraCompanion.Devices.Storage.Private
{
    internal interface ISDCardEncryptionOperation : IDeviceOperation
    {
    }
}
