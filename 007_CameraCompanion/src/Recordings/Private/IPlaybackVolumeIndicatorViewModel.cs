namespace CameraCompanion.Recordings.Private
{
    /// <summary>
    /// Implemented by PlaybackVolumeIndicatorViewModel.
    /// </summary>
    internal interface IPlaybackVolumeIndicatorViewModel
    {
        int Volume { get; }
    }
}
