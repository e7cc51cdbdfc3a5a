namespace CameraCompanion.Cameras.ImageSettings.Private
{
    /// <summary>
    /// Hosts the ordered image settings groups beside a live preview, and reloads the preview and
    /// recordings whenever a video reload notification arrives while the dialog is loaded.
    /// </summary>
    internal interface IImageSettingsDialogViewModel
    {
    }
}
