namespace NorraRia.Firmware.Private
{
    /// <summary>
    /// Paths of the firmware requests on the device service: the policy and status of a folder,
    /// the upgrade of one device, and the deployments looked up by query.
    /// </summary>
    internal static class FirmwareApiConstants
    {
        internal const string FolderPolicyPath = "/folders/{0}/firmware/policy";
        internal const string FirmwareStatusPath = "/folders/{0}/firmware/status";
        internal const string TriggerUpgradePath = "/devices/{0}/firmware/upgrade";
        internal const string DeploymentsPath = "/firmware/deployments";
        internal const string FirmwareVersionQueryKey = "firmwareVersion";
        internal const string HardwareIdQueryKey = "hardwareId";
        internal const string TrackQueryKey = "track";
    }
}
