/*
 * Disposable, change-notifying view model holding an observable image collection and a command to
 * change the image. It has an async load method that takes the camera.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.Private;

namespace CameraCompanion.LiveView
{
    interface ICameraImageSelectionViewModel : INotifyPropertyChanged, IDisposable
    {
        ICommand ChangeImageCommand { get; }
        ObservableCollection<IImageViewModel> Images { get; }
        Task LoadImagesAsync(Camera camera);
    }
}
