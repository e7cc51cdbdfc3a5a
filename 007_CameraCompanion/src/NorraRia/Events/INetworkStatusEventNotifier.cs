/*
 * Observable stream of network status changes, typed by the notification base class so any subtype
 * can arrive.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    internal interface INetworkStatusEventNotifier
    {
        IObservable<NetworkStatusChangedNotificationBase> NetworkStatusChanged { get; }
    }
}
