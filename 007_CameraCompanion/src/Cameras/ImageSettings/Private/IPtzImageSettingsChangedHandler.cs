namespace CameraCompanion.Cameras.ImageSettings.Private
{
    /// <summary>
    /// Handles image setting changes for the PTZ service; all behaviour comes from the generic base.
    /// </summary>
    internal interface IPtzImageSettingsChangedHandler
    {
    }
}
