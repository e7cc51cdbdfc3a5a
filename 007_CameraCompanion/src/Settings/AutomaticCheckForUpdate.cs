/*
 * Provides the update-check configuration as a read-only application setting. It is seeded with a
 * newly constructed AutomaticCheckForUpdateSettings object, and that type's own code sets the
 * field values.
 */
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.ApplicationStartup.Services.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class AutomaticCheckForUpdate : ApplicationReadOnlySetting<AutomaticCheckForUpdateSettings>,
        IAutomaticCheckForUpdateSettings
    {
        public AutomaticCheckForUpdate() : base(new AutomaticCheckForUpdateSettings())
        {
        }
    }
}
