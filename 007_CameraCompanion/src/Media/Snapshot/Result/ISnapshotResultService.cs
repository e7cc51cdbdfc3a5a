namespace CameraCompanion.Media.Snapshot.Result
{
    /// <summary>
    /// Gives the presenter for a snapshot's result: shown on the view that took it when it was
    /// saved, as an error message when it was not.
    /// </summary>
    internal interface ISnapshotResultService
    {
        ISnapshotResultPresenter GetPresenter(ISnapshotVisualizerViewModel visualizer, bool isSaved);
    }
}
