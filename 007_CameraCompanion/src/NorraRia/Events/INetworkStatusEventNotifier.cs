using System;
using global::NorraRia.Common;
using global::NorraRia.Event;
using global::NorraRia.Event.Agent;
using global::NorraRia.Event.Device;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;
using global::Common;
using System.Reactive.Subjects;

namespace CameraCompanion.NorraRia.Events
{
    internal interface INetworkStatusEventNotifier : IDisposable
    {
        IObservable<NetworkStatusChangedNotificationBase> NetworkStatusChanged { get; }
    }
}
