/*
 * Pairs a method that publishes the ignore-calls flag with an observable stream of ignore-calls
 * notifications.
 */
using System;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IIgnoreDoorStationCallsNotifier
    {
        IObservable<IgnoreDoorStationCallsNotification> IgnoreCallsEvent { get; }

        void Publish(bool ignoreCalls);
    }
}
