namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// Which pass of a refresh fills a cache: high priority caches first, then normal ones.
    /// </summary>
    public enum RefreshPriority
    {
        High,
        Normal
    }
}
