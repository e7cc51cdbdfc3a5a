/*
 * A read-only string setting, exposed through this interface for reading only.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface INorraRiaEnvironmentSetting : IReadSetting<string>
    {
    }
}
