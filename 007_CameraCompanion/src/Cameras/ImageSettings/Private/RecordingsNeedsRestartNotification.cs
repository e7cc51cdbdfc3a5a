/*
 * Empty mediator message sent before applying settings that need a video reload.
 */
using Common.Mediating;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal class RecordingsNeedsRestartNotification : IMediatorData
    {
    }
}
