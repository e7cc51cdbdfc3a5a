namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationVolumeIndicatorViewModel
    {
    }
}
