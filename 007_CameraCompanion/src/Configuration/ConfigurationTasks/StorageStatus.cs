namespace CameraCompanion.Configuration.ConfigurationTasks
{
    /// <summary>
    /// The kind of a camera's storage and whether it is in error.
    /// </summary>
    public enum StorageStatus
    {
        Unknown,
        NetworkShare,
        NetworkShareError,
        SDCard,
        SDCardError,
        StreamStorage
    }
}
