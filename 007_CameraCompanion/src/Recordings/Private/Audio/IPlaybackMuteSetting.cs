/*
 * A read-write boolean setting, as its own interface type, for muting playback.
 */
using Common.Settings;

namespace CameraCompanion.Recordings.Private.Audio
{
    internal interface IPlaybackMuteSetting : IReadWriteSetting<bool>
    {
    }
}
