/*
 * Event data carrying the DeviceState that a device toggle button moved to.
 */
using System;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal class DeviceStateChangedEventArgs : EventArgs
    {
        public DeviceStateChangedEventArgs(DeviceState newState)
        {
            NewState = newState;
        }

        public DeviceState NewState { get; }
    }
}
