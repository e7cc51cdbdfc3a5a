/*
 * A read-write boolean setting for whether snapshots are enabled.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface ISnapshotEnabledSetting : IReadWriteSetting<bool>
    {
    }
}
