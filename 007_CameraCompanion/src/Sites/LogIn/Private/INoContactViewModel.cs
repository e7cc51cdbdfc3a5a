using CameraCompanion.ApplicationWindow;

namespace CameraCompanion.Sites.LogIn.Private
{
    /// <summary>
    /// The screen shown when the cloud service cannot be reached.
    /// </summary>
    internal interface INoContactViewModel : IMainWindowContent
    {
    }
}
