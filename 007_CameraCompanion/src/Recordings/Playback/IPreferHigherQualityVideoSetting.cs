/*
 * Read-write bool setting; no members are declared beyond the base contract.
 */
using Common.Settings;

namespace CameraCompanion.Recordings.Playback
{
    internal interface IPreferHigherQualityVideoSetting : IReadWriteSetting<bool>
    {
    }
}
