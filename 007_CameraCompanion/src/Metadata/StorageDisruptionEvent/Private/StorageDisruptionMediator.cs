/*
 * Relays storage disruption states to subscribers through one Rx subject.
 * NotifyStorageDisruptionStateChanged checks the serial number and disk id, wraps them with the
 * state, and pushes the notification synchronously to current subscribers of
 * StorageDisruptionEventChanged.
 */
using CameraCompanion.Devices.Storage;
using Telvonex.Core.DependencyInjection;
using System;
using System.Reactive.Subjects;

using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Metadata.StorageDisruptionEvent.Private
{
    [SingleInstance]
    internal class StorageDisruptionMediator : IStorageDisruptionReciever, IStorageDisruptionChangedNotifier
    {
        private readonly Subject<StorageDisruptionNotification> subject = new();

        public IObservable<StorageDisruptionNotification> StorageDisruptionEventChanged => subject;

        public void NotifyStorageDisruptionStateChanged(global::Common.SerialNumber serialNumber, StorageState storageState, string diskId)
        {
            RequiresNotNullOrWhiteSpace((string)serialNumber);
            // The notification constructor checks only the serial number, so the disk id check
            // happens here.
            RequiresNotNullOrWhiteSpace(diskId);
            subject.OnNext(new StorageDisruptionNotification(serialNumber, storageState, diskId));
        }
    }
}
