/*
 * Connection notifier that can also be started, stopped and disposed; its ConnectionChanged stream
 * comes from IEventStreamConnectionNotifier.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Private
{
    internal interface IConnectivityChecker : IEventStreamConnectionNotifier, IDisposable
    {
        void Start();

        void Stop();
    }
}
