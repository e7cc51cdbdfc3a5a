namespace CameraCompanion.ConnectSignIn.Private
{
    /// <summary>
    /// What the sign-in browser reported.
    /// </summary>
    public enum AuthenticationState
    {
        SignInPageReady,
        AuthenticationResponseReceived,
        Error
    }
}
