namespace CameraCompanion.Configuration.Caching.ForceCacheRefresh
{
    /// <summary>
    /// A cache of recording state that a forced refresh of the recording caches reloads; each
    /// one is also a manually refreshed cache plugin.
    /// </summary>
    public interface IRecordingCache
    {
    }
}
