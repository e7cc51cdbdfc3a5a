/*
 * Immutable record of one device's firmware install state change, which the upgrade event notifier
 * builds from an incoming event and publishes to its subscribers.
 */
namespace CameraCompanion.Devices.Firmware.Event.Private
{
    using System;
    using global::NorraRia.Firmware;
    using Telvonex.Core.Contracts;

    internal class FirmwareUpgradeEventNotification : IFirmwareUpgradeEventNotification
    {
        public FirmwareUpgradeEventNotification(string deviceId, FirmwareInstallState state, DateTime stateChangeTime)
        {
            // A null or blank device id throws here, so every published notification names a
            // device.
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);
            this.DeviceId = deviceId;
            this.State = state;
            this.StateChangeTime = stateChangeTime;
        }

        public string DeviceId { get; }

        public FirmwareInstallState State { get; }

        public DateTime StateChangeTime { get; }
    }
}
