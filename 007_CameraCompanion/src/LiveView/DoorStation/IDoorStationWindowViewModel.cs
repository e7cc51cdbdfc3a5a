using System;
using System.Windows.Media;
using CameraCompanion.Common.CustomUI.TimeSelection;
using CameraCompanion.LiveView.DoorStation.Private;
using CameraCompanion.Media.Video;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationWindowViewModel
    {
        event EventHandler<DoorStationWindowClosedEventArgs> WindowClosed;

        ImageSource Snapshot { get; }

        IVideoControlViewModel VideoControlViewModel { get; }
    }
}
