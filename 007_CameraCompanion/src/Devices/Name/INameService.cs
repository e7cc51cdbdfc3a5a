/*
 * Looks up names for devices and cameras and publishes name-change notifications for each through
 * separate observables. Devices are keyed by SerialNumber and cameras by CameraId. The interface
 * offers try-get lookups, lookups that fall back to the serial number or to empty, camera names
 * per device, and bulk lookup of device names.
 */
using System;
using System.Collections.Generic;
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Devices.Name
{
    public interface INameService
    {
        IObservable<DeviceNameNotification> DeviceNameObservable { get; }

        IObservable<CameraNameNotification> CameraNameObservable { get; }

        bool TryGetName(SerialNumber serialNumber, out string name);

        IEnumerable<string> GetCameraNames(SerialNumber serial);

        string GetNameOrSerialNumber(SerialNumber serial);

        bool TryGetName(CameraId cameraId, out string name);

        string GetNameOrEmpty(CameraId cameraId);

        IEnumerable<string> GetNamesForDevices(IEnumerable<SerialNumber> serialNumbers);
    }
}
