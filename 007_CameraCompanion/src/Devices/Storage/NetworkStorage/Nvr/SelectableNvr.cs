/*
 * Snapshot of an NVR offered for selection. It holds the NVR device, the storage devices already
 * listed on it, the devices on its switch and its capabilities. HasFreeSlots compares the listed
 * count with MaxDevices, which the constructor requires to be positive. The lookup methods match a
 * device serial number against these lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr
{
    [DebuggerDisplay("Device = {NvrDevice.ToString()}")]
    public class SelectableNvr
    {
        /// <exception cref="T:Telvonex.Core.Contracts.Private.ParameterContractException"> <paramref name="nvrDevice" /> is <i>null</i>. - or - <paramref name="existingDevices" /> is <i>null</i>. - or - <paramref name="devicesConnectedToSwitch" /> is <i>null</i>.</exception>
        public SelectableNvr(Device nvrDevice, IReadOnlyList<NvrListedStorageDevice> existingDevices, IReadOnlyList<DirectlyConnectedDevice> devicesConnectedToSwitch, NvrCapabilitiesInfo nvrCapabilities)
        {
            Parameter.RequiresNotNull(nvrDevice);
            Parameter.RequiresNotNull(existingDevices);
            Parameter.RequiresNotNull(devicesConnectedToSwitch);
            // A capability reporting zero devices is rejected, so an NVR that can never accept a
            // device cannot be constructed.
            Parameter.Requires(nvrCapabilities.MaxDevices > 0);
            DevicesConnectedToSwitch = devicesConnectedToSwitch;
            ExistingDevices = existingDevices;
            NvrDevice = nvrDevice;
            NvrCapabilitiesInfo = nvrCapabilities;
        }

        public IReadOnlyList<DirectlyConnectedDevice> DevicesConnectedToSwitch { get; }

        public IReadOnlyList<NvrListedStorageDevice> ExistingDevices { get; }

        /// <summary>
        /// For example, 3 listed devices with MaxDevices 4 gives true; with 4 listed it gives
        /// false.
        /// </summary>
        public bool HasFreeSlots => ExistingDevices.Count < NvrCapabilitiesInfo.MaxDevices;

        public Device NvrDevice { get; }

        public NvrCapabilitiesInfo NvrCapabilitiesInfo { get; }

        public bool IsDeviceInstalledOnNvr(string deviceSerialNumber)
        {
            // The serial number is compared with MacAddress using ordinal string equality, so
            // letter case and format must match exactly.
            return ExistingDevices.Any(existingDevice => existingDevice.MacAddress == deviceSerialNumber);
        }

        public bool IsDeviceConnectedToSwitch(string deviceSerialNumber)
        {
            // The string is cast to SerialNumber before comparing with each connected device's
            // serial.
            return DevicesConnectedToSwitch.Any(c => c.Device.SerialNumber == (SerialNumber)deviceSerialNumber);
        }

        public NvrListedStorageDevice GetDeviceOnNvr(string deviceSerialNumber)
        {
            // Returns null when nothing matches, and throws if more than one listed device has the
            // same MacAddress.
            return ExistingDevices.SingleOrDefault(device => device.MacAddress == deviceSerialNumber);
        }
    }
}
