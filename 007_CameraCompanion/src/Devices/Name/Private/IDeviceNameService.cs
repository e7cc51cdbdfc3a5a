using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration;
using Common.Mediating;
using Common.ReactiveExtensions;
using SessionDeviceAddingNotification = CameraCompanion.Session.Notifications.SessionDeviceAddingNotification;
using SessionDeviceNotification = CameraCompanion.Session.Notifications.SessionDeviceNotification;
using SessionDeviceRemovedNotification = CameraCompanion.Session.Notifications.SessionDeviceRemovedNotification;
using Telvonex.Core.Contracts;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Devices.Name.Private
{
    /// <summary>
    /// Caches device names by serial number, filled from session add events and name notifications.
    /// Camera names are derived from the device name.
    /// </summary>
    internal interface IDeviceNameService
    {
        IObservable<DeviceNameNotification> DeviceNameObservable { get; }

        IObservable<CameraNameNotification> CameraNameObservable { get; }

        bool TryGetName(global::Common.SerialNumber serialNumber, out string name);

        string GetNameOrSerialNumber(global::Common.SerialNumber serial);

        bool TryGetName(CameraId cameraId, out string name);

        IEnumerable<string> GetCameraNames(global::Common.SerialNumber serial);

        string GetNameOrEmpty(CameraId cameraId);

        IEnumerable<string> GetNamesForDevices(IEnumerable<global::Common.SerialNumber> serialNumbers);
    }
}
