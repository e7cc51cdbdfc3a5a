namespace CameraCompanion.LiveView.Thumbnails
{
    internal interface IThumbnailVideoControlViewModel
    {
        bool IsSelected { get; set; }
    }
}
