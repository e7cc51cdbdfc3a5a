namespace CameraCompanion.Configuration.SiteAnalytics.Private
{
    /// <summary>
    /// Whether a view model has loaded what it shows.
    /// </summary>
    internal enum ViewModelInitState
    {
        Initializing,
        Initialized,
        FailedToInitialize
    }
}
