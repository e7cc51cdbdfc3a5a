namespace CameraCompanion.ApplicationUtilities
{
    /// <summary>
    /// The outcome of the first-time setup's elevated helper.
    /// </summary>
    public enum InitialSetupResult
    {
        Ok,
        NotElevated,
        InvalidArguments,
        UnexpectedError,
        ProcessDoesNotExist
    }
}
