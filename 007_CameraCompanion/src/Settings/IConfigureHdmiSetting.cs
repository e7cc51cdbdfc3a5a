/*
 * A read-only boolean setting; this interface offers reading but no writing.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface IConfigureHdmiSetting : IReadSetting<bool>
    {
    }
}
