/*
 * Supplies the video connection configuration as a read-only application setting. It is seeded
 * with a new ConnectionConfiguration, whose own initializers decide the values.
 */
using CameraCompanion.Media.Video.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ConnectionConfigurationSetting : ApplicationReadOnlySetting<ConnectionConfiguration>,
        IConnectionConfigurationSetting
    {
        public ConnectionConfigurationSetting() : base(new ConnectionConfiguration())
        {
        }
    }
}
