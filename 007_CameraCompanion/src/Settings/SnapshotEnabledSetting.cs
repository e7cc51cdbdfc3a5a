/*
 * Application-wide flag for whether snapshots are enabled, starting as true.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class SnapshotEnabledSetting : ApplicationSetting<bool>, ISnapshotEnabledSetting
    {
        public SnapshotEnabledSetting() : base(true)
        {
        }
    }
}
