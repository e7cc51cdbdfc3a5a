namespace CameraCompanion.LiveView.Thumbnails
{
    /// <summary>
    /// Implemented by ThumbnailVideoControlViewModel.
    /// </summary>
    internal interface IThumbnailVideoControlViewModel
    {
        bool IsSelected { get; set; }
    }
}
