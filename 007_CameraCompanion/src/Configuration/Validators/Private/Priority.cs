namespace CameraCompanion.Configuration.Validators.Private
{
    /// <summary>
    /// Order of the validation results of a camera: of several failures, the one with the lowest
    /// value is reported.
    /// </summary>
    internal enum Priority
    {
        StorageValidation,
        RecordedVideoProviderInaccessible,
        RecordingConfiguration,
        MissingStreamProfiles,
        LedStorageStatus
    }
}
