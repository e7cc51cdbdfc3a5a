/*
 * A read-write boolean setting for opening the snapshot folder.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface IOpenSnapshotFolderSetting : IReadWriteSetting<bool>
    {
    }
}
