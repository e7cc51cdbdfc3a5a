/*
 * An empty interface: it declares no members for implementers to provide.
 */
namespace CameraCompanion.Configuration.AddDevices.Private
{
    internal interface IOpenAddDevicesCommand
    {
    }
}
