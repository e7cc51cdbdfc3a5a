using System;
using CameraCompanion.LiveView.DoorStation.Private;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IIgnoreDoorStationCallsNotifier : IDisposable
    {
        IObservable<IgnoreDoorStationCallsNotification> IgnoreCallsEvent { get; }

        void Publish(bool ignoreCalls);
    }
}
