using System;

namespace CameraCompanion.Media.Snapshot
{
    /// <summary>
    /// Names the file a snapshot is saved to, in the snapshot folder.
    /// </summary>
    internal interface ISnapshotFileNamer
    {
        string CreateSnapshotFilePath(string prefix);

        string CreateSnapshotFilePath(string prefix, DateTime time);
    }
}
