using CameraCompanion.ApplicationWindow;

namespace CameraCompanion.Sites.LogIn.Private
{
    /// <summary>
    /// The screen that lists the user's sites.
    /// </summary>
    internal interface ISitesViewModel : IMainWindowContent
    {
    }
}
