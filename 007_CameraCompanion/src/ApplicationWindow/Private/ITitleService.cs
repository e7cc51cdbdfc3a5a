namespace CameraCompanion.ApplicationWindow.Private
{
    /// <summary>
    /// The main window's title.
    /// </summary>
    internal interface ITitleService
    {
        string Title { get; }
    }
}
