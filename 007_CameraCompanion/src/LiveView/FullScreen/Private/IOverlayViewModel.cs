namespace CameraCompanion.LiveView.FullScreen.Private
{
    /// <summary>
    /// Whether the full screen tiles show their overlay; implemented by OverlayViewModel.
    /// </summary>
    internal interface IOverlayViewModel
    {
        bool IsOverlayVisible { get; set; }
    }
}
