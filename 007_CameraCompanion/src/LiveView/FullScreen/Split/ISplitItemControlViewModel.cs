/*
 * One cell of the full-screen split grid. It exposes its camera and selected camera, the main
 * video view model that shows it, the window commands and stretch state, and a call to start
 * streaming.
 */
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.FullScreen.Private;
using CameraCompanion.LiveView.Private;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.FullScreen.Split
{
    internal interface ISplitItemControlViewModel : IViewModelBase
    {
        Camera Camera { get; }

        string SelectedCameraName { get; }

        IMainVideoControlViewModel VideoControlViewModel { get; }

        ISelectableCameraViewModel SelectedCamera { get; }

        FullScreenWindowCommands FullScreenWindowCommands { get; }

        bool IsStretchingVideo { get; set; }

        void StartStreaming();
    }
}
