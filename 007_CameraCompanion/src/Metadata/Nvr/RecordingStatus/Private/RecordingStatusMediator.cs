/*
 * A single shared hub that relays recording status notifications. The metadata processor publishes
 * into one Rx subject, and subscribers such as the status cache receive each notification
 * synchronously on the publisher's thread.
 */
using System;
using System.Reactive.Subjects;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Metadata.Nvr.RecordingStatus;

namespace CameraCompanion.Metadata.Nvr.RecordingStatus.Private
{
    [SingleInstance]
    internal class RecordingStatusMediator : IRecordingStatusNotifier, IRecordingStatusPublisher, IAutoStartedPlugin, IDisposable
    {
        private readonly Subject<RecordingStatusNotification> subject = new Subject<RecordingStatusNotification>();

        public IObservable<RecordingStatusNotification> StorageRecordingStatusChanged => subject;

        public void Publish(RecordingStatusNotification notification)
        {
            Parameter.RequiresNotNull(notification, nameof(notification));

            // After disposal, notifications are dropped silently here, so calling OnNext on a
            // disposed subject cannot throw.
            if (subject.IsDisposed) 
                return;

            Log.Debug($"Publishing: {notification}");
            
            subject.OnNext(notification);
        }

        public void Dispose()
        {
            subject.Dispose();
        }

        /// <summary>
        /// Nothing to start; the subject is usable as soon as the instance is constructed.
        /// </summary>
        public void Start()
        {
        }
    }
}
