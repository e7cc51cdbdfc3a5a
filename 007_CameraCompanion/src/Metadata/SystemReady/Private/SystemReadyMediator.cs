/*
 * Publishes per-device system-ready notifications, fed by the SystemReady event processor and by
 * metadata stream disconnects. At construction it subscribes to the metadata service state
 * mediator and turns each disconnect into a not-ready notification, so a device whose stream
 * dropped is not left marked ready. Start is empty, because construction already sets up the
 * subscription. Dispose ends that subscription and the subject.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Metadata.Private;
using Common;
using Common.ReactiveExtensions;
using Telvonex.Core.DependencyInjection;
using System.Reactive.Linq;

namespace CameraCompanion.Metadata.SystemReady.Private
{
    [SingleInstance]
    internal class SystemReadyMediator : ISystemReadyMediator, IAutoStartedPlugin, IDisposable
    {
        private readonly IDisposable metadataServiceStateSubscription;
        private readonly IDistinctReplaySubject<SystemReadyChangedNotification, SerialNumber> subject = DistinctReplaySubjectFactory<SystemReadyChangedNotification>.Create(n => n.SerialNumber);

        public SystemReadyMediator(IMetadataServiceStateMediator metadataServiceStateMediator)
        {
            metadataServiceStateSubscription = metadataServiceStateMediator
                .StateChangedNotification
                .Where(n => !n.IsConnected)
                .Subscribe(n => NotifySystemReadyChanged(n.SerialNumber, false));
        }

        public IObservable<SystemReadyChangedNotification> SystemReadyChangedNotification => subject;

        public void NotifySystemReadyChanged(SerialNumber serialNumber, bool isReady)
        {
            // Rejects a null or whitespace serial before anything is logged or published.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            Log.Info($"System ready notification: {serialNumber}:{isReady}.");
            subject.OnNext(new SystemReadyChangedNotification(serialNumber, isReady));
        }

        public void Start()
        {
        }

        public void Dispose()
        {
            // The subscription is disposed first so no disconnect can publish into a subject that
            // is being disposed.
            metadataServiceStateSubscription.Dispose();
            subject?.Dispose();
        }
    }
}
