/*
 * Application-wide string for the firmware track, starting as an empty string.
 */
using CameraCompanion.NorraRia.Folders.Private.FirmwarePolicy;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class FirmwareTrackSetting : ApplicationSetting<string>, IFirmwareTrackSetting
    {
        public FirmwareTrackSetting() : base(string.Empty)
        {
        }
    }
}
