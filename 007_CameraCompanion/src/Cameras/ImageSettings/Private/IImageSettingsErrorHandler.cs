/*
 * Receives a parameterless signal that an image settings error occurred.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface IImageSettingsErrorHandler
    {
        void NotifyError();
    }
}
