namespace CameraCompanion.Devices.Firmware
{
    /// <summary>
    /// The outcome of the last check for available firmware upgrades.
    /// </summary>
    internal enum FirmwareUpgradeCheckState
    {
        NoCheckDone,
        Successful,
        Failed
    }
}
