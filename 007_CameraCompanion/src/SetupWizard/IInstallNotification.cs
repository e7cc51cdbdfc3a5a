namespace CameraCompanion.SetupWizard
{
    /// <summary>
    /// Immutable report of a device's install status change, keyed by serial number.
    /// </summary>
    internal interface IInstallNotification
    {
    }
}
