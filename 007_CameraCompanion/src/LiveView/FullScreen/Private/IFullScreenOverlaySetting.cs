/*
 * A read-write setting whose value is a boolean.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    internal interface IFullScreenOverlaySetting : IReadWriteSetting<bool>
    {
    }
}
