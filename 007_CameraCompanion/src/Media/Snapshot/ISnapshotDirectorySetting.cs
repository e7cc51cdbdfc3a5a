using Common.Settings;

namespace CameraCompanion.Media.Snapshot
{
    internal interface ISnapshotDirectorySetting : IReadWriteSetting<string>
    {
    }
}
