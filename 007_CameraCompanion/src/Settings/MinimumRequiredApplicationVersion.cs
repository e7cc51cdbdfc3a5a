/*
 * Supplies the minimum required application version as a read-only application setting. It is
 * seeded with a new MinimumApplicationVersionSettings, whose own initializers decide the values.
 */
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.ApplicationStartup.Services.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class MinimumRequiredApplicationVersion : ApplicationReadOnlySetting<MinimumApplicationVersionSettings>,
        IMinimumApplicationVersionSettings
    {
        public MinimumRequiredApplicationVersion() : base(new MinimumApplicationVersionSettings())
        {
        }
    }
}
