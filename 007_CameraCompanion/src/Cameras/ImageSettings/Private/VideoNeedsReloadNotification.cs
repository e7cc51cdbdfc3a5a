/*
 * Empty mediator message; its type alone is the signal it carries.
 */
using Common.Mediating;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal class VideoNeedsReloadNotification : IMediatorData 
    { }
}
