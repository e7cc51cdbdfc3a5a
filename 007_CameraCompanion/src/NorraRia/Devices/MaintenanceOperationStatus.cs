namespace CameraCompanion.NorraRia.Devices
{
    /// <summary>
    /// The maintenance operation a device is under.
    /// </summary>
    public enum MaintenanceOperationStatus
    {
        None,
        Unknown,
        FirmwareInstall,
        BlockedFirmwareInstall
    }
}
