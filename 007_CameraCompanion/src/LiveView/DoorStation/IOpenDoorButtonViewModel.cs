/*
 * An empty interface whose implementations are known by this type alone.
 */
namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IOpenDoorButtonViewModel
    {
    }
}
