namespace CameraCompanion.SetupWizard
{
    /// <summary>
    /// The priority of storage types.
    /// </summary>
    public enum StorageTypePriority
    {
        /// <summary>
        /// Zero is AlreadyInstalled; the priority order follows the member order.
        /// </summary>
        AlreadyInstalled = 0,
        SdCard,
        Nvr,
    }
}
