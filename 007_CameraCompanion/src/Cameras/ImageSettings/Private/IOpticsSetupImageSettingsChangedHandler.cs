namespace CameraCompanion.Cameras.ImageSettings.Private
{
    /// <summary>
    /// Handles image setting changes for the optics service; all behaviour comes from the generic base.
    /// </summary>
    internal interface IOpticsSetupImageSettingsChangedHandler
    {
    }
}
