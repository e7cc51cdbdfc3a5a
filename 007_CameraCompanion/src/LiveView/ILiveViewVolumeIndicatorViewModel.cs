namespace CameraCompanion.LiveView
{
    internal interface ILiveViewVolumeIndicatorViewModel
    {
    }
}
