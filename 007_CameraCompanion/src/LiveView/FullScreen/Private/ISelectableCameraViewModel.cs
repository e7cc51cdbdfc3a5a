using CameraCompanion.Cameras;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    /// <summary>
    /// Implemented by SelectableCameraViewModel.
    /// </summary>
    internal interface ISelectableCameraViewModel : ISelectable
    {
        string CameraName { get; }

        bool IsSelected { get; set; }

        Camera Camera { get; }
    }
}
