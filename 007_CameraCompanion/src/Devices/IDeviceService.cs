/*
 * Read-only lookups over the devices in the current session. Devices can be found by serial number
 * or device id, listed by agent or product type, or checked for membership.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Session;
using SerialNumber = Common.SerialNumber;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Devices
{
    /// <summary>
    /// Implemented by DeviceService.
    /// </summary>
    internal interface IDeviceService
    {
        /// <summary>
        /// Try pattern: returns false when no device with this serial number is known.
        /// </summary>
        bool TryGetDevice(SerialNumber serialNumber, out CompanionDevice companionDevice);

        bool TryGetDeviceById(string deviceId, out CompanionDevice companionDevice);

        IImmutableList<CompanionDevice> GetDevicesForAgentId(string agentId);

        IEnumerable<SerialNumber> GetSerialNumbers();

        IEnumerable<CompanionDevice> GetDevices();

        IEnumerable<CompanionDevice> GetDevices(params ProductInfo.ProductType[] productTypes);

        bool IsSerialNumberInSession(SerialNumber serialNumber);

        bool IsDeviceIdInSession(string deviceId);

        /// <summary>
        /// True when the agent serving this device also serves at least one other device.
        /// </summary>
        bool IsDevicesAgentUsedByMultipleDevices(SerialNumber serialNumber);
    }
}
