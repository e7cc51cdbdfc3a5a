/*
 * Keeps an in-memory map from device serial number to device name and answers name lookups for
 * devices and their cameras from it. An entry is added when a session device is being added and
 * removed when that device is removed. DeviceNameNotification messages from the mediator update
 * the map, and the new name is then pushed on DeviceNameObservable. With the video source
 * inventory setting off, it is also pushed as per-camera names on CameraNameObservable. Camera
 * names are derived from the device name, with a one-based port suffix for multiport devices.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CameraCompanion.Cameras;
using SessionDeviceNotification = CameraCompanion.Session.Notifications.SessionDeviceNotification;
using SessionDeviceAddingNotification = CameraCompanion.Session.Notifications.SessionDeviceAddingNotification;
using SessionDeviceRemovedNotification = CameraCompanion.Session.Notifications.SessionDeviceRemovedNotification;
using Common.Mediating;
using Common.ReactiveExtensions;
using Telvonex.Core.Contracts;
using CameraCompanion.Configuration;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Devices.Name.Private.NameServiceStrategies
{
    internal class DeviceNameService : IDeviceNameService, IDisposable
    {
        /// <summary>
        /// Keyed by the serial number's string form; every lookup and update in this class casts
        /// SerialNumber to string first so that keys match.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> serialToNameDictionary = new ConcurrentDictionary<string, string>();
        private readonly ICameraService cameraService;
        private readonly IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting;
        private readonly CustomReplaySubject<DeviceNameNotification> deviceNameSubject;
        private readonly CustomReplaySubject<CameraNameNotification> cameraNameSubject;

        public DeviceNameService(
            ICameraService cameraService,
            IMediator mediator,
            Session.ISessionDeviceNotifier sessionDeviceNotifier,
            IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting)
        {
            this.cameraService = cameraService;
            this.videoSourceInventoryEnabledSetting = videoSourceInventoryEnabledSetting;
            // Each subject is built with a method that produces notifications from the current
            // contents of the map.
            deviceNameSubject = new CustomReplaySubject<DeviceNameNotification>(NotifyCurrentDeviceNames);
            cameraNameSubject = new CustomReplaySubject<CameraNameNotification>(NotifyCurrentCameraNames);

            // Rename notifications sent by DeviceRenamedEventProcessor and RenameDeviceService
            // both arrive through this subscription.
            mediator.DataObservable<DeviceNameNotification>().Subscribe(HandleRenameEvent);

            sessionDeviceNotifier.SessionDeviceChanged.Subscribe(HandleSessionDeviceChanges);
        }

        public IObservable<DeviceNameNotification> DeviceNameObservable => deviceNameSubject;

        public IObservable<CameraNameNotification> CameraNameObservable => cameraNameSubject;

        public bool TryGetName(global::Common.SerialNumber serialNumber, out string name)
        {
            return serialToNameDictionary.TryGetValue((string)serialNumber, out name);
        }

        public string GetNameOrSerialNumber(global::Common.SerialNumber serial)
        {
            if (!TryGetName(serial, out var name))
            {
                return serial.ToString();
            }

            return name;
        }

        public bool TryGetName(CameraId cameraId, out string name)
        {
            if (cameraService.TryGetCamera(cameraId, out var camera))
            {
                return TryGetName(camera, out name);
            }

            name = string.Empty;
            return false;
        }

        /// <summary>
        /// Iterator method: the camera list is fetched only when the result is enumerated, and
        /// cameras whose name cannot be resolved are skipped rather than returned as empty.
        /// </summary>
        public IEnumerable<string> GetCameraNames(global::Common.SerialNumber serial)
        {
            var cameras = cameraService.GetCamerasForDevice(serial);
            foreach (var camera in cameras)
            {
                if (TryGetName(camera.Id, out var name))
                {
                    yield return name;
                }
            }
        }

        public string GetNameOrEmpty(CameraId cameraId)
        {
            if (!TryGetName(cameraId, out var name))
            {
                return string.Empty;
            }

            return name;
        }

        public IEnumerable<string> GetNamesForDevices(IEnumerable<global::Common.SerialNumber> serialNumbers)
        {
            // Because this is an iterator, the null check runs when enumeration starts, not when
            // the method is called; serials without a cached name are skipped.
            serialNumbers.RequiresNotNull();

            foreach (var serialNumber in serialNumbers)
            {
                if (serialToNameDictionary.TryGetValue((string)serialNumber, out var name))
                {
                    yield return name;
                }
            }
        }

        public void Dispose()
        {
            deviceNameSubject.Dispose();
            cameraNameSubject.Dispose();
        }

        private bool TryGetName(Camera camera, out string name)
        {
            if (TryGetName(camera.SerialNumber, out var devicename))
            {
                // For a multiport device named "Lobby", the camera with VideoSourceIndex 0 becomes
                // "Lobby - 1"; Invariant formatting keeps the number independent of culture.
                name = cameraService.IsMultiportDevice(camera.SerialNumber) ? FormattableString.Invariant($"{devicename} - {camera.VideoSourceIndex + 1}") : devicename;
                return true;
            }

            name = string.Empty;
            return false;
        }

        private void HandleRenameEvent(DeviceNameNotification n)
        {
            // The map is written before any notification goes out, so TryGetName in the camera
            // loop below and in subscribers already returns the new name.
            serialToNameDictionary.AddOrUpdate((string)n.SerialNumber, n.Name);

            // With the setting on, camera names come from a separate video source name service, so
            // only the device name is published here.
            if (!videoSourceInventoryEnabledSetting.Value)
            {
                Debug("Feature toggle off - video source names are reported the \"old\" way.");
                foreach (var camera in cameraService.GetCamerasForDevice(n.SerialNumber))
                {
                    if (TryGetName(camera.Id, out var name))
                    {
                        cameraNameSubject.OnNext(new CameraNameNotification(camera.Id, name));
                    }
                }
            }

            deviceNameSubject.OnNext(n);
        }

        private void HandleSessionDeviceChanges(SessionDeviceNotification notification)
        {
            // Other session notification types fall through the switch and leave the map
            // unchanged.
            switch(notification)
            {
                case SessionDeviceAddingNotification addingNotification:
                    {
                        // TryAdd does not overwrite, so a name already cached for this serial, for
                        // example from an earlier rename notification, is kept.
                        serialToNameDictionary.TryAdd((string)addingNotification.StartSessionDevice.SerialNumber, addingNotification.StartSessionDevice.Name);
                    }
                    break;

                case SessionDeviceRemovedNotification removedNotification:
                    {
                        serialToNameDictionary.TryRemove((string)removedNotification.SerialNumber, out _);
                    }
                    break;
            }
        }

        private IEnumerable<DeviceNameNotification> NotifyCurrentDeviceNames()
        {
            // The query is lazy, so it reflects the map at the time it is enumerated rather than
            // when this method is called.
            return serialToNameDictionary.Select(kvp => new DeviceNameNotification((global::Common.SerialNumber)kvp.Key, kvp.Value));
        }

        private IEnumerable<CameraNameNotification> NotifyCurrentCameraNames()
        {
            return serialToNameDictionary
                .SelectMany(kvp => cameraService.GetCamerasForDevice((global::Common.SerialNumber)kvp.Key))
                .Select(camera =>
                {
                    // Falls back to the serial number string when no device name resolves for the
                    // camera's serial.
                    string name = TryGetName(camera, out var n) ? n : (string)camera.SerialNumber;
                    return new CameraNameNotification(camera.Id, name);
                });
        }
    }
}
