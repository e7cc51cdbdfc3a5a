namespace CameraCompanion.Media.Snapshot
{
    /// <summary>
    /// A data context told by the snapshot behavior where a snapshot was saved.
    /// </summary>
    internal interface ISnapshotSubscriber
    {
        void SnapshotCompleted(string path);
    }
}
