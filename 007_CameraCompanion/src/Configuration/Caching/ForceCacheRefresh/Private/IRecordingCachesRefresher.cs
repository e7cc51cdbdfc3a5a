namespace CameraCompanion.Configuration.Caching.ForceCacheRefresh.Private
{
    /// <summary>
    /// Implemented by RecordingCachesRefresher.
    /// </summary>
    internal interface IRecordingCachesRefresher
    {
    }
}
