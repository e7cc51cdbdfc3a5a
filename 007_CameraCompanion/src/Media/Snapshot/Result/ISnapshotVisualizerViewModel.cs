namespace CameraCompanion.Media.Snapshot.Result
{
    /// <summary>
    /// A view model that shows that a snapshot was taken.
    /// </summary>
    internal interface ISnapshotVisualizerViewModel
    {
        void ShowSnapshotTakenIndication(string path);
    }
}
