namespace CameraCompanion.Recordings
{
    internal interface IPlaybackVolumeIndicatorViewModel
    {
    }
}
