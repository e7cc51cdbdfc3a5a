/*
 * Exposes storage disruption notifications as an observable stream for subscribers.
 */
using System;

namespace CameraCompanion.Metadata.StorageDisruptionEvent
{
    internal interface IStorageDisruptionChangedNotifier
    {
        IObservable<StorageDisruptionNotification> StorageDisruptionEventChanged { get; }
    }
}
