/*
 * Live view camera list as a concurrent observable collection with a selected camera. It offers
 * selection by view model or by previous and next, streaming start and stop, and the inherited
 * selection-change notifier; persistValue defaults to true.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Common.ReactiveExtensions;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView
{
    interface ILiveCamerasService : ISelectedLiveCameraChangeNotifier
    {
        Camera SelectedCamera { get; }
        ILiveCameraViewModel SelectedCameraViewModel { get; }
        ConcurrentObservableCollection<ILiveCameraViewModel> Cameras { get; }
        void SetSelectedCameraViewModel(ILiveCameraViewModel selectedCamera, bool persistValue = true);
        void SelectPreviousCamera();
        void SelectNextCamera();
        void StartStreaming();
        void StopStreaming();
    }
}
