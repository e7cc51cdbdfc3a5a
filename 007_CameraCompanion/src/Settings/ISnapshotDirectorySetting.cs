/*
 * A read-write string setting holding the directory that snapshots go to.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface ISnapshotDirectorySetting : IReadWriteSetting<string>
    {
    }
}
