/*
 * A window view model that exposes its left and top position and raises an event once the window
 * closes.
 */
using System;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IDoorStationWindowViewModel : IWindowViewModelBase
    {
        event EventHandler<DoorStationWindowClosedEventArgs> WindowClosed;

        double Left { get; }

        double Top { get; }
    }
}
