/*
 * Logs changes in each device's metadata stream connection and republishes them as notifications
 * keyed by serial number; the system-ready mediator turns disconnects into not-ready.
 */
using Common;
using Common.ReactiveExtensions;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using System;

namespace CameraCompanion.Metadata.Private
{
    [SingleInstance]
    internal class MetadataServiceStateMediator : IMetadataServiceStateMediator
    {
        /// <summary>
        /// Subject keyed by each notification's serial number.
        /// </summary>
        private readonly IDistinctReplaySubject<StateChangedNotification, SerialNumber> subject =
            DistinctReplaySubjectFactory<StateChangedNotification>.Create(n => n.SerialNumber);

        public IObservable<StateChangedNotification> StateChangedNotification => subject;

        public void NotifyStateChanged(SerialNumber serial, bool isConnected)
        {
            Log.Info($"Metadata state changed: {serial}. IsConnected {isConnected}.");
            subject.OnNext(new StateChangedNotification(serial, isConnected));
        }
    }
}
