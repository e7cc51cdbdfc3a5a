using System;
using System.Collections.Generic;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using Common;

namespace CameraCompanion.Devices.Name.Private
{
    /// <summary>
    /// Resolves camera names from the cached video source list rather than from device names, and
    /// replays the current camera names to each new subscriber before forwarding live updates.
    /// </summary>
    internal interface IVideoSourceNameService
    {
        IObservable<DeviceNameNotification> DeviceNameObservable { get; }

        IObservable<CameraNameNotification> CameraNameObservable { get; }

        bool TryGetName(SerialNumber serialNumber, out string name);

        IEnumerable<string> GetCameraNames(SerialNumber serialNumber);

        string GetNameOrSerialNumber(SerialNumber serialNumber);

        bool TryGetName(CameraId cameraId, out string name);

        string GetNameOrEmpty(CameraId cameraId);

        IEnumerable<string> GetNamesForDevices(IEnumerable<SerialNumber> serialNumbers);
    }
}
