/*
 * Records which devices have a blocking maintenance operation running, and publishes the changes.
 * Add and Remove update a locked list and push a per-device notification. The any-device stream
 * then emits only when the list switches between empty and non-empty. That stream is a behavior
 * subject that starts at false, so a new subscriber at once gets the current state.
 */
namespace CameraCompanion.Configuration.Operations.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Subjects;
    using global::Common;
    using Devices.Status;

    [SingleInstance]
    internal class MaintenanceStatusService : IMaintenanceStatusService, IDisposable
    {
        private readonly Subject<MaintenanceStatusChangedNotification> subject;
        private readonly BehaviorSubject<AnyDeviceInMaintenanceNotification> anyDeviceSubject;
        private readonly object ongoingBlockingOperationsLock = new object();
        /// <summary>
        /// A device may appear several times, once per Add, and stays in maintenance until every
        /// one of its entries has been removed.
        /// </summary>
        private readonly List<string> devicesWithOngoingBlockingOperations = new List<string>();
        /// <summary>
        /// Holds the last value sent on the any-device stream, so that the stream emits only on a
        /// change between empty and non-empty.
        /// </summary>
        private bool listIsPopulated;

        public MaintenanceStatusService()
        {
            subject = new Subject<MaintenanceStatusChangedNotification>();
            anyDeviceSubject = new BehaviorSubject<AnyDeviceInMaintenanceNotification>(new AnyDeviceInMaintenanceNotification(false));
        }

        public IObservable<MaintenanceStatusChangedNotification> MaintenanceStatusChanged => subject;

        public IObservable<AnyDeviceInMaintenanceNotification> AnyDeviceInMaintenance => anyDeviceSubject;

        public void Add(SerialNumber serialNumber)
        {
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();

            lock (ongoingBlockingOperationsLock)
            {
                devicesWithOngoingBlockingOperations.Add(serialNumber);
            }

            // The notification is pushed after the lock is released, so subscribers do not run
            // while it is held.
            subject.OnNext(new MaintenanceStatusChangedNotification(serialNumber, true));

            NotifyIfAnyDeviceIsInMaintenance();
        }

        public void Remove(SerialNumber serialNumber)
        {
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();

            lock (ongoingBlockingOperationsLock)
            {
                devicesWithOngoingBlockingOperations.Remove(serialNumber);
            }

            subject.OnNext(new MaintenanceStatusChangedNotification(serialNumber, false));

            NotifyIfAnyDeviceIsInMaintenance();
        }

        public bool IsInMaintenance(SerialNumber serialNumber)
        {
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();

            lock (ongoingBlockingOperationsLock)
            {
                // Converts each stored string back to SerialNumber and compares it using that
                // type's equality.
                return devicesWithOngoingBlockingOperations.Contains(s => (SerialNumber)s == serialNumber);
            }
        }

        public void Dispose()
        {
            subject?.Dispose();
            anyDeviceSubject?.Dispose();
        }

        private void NotifyIfAnyDeviceIsInMaintenance()
        {
            bool devicesListIsPopulated;
            lock (ongoingBlockingOperationsLock)
            {
                devicesListIsPopulated = devicesWithOngoingBlockingOperations.Any();
            }

            // For example, Add A, Add B, Remove A, Remove B emits true once after the first Add,
            // nothing for the middle two calls, and false after Remove B.
            if (!listIsPopulated && devicesListIsPopulated)
            {
                listIsPopulated = true;
                anyDeviceSubject.OnNext(new AnyDeviceInMaintenanceNotification(true));
            }
            else if (listIsPopulated && !devicesListIsPopulated)
            {
                listIsPopulated = false;
                anyDeviceSubject.OnNext(new AnyDeviceInMaintenanceNotification(false));
            }
        }
    }
}
