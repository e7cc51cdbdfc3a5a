/*
 * A readable and writable integer setting holding the light level.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.Light.Private
{
    internal interface ILightLevelSetting : IReadWriteSetting<int>
    {
    }
}
