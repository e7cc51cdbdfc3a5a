namespace CameraCompanion.Devices.Applications.Acaps
{
    /// <summary>
    /// The result of starting or removing a camera application.
    /// </summary>
    public enum AcapStatus
    {
        Unknown,
        Success,
        Error,
        ApplicationNotFound,
        ApplicationAlreadyRunning,
        ApplicationNotRunning,
        CouldNotStartApplication
    }
}
