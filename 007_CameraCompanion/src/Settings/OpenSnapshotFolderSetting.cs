/*
 * Application-wide flag for opening the snapshot folder, starting as true.
 */
using CameraCompanion.Media.Snapshot;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class OpenSnapshotFolderSetting : ApplicationSetting<bool>, IOpenSnapshotFolderSetting
    {
        public OpenSnapshotFolderSetting() : base(true)
        {
        }
    }
}
