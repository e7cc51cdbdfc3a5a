/*
 * Declares a NotifyStateChanged call taking a serial and a connected flag, and an observable of
 * state change notifications.
 */
using Common;
using System;

namespace CameraCompanion.Metadata.Private
{
    internal interface IMetadataServiceStateMediator
    {
        IObservable<StateChangedNotification> StateChangedNotification { get; }

        void NotifyStateChanged(SerialNumber serial, bool isConnected);
    }
}
