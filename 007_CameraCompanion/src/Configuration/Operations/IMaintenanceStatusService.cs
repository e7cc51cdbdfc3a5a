/*
 * Tracks which devices are in maintenance. Add and Remove take a serial number and IsInMaintenance
 * queries one, while two observables report per-device changes and the any-device state.
 */
using System;
using CameraCompanion.Devices.Status;
using Common;

namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// Implemented by MaintenanceStatusService.
    /// </summary>
    internal interface IMaintenanceStatusService
    {
        IObservable<MaintenanceStatusChangedNotification> MaintenanceStatusChanged { get; }

        IObservable<AnyDeviceInMaintenanceNotification> AnyDeviceInMaintenance { get; }

        void Add(SerialNumber serialNumber);

        void Remove(SerialNumber serialNumber);

        bool IsInMaintenance(SerialNumber serialNumber);
    }
}
