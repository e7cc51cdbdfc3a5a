/*
 * Marker contract with no members for the command that opens the image settings.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface IOpenImageSettingsDialogCommand
    {
    }
}
