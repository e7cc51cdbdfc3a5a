namespace CameraCompanion.Configuration
{
    /// <summary>
    /// The outcome of storing the door station's ring tone file.
    /// </summary>
    internal enum SaveSoundResult
    {
        Success,
        NotSupportedFormatError,
        DiskIsFullError,
        FileSharingViolationError,
        UnauthorizedAccessError,
        UnknownError
    }
}
