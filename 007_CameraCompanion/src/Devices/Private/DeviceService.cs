/*
 * Keeps the set of devices in the current session, built only from session notifications. An added
 * notification stores a CompanionDevice made from the start-session data under its serial number,
 * and a removed notification deletes it. The constructor subscribes at once, and no other member
 * writes to the map. Every query reads that map, either by key lookup or by scanning its values.
 */
using System;
using SerialNumber = Common.SerialNumber;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Devices.Private
{
    [SingleInstance]
    internal class DeviceService : IDeviceService
    {
        /// <summary>
        /// Keys are serial number strings compared with the default, case-sensitive string
        /// comparer.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, CompanionDevice> devices;

        public DeviceService(ISessionDeviceNotifier sessionDeviceNotifier)
        {
            devices = new System.Collections.Concurrent.ConcurrentDictionary<string, CompanionDevice>();
            sessionDeviceNotifier.SessionDeviceChanged.Subscribe(HandleSessionDeviceNotification);
        }

        public bool TryGetDevice(SerialNumber serialNumber, out CompanionDevice companionDevice)
        {
            var tryGetDevice = devices.TryGetValue(serialNumber, out companionDevice);
            return tryGetDevice;
        }

        public bool TryGetDeviceById(string deviceId, out CompanionDevice companionDevice)
        {
            // Linear scan over all devices; the first device with a matching Id wins.
            companionDevice = GetDevices().FirstOrDefault(f => f.Id == deviceId);

            return companionDevice != null;
        }

        public IImmutableList<CompanionDevice> GetDevicesForAgentId(string agentId)
        {
            var companionDevices = GetDevices().Where(d => d.AgentId == agentId).ToImmutableArray();
            return companionDevices;
        }

        public IEnumerable<SerialNumber> GetSerialNumbers()
        {
            return devices.Keys.Select(key => new SerialNumber(key));
        }

        public IEnumerable<CompanionDevice> GetDevices()
        {
            // ConcurrentDictionary.Values returns a snapshot, so later adds or removals do not
            // change a collection already handed out.
            return devices.Values;
        }

        public IEnumerable<CompanionDevice> GetDevices(params ProductInfo.ProductType[] productTypes)
        {
            return devices.Values.Where(d => productTypes.Contains(d.ProductType));
        }

        public bool IsSerialNumberInSession(SerialNumber serialNumber)
        {
            // Compares through SerialNumber equality over all keys rather than through a direct
            // dictionary lookup.
            return GetSerialNumbers().Any(s => s == serialNumber);
        }

        public bool IsDeviceIdInSession(string deviceId)
        {
            return GetDevices().Any(d => d.Id == deviceId);
        }

        public bool IsDevicesAgentUsedByMultipleDevices(SerialNumber serialNumber)
        {
            // False when the device is not in the session; otherwise true when at least two
            // session devices, this one included, report the same AgentId. For example, two
            // devices on agent "a1" give a count of 2.
            return TryGetDevice(serialNumber, out var device) && GetDevicesForAgentId(device.AgentId).Count > 1;
        }

        private void HandleSessionDeviceNotification(SessionDeviceNotification notification)
        {
            // Notifications matching neither case are ignored.
            switch(notification)
            {
                case SessionDeviceAddedNotification sessionDeviceAddedNotification:
                    var companionDevice = ToCompanionDevice(sessionDeviceAddedNotification.StartSessionDevice);
                    devices.AddOrUpdate(companionDevice.SerialNumber, companionDevice);
                    break;
                case SessionDeviceRemovedNotification sessionDeviceRemovedNotification:
                    devices.TryRemove(sessionDeviceRemovedNotification.SerialNumber, out _);
                    break;
            }
        }

        private static CompanionDevice ToCompanionDevice(StartSessionDevice startSessionDevice)
        {
            return new CompanionDevice(startSessionDevice.Id, startSessionDevice.SerialNumber, startSessionDevice.AgentId, 
                startSessionDevice.Model, startSessionDevice.ProductType);

        }
    }
}
