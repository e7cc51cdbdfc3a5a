using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    /// <summary>
    /// Implemented by SelectableCameraViewModel.
    /// </summary>
    internal interface ISelectableCameraViewModel
    {
        string CameraName { get; }

        bool IsSelected { get; set; }

        Camera Camera { get; }
    }
}
