namespace CameraCompanion.Devices.Firmware.Private.FirmwareTriggeredState
{
    /// <summary>
    /// Holds information about the change of the data in <see cref="IFirmwareTriggeredStateService"/>
    /// </summary>
    internal class TriggeredDevicesChangedNotification
    {
    }
}
