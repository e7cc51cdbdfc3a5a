/*
 * A read-write string setting that names the firmware track.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface IFirmwareTrackSetting : IReadWriteSetting<string>
    {
    }
}
