using System;

namespace CameraCompanion.Cameras.CameraSortOrder
{
    internal interface ICameraSortOrderChangeNotifier
    {
        IObservable<CameraSortOrderChangeNotification> CameraSortOrderChanges { get; }
    }
}
