/*
 * Disposes an object when the session announces that a given camera is being removed, using the
 * first matching device-removing notification.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Cameras.CollectionChanges.Private
{
    internal class Disposer : IDisposer
    {
        private readonly ISessionDeviceNotifier sessionDeviceNotifier;

        public Disposer(ISessionDeviceNotifier sessionDeviceNotifier)
        {
            this.sessionDeviceNotifier = sessionDeviceNotifier;
        }

        public void DisposeWhenCameraIsRemoved(IDisposable disposable, CameraId cameraId)
        {
            // The subscription is not kept; FirstOrDefaultAsync ends it after one value. That
            // value also arrives, as default, if the stream completes with no match, so disposal
            // happens then too.
            this.sessionDeviceNotifier.SessionDeviceChanged
                .OfType<SessionDeviceRemovingNotification>()
                .WhereCameras()
                .FirstOrDefaultAsync(n =>n.Item2.Any(camera=>camera.Id== cameraId))
                .Subscribe(_ => disposable?.Dispose());
        }   
    }
}
