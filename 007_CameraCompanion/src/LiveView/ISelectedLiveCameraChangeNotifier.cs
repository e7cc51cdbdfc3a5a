using Common.ReactiveExtensions;
using CameraCompanion.Cameras;
using Common;
using CameraCompanion.LiveView.Private;

namespace CameraCompanion.LiveView
{
    interface ISelectedLiveCameraChangeNotifier
    {
        /// <summary>
        /// Gets the observable notifying whenever the selected camera changes.
        /// </summary>
        IReplayOnceObservable<SelectedLiveCameraChangeNotification> SelectedLiveCameraChanged { get; }
    }
}
