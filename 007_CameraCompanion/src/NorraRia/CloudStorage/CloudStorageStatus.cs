namespace CameraCompanion.NorraRia.CloudStorage
{
    /// <summary>
    /// The state of a camera's cloud storage.
    /// </summary>
    public enum CloudStorageStatus
    {
        Unknown,
        Missing,
        RequiresRegistration,
        Preparing,
        Provisioning,
        Installing,
        Configuring,
        Running,
        Removing,
        Failed,
        TimedOut
    }
}
