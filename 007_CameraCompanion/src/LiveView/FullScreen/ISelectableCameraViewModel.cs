using System;
using CameraCompanion.Cameras;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.FullScreen
{
    internal interface ISelectableCameraViewModel : IViewModelBase, IDisposable
    {
        event EventHandler<SelectedStateChangedEventArgs> IsSelectedChanged;

        string CameraName { get; }

        bool IsSelected { get; set; }

        Camera Camera { get; }
    }
}
