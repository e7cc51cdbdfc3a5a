/*
 * A read-write boolean setting for whether saving recordings is enabled.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface ISaveRecordingsEnabledSetting : IReadWriteSetting<bool>
    {
    }
}
