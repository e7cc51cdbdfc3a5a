using Common.Settings;

namespace CameraCompanion.Media.Snapshot
{
    internal interface IOpenSnapshotFolderSetting : IReadWriteSetting<bool>
    {
    }
}
