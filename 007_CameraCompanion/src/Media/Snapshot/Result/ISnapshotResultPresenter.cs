namespace CameraCompanion.Media.Snapshot.Result
{
    /// <summary>
    /// Tells the user how taking a snapshot went.
    /// </summary>
    internal interface ISnapshotResultPresenter
    {
        void ShowResult(string path);
    }
}
