using CameraCompanion.ApplicationWindow;

namespace CameraCompanion.ConnectSignIn
{
    /// <summary>
    /// The sign-in screen.
    /// </summary>
    internal interface ISignInControlViewModel : IMainWindowContent
    {
    }
}
