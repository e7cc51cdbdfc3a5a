namespace CameraCompanion.ApplicationWindow
{
    /// <summary>
    /// Placeholder content shown while the next screen loads.
    /// </summary>
    public interface ILoadingWindowContent : IMainWindowContent
    {
    }
}
