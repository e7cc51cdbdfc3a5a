namespace CameraCompanion.ConnectSignIn
{
    /// <summary>
    /// Whether the user is signed in to the cloud service.
    /// </summary>
    public enum SessionStatus
    {
        SignedIn,
        NeedSignIn,
        SessionError
    }
}
