using System;

namespace CameraCompanion.LiveView
{
    internal interface ISelectedImageChangeNotifier
    {
        IObservable<SelectedImageChangeNotification> SelectedImageChanged { get; }
    }
}
