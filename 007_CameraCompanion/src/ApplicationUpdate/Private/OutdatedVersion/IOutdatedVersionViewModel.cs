namespace CameraCompanion.ApplicationUpdate.Private.OutdatedVersion
{
    /// <summary>
    /// Implemented by OutdatedVersionViewModel.
    /// </summary>
    internal interface IOutdatedVersionViewModel
    {
        bool PendingUpdate { get; set; }
    }
}
