using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.MotionDetection
{
    internal interface IVisualConfirmationViewModel : IViewModelBase
    {
    }
}
