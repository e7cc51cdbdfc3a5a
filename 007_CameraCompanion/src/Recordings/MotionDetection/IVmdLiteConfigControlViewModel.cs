using CameraCompanion.Recordings.MotionDetection.Private.Configuration.VmdLite;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.MotionDetection
{
    internal interface IVmdLiteConfigControlViewModel : IViewModelBase
    {
        IViewModelBase OverlayControlViewModel { get; }

        VmdLiteConfiguration VmdLiteConfiguration { get; }

        System.Windows.Input.ICommand RemoveSelectedPointCommand { get; }

        IVmdConfiguration GetNewVmdConfiguration();
    }
}
