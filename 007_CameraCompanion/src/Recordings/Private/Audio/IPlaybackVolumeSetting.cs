/*
 * A read-write integer setting, as its own interface type, for playback volume.
 */
using Common.Settings;

namespace CameraCompanion.Recordings.Private.Audio
{
    internal interface IPlaybackVolumeSetting : IReadWriteSetting<int>
    {
    }
}
