namespace CameraCompanion.ApplicationWindow
{
    /// <summary>
    /// The first screen: it starts the auto-started plugins and then hands on.
    /// </summary>
    public interface IInitializeControlViewModel : IMainWindowContent
    {
        bool IsInitializing { get; }
    }
}
