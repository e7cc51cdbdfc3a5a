using global::NorraRia.Event;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using global::Common.Timers;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.NorraRia.Events.Notifications;
using System;
using System.Reactive.Subjects;
using System.Timers;

namespace CameraCompanion.NorraRia
{
    internal interface IConnectivityChecker : IEventStreamConnectionNotifier, IDisposable
    {
        void Start();

        void Stop();
    }
}
