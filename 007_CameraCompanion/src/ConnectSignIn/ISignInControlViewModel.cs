using System;
using CameraCompanion.ApplicationWindow;

namespace CameraCompanion.ConnectSignIn
{
    /// <summary>
    /// The sign-in screen.
    /// </summary>
    internal interface ISignInControlViewModel : IMainWindowContent
    {
        bool SignInPageReady { get; }

        Func<Uri, bool> ShallOpenInDefaultBrowserHandler { get; }
    }
}
