/*
 * Shared dialog state with a settable PTZ mouse interaction flag.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface IImageSettingsDialogContext
    {
        bool PtzMouseInteraction { get; set; }
    }
}
