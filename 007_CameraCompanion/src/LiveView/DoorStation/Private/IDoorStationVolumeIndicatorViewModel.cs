/*
 * An empty interface whose implementations are known by this type alone.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IDoorStationVolumeIndicatorViewModel
    {
    }
}
