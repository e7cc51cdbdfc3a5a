/*
 * A read-only string setting holding the NVR share name.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface INvrShareNameSetting : IReadSetting<string>
    {
    }
}
