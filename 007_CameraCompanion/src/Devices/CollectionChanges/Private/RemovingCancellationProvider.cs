/*
 * Builds cancellation sources that cancel themselves when the session notifier reports that a
 * device, or a device carrying a given camera, is being removed. Each Create call filters the
 * SessionDeviceChanged stream down to matching removing notifications and hands it to
 * EventCancellationTokenSource. That source subscribes in its constructor and calls Cancel on the
 * first matching event. The caller owns the returned source and must dispose it to end the
 * subscription; until then it keeps listening.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Devices.CollectionChanges.Private
{
    internal class RemovingCancellationProvider : IRemovingCancellationProvider
    {
        private readonly ISessionDeviceNotifier sessionDeviceNotifier;

        public RemovingCancellationProvider(ISessionDeviceNotifier sessionDeviceNotifier)
        {
            this.sessionDeviceNotifier = sessionDeviceNotifier;
        }

        public CancellationTokenSource Create(SerialNumber serialNumber)
        {
            return new EventCancellationTokenSource<SessionDeviceRemovingNotification>(
                    sessionDeviceNotifier.SessionDeviceChanged
                    .OfType<SessionDeviceRemovingNotification>()
                    .Where(n => n.SerialNumber == serialNumber));
        }

        /// <summary>
        /// Matches on camera rather than on device: a removing notification cancels the source when
        /// any camera paired with it by WhereCameras has this id.
        /// </summary>
        public CancellationTokenSource Create(CameraId cameraId)
        {
            return new EventCancellationTokenSource<(SessionDeviceNotification, IImmutableList<Camera>)>(
                    sessionDeviceNotifier.SessionDeviceChanged
                    .OfType<SessionDeviceRemovingNotification>()
                    .WhereCameras()
                    .Where(n => n.Item2.Contains(c => c.Id == cameraId)));
        }

        internal class EventCancellationTokenSource<T> : CancellationTokenSource
        {
            private readonly IDisposable subscription;
            private bool isDisposed;
            private readonly object syncLock = new object();

            public EventCancellationTokenSource(IObservable<T> observable)
            {
                // Later matching events call Cancel again, which has no further effect once the
                // token is already cancelled.
                subscription = observable.Subscribe(n =>
                {
                    lock(syncLock)
                    {
                        if(isDisposed)
                        {
                            return;
                        }

                        Cancel();
                    }
                });
            }

            protected override void Dispose(bool disposing)
            {
                // isDisposed is set under the lock before the base dispose runs, so an in-flight
                // callback either finishes first or sees the source as disposed.
                lock(syncLock)
                {
                    isDisposed = true;
                    subscription?.Dispose();
                }

                base.Dispose(disposing);
            }
        }
    }
}
