namespace CameraCompanion.Cameras.CameraSnapshot
{
    /// <summary>
    /// Implemented by SnapshotViewModel.
    /// </summary>
    internal interface ISnapshotViewModel
    {
    }
}
