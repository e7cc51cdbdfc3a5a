/*
 * Per-user snapshot directory. It is seeded by joining the user's Personal special folder with the
 * Snapshot_DefaultFolderName resource.
 */
using System;
using System.IO;
using CameraCompanion.Media.Snapshot;
using CameraCompanion.Properties;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class SnapshotDirectorySetting : UserSetting<string>, ISnapshotDirectorySetting
    {
        public SnapshotDirectorySetting() : base(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal),
            Resources.Snapshot_DefaultFolderName))
        {
        }
    }
}
